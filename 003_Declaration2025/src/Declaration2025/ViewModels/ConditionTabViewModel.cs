/*
 * Binds the conditions tab to the current declaration: inspection number, OKTMO, version, payer
 * kind, who files it, representative details, and section checkboxes that open or lock other tabs.
 * Most setters write the new value straight into the declaration, so there is no separate save
 * step. Section checkboxes go through HandleTabItem, which toggles the named tab and then
 * recomputes the payout tab. LoadToView fills the fields from a declaration. ValidateAndHandle
 * runs shared field checks and, unless the user skips, returns to this tab and highlights the
 * field the message names.
 */
using System;
using System.Windows.Input;
using ReactiveUI;
using System.Text.RegularExpressions;
using Avalonia.Input;
using Declaration2025.Utilities;
using InputClasses;
using Declaration2025.Views;
using Avalonia.Controls;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using Declaration2025.Services;
using System.Reactive.Concurrency;
using Avalonia.Media;

namespace Declaration2025.ViewModels
{
	public class ConditionTabViewModel : ReactiveObject
	{
		private readonly MainWindowViewModel _mainWindowViewModel;
		private readonly IService _service;
		private readonly IWindowService _windowService;
		private string _incpectionNumber;
		private ushort? _numberDeclVersion;
		private bool _isPersonally = true;
		private bool _isPhysicalFace = true;
		private bool _isForeignEnabled = true;
		private bool _isPhysicalFaceEnabled = true;
		/// <summary>
		/// True while a declaration is being loaded. The business, foreign-currency and
		/// physical-face setters then accept false even when the declaration already holds data for
		/// that section.
		/// </summary>
		private bool _isInLoad;
		private bool _isFl;
		private string _representativeName;
		private string _representativeSurName ;
		private string _representativePatronymic;
		private string _representativeDoc;
		/// <summary>
		/// Index into the payer-kind list, turned into a PersKindEnum by
		/// SelectSignPayerToDeclaration; index 4 is FLProch.
		/// </summary>
		private int _selectedPayerSignIndex;
		private string _OKTMO;
		/// <summary>
		/// The declaration that most setters write into; LoadToView re-reads it from the service at
		/// its end.
		/// </summary>
		private DeclarationClass _declaration;

		/// <summary>
		/// Background brushes for the input fields. ValidateAndHandle colors the field named in its
		/// message, and the matching setter puts white back on the next edit.
		/// </summary>
		private IBrush _colorOKTMO = Brushes.White;
		private IBrush _colorLastName = Brushes.White;
		private IBrush _colorFirstName = Brushes.White;
		private IBrush _colorPatronymic = Brushes.White;
		private IBrush _colorDocument = Brushes.White;
		private bool _isForeignCurrency;
		private bool _isBusinessActivity;
		private bool _isReturnPayment;
		private bool _isXMLSprav;
		private string _currentDeclTypeText;
		public IBrush ColorDocument
		{
			get => _colorDocument;
			set => this.RaiseAndSetIfChanged(ref _colorDocument, value);
		}
		public IBrush ColorLastName
		{
			get => _colorLastName;
			set => this.RaiseAndSetIfChanged(ref _colorLastName, value);
		}
		public IBrush ColorFirstName
		{
			get => _colorFirstName;
			set => this.RaiseAndSetIfChanged(ref _colorFirstName, value);
		}
		public IBrush ColorPatronymic
		{
			get => _colorPatronymic;
			set => this.RaiseAndSetIfChanged(ref _colorPatronymic, value);
		}
		public IBrush ColorOKTMO
		{
			get => _colorOKTMO;
			set => this.RaiseAndSetIfChanged(ref _colorOKTMO, value);
		}

		public ICommand CheckBoxCheckedCommand { get; }
		public ICommand SelectInspectionNumberCommand { get; }
		public ConditionTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, IWindowService windowService)
		{
			_currentDeclTypeText = string.Empty;
			CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Резидента.";
			_mainWindowViewModel = mainWindowViewModel;
			_service = service;
			_declaration = _service.GetCurrentDeclarationClass();
			CheckBoxCheckedCommand = ReactiveCommand.Create(OnCheckBoxChecked);
			SelectInspectionNumberCommand = ReactiveCommand.Create(SelectInspection);
			_windowService = windowService;
			// This goes through the setter, which uses _declaration assigned above, so a new
			// declaration starts with PersonKind FLProch.
			SelectedPayerSignIndex = 4;
			_incpectionNumber = String.Empty;
			_representativeName = string.Empty;
			_representativeSurName = string.Empty;
			_representativePatronymic = string.Empty;
			_representativeDoc = string.Empty;
			_OKTMO = string.Empty;
		}

