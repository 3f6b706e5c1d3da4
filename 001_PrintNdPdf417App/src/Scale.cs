using ReactiveUI;

namespace PrintNdPdf417App
{
	public enum Fitting
	{
		FitHeight, FitWidth, FitWhole
	}

	/// <summary>
	/// An item of the scale ComboBox.
	/// </summary>
	public abstract class Scale : ReactiveObject
	{
		private bool _hidden;
		public bool Hidden
		{
			get => _hidden;
			set
			{
				this.RaiseAndSetIfChanged(ref _hidden, value);
				this.RaisePropertyChanged(nameof(ScaleHidden));
			}
		}
		public abstract string ScaleName { get; }
		/// <summary>
		/// Whether the item is hidden in the list; only the special item can be hidden.
		/// </summary>
		public virtual bool ScaleHidden => false;
	}

	/// <summary>
	/// The current scale when it matches no item of the list (Ctrl+wheel, Ctrl +/-/0, fittings).
	/// </summary>
	public class SpecialScale : Scale
	{
		private uint _value = 100;
		public uint Value
		{
			get => _value;
			set
			{
				this.RaiseAndSetIfChanged(ref _value, value);
				this.RaisePropertyChanged(nameof(ScaleName));
			}
		}
		public override string ScaleName => $"{Value}%";
		public override bool ScaleHidden => Hidden;
	}

	public class NumericScale : Scale
	{
		public NumericScale(uint value) => Value = value;
		public uint Value { get; }
		public override string ScaleName => $"{Value}%";
	}

	public class FittingScale : Scale
	{
		public FittingScale(Fitting value) => Value = value;
		public Fitting Value { get; }
		public override string ScaleName => Value switch
		{
			Fitting.FitHeight => UIResource.FitHeight,
			Fitting.FitWidth => UIResource.FitWidth,
			_ => UIResource.FitWhole,
		};
	}
}
