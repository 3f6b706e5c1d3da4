/*
 * Keeps the past-year securities part of the current declaration in step with a tab's controls.
 * The constructor takes the service's current declaration, and LoadToView later swaps in another
 * one and copies its three sums into the bound properties. Every property setter writes straight
 * back into the declaration's PastYearSecurities, so no separate save step exists.
 * ValidateAndHandle runs when the selected tab changes and keeps the user on this section only if
 * Validate returns text.
 */
using Avalonia.Media;
using System;
using ReactiveUI;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Threading.Tasks;
using Declaration2025.Services;
using System.Reactive.Concurrency;
using InputClasses;
namespace Declaration2025.ViewModels
{
	public class CBDeductionsTabViewModel : ReactiveObject
	{
		private readonly Window _mainWindow;
		private readonly MainWindowViewModel _mainWindowViewModel;
		private readonly IService _service;
		private DeclarationClass _declaration;
		private bool _enableControls;
		private decimal? _securitiesSum;
		private decimal? _fissSum;
		private decimal? _investmentPartnershipSum;


		public CBDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window)
		{
			_service = service;
			_mainWindow = window;
			_mainWindowViewModel = mainWindowViewModel;
			_declaration = _service.GetCurrentDeclarationClass();
		}

		public void LoadToView(DeclarationClass declaration)
		{
			EnableControls = declaration.IsPastYearSecurities;
			// The sums are copied only when the flag is on; when it is off, the EnableControls
			// setter has already run ClearCB.
			if (EnableControls)
			{
				SecuritiesSum = declaration.PastYearSecurities.SecuritiesSum;
				FissSum = declaration.PastYearSecurities.FissSum;
				InvestmentPartnershipSum = declaration.PastYearSecurities.InvestmentPartnershipSum;
			}
			_declaration = declaration;
		}
		public bool EnableControls
		{
			get => _enableControls;
			set
			{
				// Unchecking clears the three sums before the flag changes, so the declaration is
				// left holding zeros rather than the old amounts.
				if (!value)
				{
					ClearCB();
				}
				this.RaiseAndSetIfChanged(ref _enableControls, value);
				_declaration.IsPastYearSecurities = value;
			}
		}
		public decimal? SecuritiesSum
		{
			get => _securitiesSum;
			set
			{
				this.RaiseAndSetIfChanged(ref _securitiesSum, value);
				// A null sum is stored as 0 in the declaration, e.g. clearing the field writes 0m.
				_declaration.PastYearSecurities.SecuritiesSum = value.GetValueOrDefault();
			}
		}
		public decimal? FissSum
		{
			get => _fissSum;
			set
			{
				this.RaiseAndSetIfChanged(ref _fissSum, value);
				_declaration.PastYearSecurities.FissSum = value.GetValueOrDefault();
			}
		}
		public decimal? InvestmentPartnershipSum
		{
			get => _investmentPartnershipSum;
			set
			{
				this.RaiseAndSetIfChanged(ref _investmentPartnershipSum, value);
				_declaration.PastYearSecurities.InvestmentPartnershipSum = value.GetValueOrDefault();
			}
		}

		// На данный момент каких либо проверок нет, потому оставляем пустым, но оставляем метод для 
		// дальнейшего дополнения валидаций
		public string Validate()
		{
			return "";
		}

		/// <summary>
		/// Returns true only when Validate gives text and the user does not skip the dialog; while
		/// Validate returns an empty string, the method returns false.
		/// </summary>
		public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				string validationMessage = Validate();
				if (!string.IsNullOrWhiteSpace(validationMessage))
				{
					var dialog = new ValidateDialogWindow
					{
						ValidationMessage = validationMessage
					};
					await dialog.ShowDialog(_mainWindow);
					if (!dialog.IsSkipped)
					{
						// Переходим на вкладку "К возврату или зачету"
						_mainWindow.FindControl<TabItem>("TabItem_PayOut").IsSelected = true;
						// PayOut is selected before TabItem_cb, and the event is marked handled so
						// the caller treats the selection change as dealt with.
						_mainWindow.FindControl<TabItem>("TabItem_cb").IsSelected = true;
						e.Handled = true;
						return true;
					}
				}

				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void ClearCB()
		{
			SecuritiesSum = null;
			FissSum = null;
			InvestmentPartnershipSum = null;
		}
	}
}