		public void LoadToView(DeclarationClass declarationClass)
		{
			// Set for the whole load and cleared at its end; IsInLoad exposes the same flag so
			// other code can set it.
			_isInLoad = true;
			// Nulls become empty strings because the OKTMO and inspection-number setters pass the
			// value to Regex.Replace, which throws on null; the representative fields get the same
			// treatment.
			OKTMO = declarationClass.PersonInfo.OKTMO ?? string.Empty;
			IsPersonally = declarationClass.DeclGrantingType == DeclGrantingTypeEnum.Personal;
			// A representative can only be an individual, so IsFl is the other choice, set both ways:
			// the radio group cannot clear it while the tab is not shown. True also sets
			// DeclGrantingType to TrustFace.
			// Если представитель, то возможен только представитель-физ.лицо
			IsFl = !IsPersonally;
			RepresentativeName = declarationClass.RepresentativeName ?? string.Empty;
			RepresentativeSurName = declarationClass.RepresentativeSurName ?? string.Empty;
			RepresentativePatronymic = declarationClass.RepresentativePatronymic ?? string.Empty;
			RepresentativeDoc = declarationClass.RepresentativeDoc ?? string.Empty;
			IncpectionNumber = declarationClass.InspectionNumber ?? string.Empty;
			NumberDeclVersion = declarationClass.NumberDeclVersion;
			// This switch reverses SelectSignPayerToDeclaration. A kind not listed leaves the
			// index unchanged. Each assignment also runs the setter, which writes the same kind
			// back.
			switch (declarationClass.PersonKind)
			{
				// Предприниматель
				case PersKindEnum.Predp:
					SelectedPayerSignIndex = 0;
					break;
				// Фермер
				case PersKindEnum.Fermer:
					SelectedPayerSignIndex = 1;
					break;
				// Нотариус
				case PersKindEnum.Notarius:
					SelectedPayerSignIndex = 2;
					break;
				// Адвокат
				case PersKindEnum.Advokat:
					SelectedPayerSignIndex = 3;
					break;
				// Физическое лицо
				case PersKindEnum.FLProch:
					SelectedPayerSignIndex = 4;
					break;
				// Арбитражный управляющий
				case PersKindEnum.Arbitr:
					SelectedPayerSignIndex = 5;
					break;
			}
			// Re-read the service's current declaration so that later edits go to it.
			_declaration = _service.GetCurrentDeclarationClass();
			_isInLoad = false;
		}

		public string CurrentDeclTypeText
		{
			get => _currentDeclTypeText;
			set => this.RaiseAndSetIfChanged(ref _currentDeclTypeText, value);
		}
		public bool IsReturnPayment
		{
			get => _isReturnPayment;
			set
			{
				this.RaiseAndSetIfChanged(ref _isReturnPayment, value);
				// The return-payment tab is shown or locked through HandleTabItem before any bank
				// data is touched.
				MainWindow mainWindow = _windowService.GetMainWindow();
				var tabItem = mainWindow.FindControl<TabItem>("TabItem_ReturnPayment");
				HandleTabItem(value, tabItem, mainWindow);

				// если вдруг убирают возвращать денежки, то по-любому бланк не заполняли, следовательно наш бек будет хранить
				// уже ненужные данные, т.е. просто всё убиваем и перезаполняем при каждом 
				if (!value == true)
				{
					// Unchecking empties the bank tab's card, BIK, account and sum, and ClearAcc
					// drops the account data held in the declaration.
					BankTabViewModel bankViewModel = _windowService.GetBankTabViewModel();
					bankViewModel.Card = string.Empty;
					bankViewModel.BIK = string.Empty;
					bankViewModel.AccountNumber = string.Empty;
					bankViewModel.Sum = null;
					_declaration.ClearAcc();
				}
				// Сразу вызываем верхнее меню для переключения состояния снопки возврата
				_mainWindowViewModel.SaveContentSet(_declaration);
			}
		}

		public bool IsXMLSprav
		{
			get => _isXMLSprav;
			set
			{
				// This flag only toggles the XML tab. Unlike the other section flags, it has no
				// guard and does not call SaveContentSet.
				this.RaiseAndSetIfChanged(ref _isXMLSprav, value);
				MainWindow mainWindow = _windowService.GetMainWindow();
				var tabItem = mainWindow.FindControl<TabItem>("TabItem_XML");
				HandleTabItem(value, tabItem, mainWindow);
			}
		}

		public bool IsBusinessActivity
		{
			get => _isBusinessActivity;
			set
			{
				// Turning the flag on is always allowed. Turning it off is allowed only when
				// BusinessQuantity is 0 or a load is running. Otherwise the field keeps its old
				// value and a dialog explains why.
				if (value == true || _declaration.Business.BusinessQuantity == 0 || _isInLoad == true)
				{
					this.RaiseAndSetIfChanged(ref _isBusinessActivity, value);
					MainWindow mainWindow = _windowService.GetMainWindow();
					var tabItem = mainWindow.FindControl<TabItem>("TabItem_Enterprices");
					HandleTabItem(value, tabItem, mainWindow);
					// Сразу вызываем верхнее меню для переключения состояния снопки возврата
					_mainWindowViewModel.SaveContentSet(_declaration);
				}
				else
				{
					var dialog = new ValidateDialogWindow
					{
						ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о предпринимательской деятельности"
					};
					// The dialog is shown without awaiting, so the setter returns at once.
					dialog.ShowDialog(_windowService.GetMainWindow());
				}
			}
		}
		public bool IsInLoad
		{
			get => _isInLoad;
			set => _isInLoad = value;
		}
		public bool IsForeignEnabled
		{
			get => _isForeignEnabled;
			set => this.RaiseAndSetIfChanged(ref _isForeignEnabled, value);
		}
		public bool IsForeignCurrency
		{
			get => _isForeignCurrency;
			set
			{
				// The same rule as for business activity, with CurrencyQuantity as the count of
				// entered foreign-income data.
				if (value == true || _declaration.CurrencyQuantity == 0 || _isInLoad == true)
				{
					this.RaiseAndSetIfChanged(ref _isForeignCurrency, value);
					MainWindow mainWindow = _windowService.GetMainWindow();
					var tabItem = mainWindow.FindControl<TabItem>("TabItem_IncomeOut");
					HandleTabItem(value, tabItem, mainWindow);
					// Сразу вызываем верхнее меню для переключения состояния снопки возврата
					_mainWindowViewModel.SaveContentSet(_declaration);
				}
				else
				{
					var dialog = new ValidateDialogWindow
					{
						ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о доходах за пределами РФ"
					};
					dialog.ShowDialog(_windowService.GetMainWindow());
				}
			}
		}

		public bool IsPhysicalFaceEnabled
		{
			get => _isPhysicalFaceEnabled;
			set => this.RaiseAndSetIfChanged(ref _isPhysicalFaceEnabled, value);
		}
		public bool IsPhysicalFace
		{
			get => _isPhysicalFace;
			set
			{
				// && binds tighter than ||, so this reads: value is true, or (SourseInfoQuantity
				// is 0 and FixedPaymentSum is 0), or a load is running. For example, 0 sources
				// with a FixedPaymentSum of 1000 refuses the change.
				if (value == true || _declaration.SourseInfoQuantity == 0 && _declaration.FixedPaymentSum == 0 || _isInLoad == true)
				{
					this.RaiseAndSetIfChanged(ref _isPhysicalFace, value);
					MainWindow mainWindow = _windowService.GetMainWindow();
					var tabItem = mainWindow.FindControl<TabItem>("TabItem_Income");
					HandleTabItem(value, tabItem, mainWindow);
					// Сразу вызываем верхнее меню для переключения состояния снопки возврата
					_mainWindowViewModel.SaveContentSet(_declaration);
				}
				else
				{
					var dialog = new ValidateDialogWindow
					{
						ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о доходах в РФ"
					};
					dialog.ShowDialog(_windowService.GetMainWindow());
				}
			}
		}

		/// <summary>
		/// Every change, including those from the constructor and LoadToView, writes the matching
		/// PersKindEnum into the declaration.
		/// </summary>
		public int SelectedPayerSignIndex
		{
			get => _selectedPayerSignIndex;
			set
			{
				this.RaiseAndSetIfChanged(ref _selectedPayerSignIndex, value);
				SelectSignPayerToDeclaration(value);
			}
		}
		public bool IsPersonally
		{
			get => _isPersonally;
			set
			{
				// False changes nothing in the declaration; DeclGrantingType moves to TrustFace
				// only through IsFl.
				this.RaiseAndSetIfChanged(ref _isPersonally, value);
				if (value)
				{
					_declaration.DeclGrantingType = DeclGrantingTypeEnum.Personal;
				}
			}
		}

		public bool IsFl
		{
			get => _isFl;
			set
			{
				this.RaiseAndSetIfChanged(ref _isFl, value);
				if (value)
				{
					_declaration.DeclGrantingType = DeclGrantingTypeEnum.TrustFace;
				}
			}
		}

		public string RepresentativeName
		{
			get => _representativeName;
			set
			{
				this.RaiseAndSetIfChanged(ref _representativeName, value);
				_declaration.RepresentativeName = value;
				// Editing the name clears any highlight that ValidateAndHandle set on this field;
				// the other representative setters do the same for their own fields.
				ColorFirstName = Brushes.White;
			}
		}

		public string RepresentativeSurName
		{
			get => _representativeSurName;
			set
			{
				this.RaiseAndSetIfChanged(ref _representativeSurName, value);
				_declaration.RepresentativeSurName = value;
				ColorLastName = Brushes.White;
			}
		}

		public string RepresentativePatronymic
		{
			get => _representativePatronymic;
			set
			{
				this.RaiseAndSetIfChanged(ref _representativePatronymic, value);
				_declaration.RepresentativePatronymic = value;
				ColorPatronymic = Brushes.White;
			}
		}

		public string RepresentativeDoc
		{
			get => _representativeDoc;
			set
			{
				this.RaiseAndSetIfChanged(ref _representativeDoc, value);
				_declaration.RepresentativeDoc = value;
				ColorDocument = Brushes.White;
			}
		}

		public string IncpectionNumber
		{
			get => _incpectionNumber;
			set
			{
				// The field keeps only digits, e.g. "77 01" becomes "7701". A null value throws in
				// Regex.Replace.
				this.RaiseAndSetIfChanged(ref _incpectionNumber, Regex.Replace(value, "[^0-9]", ""));
				_service.GetCurrentDeclarationClass().InspectionNumber = value;
			}
		}

		public ushort? NumberDeclVersion
		{
			get
			{
				// A null version reads as 0, so bindings never see null.
				if (_numberDeclVersion != null)
					return _numberDeclVersion;
				return 0;
			}

			set
			{
				this.RaiseAndSetIfChanged(ref _numberDeclVersion, value);
				_service.GetCurrentDeclarationClass().NumberDeclVersion = value.GetValueOrDefault();
				BankTabViewModel bankTabViewModel = _windowService.GetBankTabViewModel();
				// The bank tab's sum shows only for a version above 0. A null converts to a null
				// int?, and null > 0 is false, so the sum is hidden.
				bankTabViewModel.VisibleSum = (int?)value > 0;
			}
		}

		public string OKTMO
		{
			get => _OKTMO;
			set
			{
				// Only digits are kept here as well, and any highlight on the field is reset
				// below.
				this.RaiseAndSetIfChanged(ref _OKTMO, Regex.Replace(value, "[^0-9]", ""));
				_service.GetCurrentDeclarationClass().PersonInfo.OKTMO = value;
				ColorOKTMO = Brushes.White;
			}
		}
		/// <summary>
		/// An index outside 0 to 5, such as -1 for no selection, leaves PersonKind unchanged.
		/// </summary>
		void SelectSignPayerToDeclaration(int selectedIndex)
		{
			switch (selectedIndex)
			{
				// Предприниматель
				case 0:
					_declaration.PersonKind = PersKindEnum.Predp;
					break;
				// Фермер
				case 1:
					_declaration.PersonKind = PersKindEnum.Fermer;
					break;
				// Нотариус
				case 2:
					_declaration.PersonKind = PersKindEnum.Notarius;
					break;
				// Адвокат
				case 3:
					_declaration.PersonKind = PersKindEnum.Advokat;
					break;
				// Физическое лицо
				case 4:
					_declaration.PersonKind = PersKindEnum.FLProch;
					break;
				// Арбитражный управляющий
				case 5:
					_declaration.PersonKind = PersKindEnum.Arbitr;
					break;
			}
		}

		/// <summary>
		/// Returns true when a check fails and the user chooses to go back; the tab switch is then
		/// marked handled. Returns false when the fields pass, the user skips, or anything throws.
		/// </summary>
		public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// A null message means every check passed; IsPersonally is passed along as a
				// nullable flag.
				string? validationMessage = WindowValidations.ValidateConditionTabFields(_declaration, new bool?(IsPersonally));
				if (validationMessage != null)
				{
					ConditionTabView conditionTabView = _windowService.GetConditionTabView();
					var dialog = new ValidateDialogWindow()
					{
						ValidationMessage = validationMessage,
					};
					await dialog.ShowDialog(_windowService.GetMainWindow());
					if (!dialog.IsSkipped)
					{
						// The main window is switched back to this tab before the field is marked,
						// so the highlight is visible.
						_windowService.GetMainWindow().FindControl<TabItem>("ConditionTab").IsSelected = true;
						// Вызов самого окна, а не уже установленного конкретного ограничения
						if (validationMessage.Contains("номер инспекции"))
						{
							// The field is picked by searching the message text, and the first
							// match wins. For example, a message that names both the inspection
							// number and OKTMO opens only the inspection picker.
							SelectInspection();
						}
						else if (validationMessage.Contains("ОКТМО"))
						{
							// Each branch uses the same highlight brush at full opacity; the
							// field's setter restores white on the next edit.
							ColorOKTMO = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
						}
						else if (validationMessage.Contains("Фамилию"))
						{
							ColorLastName = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
						}
						else if (validationMessage.Contains("Имя"))
						{
							ColorFirstName = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
						}
						else if (validationMessage.Contains("Отчество"))
						{
							ColorPatronymic = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
						}
						else if (validationMessage.Contains("Документ"))
						{
							ColorDocument = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
						}
						e.Handled = true;
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		private void OnCheckBoxChecked()
		{
			// Whichever checkbox fires the command, this only sets the main view model's
			// IsTabItemEnabled to true.
			_mainWindowViewModel.IsTabItemEnabled = true;
		}
		/// <summary>
		/// Declared async void so it can serve as a command action and be called from
		/// ValidateAndHandle without awaiting. The list comes from xml/InspectionNumbers.xml under
		/// the application's base directory.
		/// </summary>
		private async void SelectInspection()
		{
			XmlDataLoader databaseLoader = new XmlDataLoader();
			InspectionsDialogWindow inspectionsDialog = new InspectionsDialogWindow();
			inspectionsDialog.DataContext = new InspectionDialogViewModel(databaseLoader, AppContext.BaseDirectory + "xml/InspectionNumbers.xml", inspectionsDialog);
			var result = await inspectionsDialog.ShowDialog<string>(_windowService.GetMainWindow());
			// The chosen line is split on whitespace and its first token is kept, e.g. "7701 Some
			// inspection" gives "7701". A cancelled dialog returns null and nothing changes.
			if (result != null)
				IncpectionNumber = result.Split()[0];
		}

		private void Check_Payout_Enable()
		{
			MainWindow mainWindow = _windowService.GetMainWindow();
			var tabItem = mainWindow.FindControl<TabItem>("TabItem_PayOut");
			// For Simple, the payout tab opens if any of the three income sections is on. For
			// NextYear, it follows IsBusinessActivity alone. Other declaration types leave the tab
			// as it is.
			switch (_service.GetCurrentDeclarationClass().DeclType)
			{
				case TypeDeclEnum.Simple:
					// Если только рассмотрение ОДОИГ - возвраты ВСЕГДА ЗАПРЕЩЕНЫ, даже если в блоки ОТДОИГ добавлено!!!!
					if (IsPhysicalFace || IsForeignCurrency || IsBusinessActivity)
					{
						mainWindow.Enable(tabItem);
					}
					else
					{
						mainWindow.NoEnable(tabItem);
					}
					break;
				case TypeDeclEnum.NextYear:
					// Работают ТОЛЬКО с ОТДОИГ
					// Если нет предпринимательской деятельности, то сразу блокируем вкладку
					((InputElement)tabItem).IsEnabled = IsBusinessActivity;
					break;
			}
		}

		private void HandleTabItem(bool value, TabItem tabItem, MainWindow mainWindow)
		{
			// The tab is changed only when its enabled state differs from value, and only then is
			// the payout tab recomputed. For example, true on an already enabled tab does nothing.
			if (value)
			{
				// Разблокируем окно только в том случае, если нет блокировок извне
				if (((InputElement)tabItem).IsEnabled == false)
				{
					mainWindow.Enable(tabItem);
					Check_Payout_Enable();
				}
			}
			else
			{
				// Если окно заблокировано, то и не с чем работать - выходим
				if (((InputElement)tabItem).IsEnabled == true)
				{
					mainWindow.NoEnable(tabItem);
					Check_Payout_Enable();
				}
			}
		}
	}
}
