/*
 * Builds one certificate record, a SpravXML object held in _sprav, from an Avalonia form and
 * exports it as an XML file. Each bound setter stores its value and also writes it into the
 * matching member of _sprav, so _sprav follows the form and is what ExportSprav.MakeXML receives.
 * Choosing a document kind through SelectedType resets the kind-specific inputs, relabels the form
 * and shows or hides its sections, while reference dialogs fill the inspection number,
 * identity-document codes and the beneficiary list. OkCommand runs MakeXML: Validate asks
 * ValidateFields for the first broken rule, shows it and highlights the matching input by swapping
 * its brush, and only then is a folder picked and the file written. Editing any highlighted input
 * sets its brush back to white.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Declaration2025.input_classes;
using Declaration2025.Services;
using Declaration2025.Views.Dialogs;
using MathFunc;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

namespace Declaration2025.ViewModels
{
    /// <summary>
    /// RaiseAndSetIfChanged only raises a change notification when the value differs, but any
    /// statement after it in a setter runs on every assignment. Several setters below rely on that,
    /// so assigning the same value again still writes into _sprav and still runs the clearing
    /// helpers.
    /// </summary>
    public class XmlTabModel : ReactiveObject
    {
        /// <summary>
        /// The position of each entry is the SelectedType value. The index comments 0 to 7 match
        /// the cases of the SelectedType switch and of ValidateFields, so inserting or reordering
        /// entries shifts every case. Entry 0 is blank and selects the state in which the form is
        /// disabled and cleared.
        /// </summary>
        public ObservableCollection<string> ComboBoxTypeItems { get; set; } = [
            // 0
        "",
        // 1
        "медицинские услуги (КНД 1151156)",
        // 2
        "образовательные услуги (КНД 1151158)",
        // 3
        "страховых взносов (КНД 1151159)",
        // 4
        "физкультурно-оздоровительные услуги (КНД 1151160)",
        // 5
        "взносов по договору НПО (КНД 1151166)",
        // 6
        "взносов по договору ДС (КНД 1151167)",
        // 7
        "взносов по договору ДСЖ (КНД 1151169)"];
        /// <summary>
        /// Lower bound for DateSprav. The date setters clamp instead of rejecting, so 2024-06-01 is
        /// stored as 2025-01-01.
        /// </summary>
        private DateTime minSpr = new DateTime(2025, 1, 1);
        /// <summary>
        /// Lower bound shared by NPDateOfBirthday and ClientDateOfBirthday; for example 1899-12-31
        /// is raised to 1900-01-01.
        /// </summary>
        private DateTime minBirth = new DateTime(1900, 1, 1);
        /// <summary>
        /// Lower bound shared by both document-issue dates and AgrDate.
        /// </summary>
        private DateTime minDoc = new DateTime(1990, 1, 1);
        /// <summary>
        /// Upper bound shared by every date setter. A later value is replaced by this instant, and
        /// because the setters pass only .Date to _sprav, the model receives 2029-12-31.
        /// </summary>
        private DateTime maxd = new DateTime(2029, 12, 31, 23, 59, 59);
        /// <summary>
        /// Display strings kept parallel to _sprav.BeneObjectsList. Entry i here describes entry i
        /// there, and AddBene, EditBene, DeleteBene and IsBene each change both lists together.
        /// </summary>
        private ObservableCollection<string> _beneItems;
        private int _selectedBeneIndex;
        /// <summary>
        /// Both defaults match the SpravXML that the constructor creates with IsUL and IsSelf set
        /// to true.
        /// </summary>
        private bool _isUL = true;
        private bool _isSelf = true;
        private bool _isFullTime = true;
        private int _selectedType;
        /// <summary>
        /// Same value that ClearOnChangeType restores, and it lies inside the minDoc..maxd range.
        /// </summary>
        private DateTime _agrDate = new DateTime(2025, 1, 1);
        private ushort? _agrType;
        /// <summary>
        /// Same value that ClearOnChangeType restores. It equals minSpr, so restoring it never
        /// triggers clamping.
        /// </summary>
        private DateTime _dateSprav = new DateTime(2025, 1, 1);
        /// <summary>
        /// These four initial dates equal the values that ClearNP and ClearClient restore.
        /// </summary>
        private DateTime _nPDateOfBirthday = new DateTime(1984, 1, 1);
        private DateTime _nPDateDoc = new DateTime(2010, 1, 1);
        private DateTime _clientDateOfBirthday = new DateTime(1984, 1, 1);
        private DateTime _clientDateDoc = new DateTime(2010, 1, 1);
        /// <summary>
        /// White is the normal state of every brush below. Validate replaces at most one brush per
        /// run with a parsed highlight colour, and the matching setter turns it back to white.
        /// </summary>
        private IBrush _colorNum = Brushes.White;
        private string _num;
        private IBrush _colorINN = Brushes.White;
        private IBrush _colorKPP = Brushes.White;
        private IBrush _colorNPINN = Brushes.White;
        private IBrush _colorNPSurName = Brushes.White;
        private IBrush _colorNPName = Brushes.White;
        private IBrush _colorNPSerNumDoc = Brushes.White;
        private IBrush _colorClientINN = Brushes.White;
        private IBrush _colorClientSurName = Brushes.White;
        private IBrush _colorClientName = Brushes.White;
        private IBrush _colorClientSerNumDoc = Brushes.White;
        private IBrush _colorDLSurName = Brushes.White;
        private IBrush _colorDLName = Brushes.White;
        /// <summary>
        /// Nullable so that an input can be left blank. The setters write 0 into _sprav for null,
        /// and ValidateFields tests _sprav, so blank and zero fail the same way.
        /// </summary>
        private decimal? _sum1;
        private decimal? _sum2;
        private IBrush _colorSum1 = Brushes.White;
        private IBrush _colorSum2 = Brushes.White;
        /// <summary>
        /// Stays false until SelectedType picks a kind other than 0.
        /// </summary>
        private bool _enabledAll;
        private bool _enabledSum1;
        private bool _enabledIP;
        private IBrush _colorAgrType = Brushes.White;
        private IBrush _colorAgrName = Brushes.White;
        private bool _isBene;
        private bool _fullTimeVisible;
        private bool _sum2Visible;
        private bool _agrVisible;
        private bool _agrTypeVisible;
        private bool _nPSerNumEnabled;
        private bool _clientSerNumEnabled;
        /// <summary>
        /// May hold null after a reset, but the NumberCorr getter reports 0 in that case.
        /// </summary>
        private ushort? _numberCorr;
        private string _uLName;
        private IBrush _colorULName = Brushes.White;
        private IBrush _colorIPSurName = Brushes.White;
        private IBrush _colorIPName = Brushes.White;
        private string _soun;
        private string _nPWater;
        private string _clientWater;
        private string _isSelfText;
        private string _sum1Text;
        private string _typeName;
        private string _spravName;
        private string _agrName;
        private string _INN;
        private string _KPP;
        /// <summary>
        /// Supplies the current declaration, from which SelectedType copies the inspection number
        /// and taxpayer data into blank inputs.
        /// </summary>
        private IService _service;
        private string _iPName;
        private string _iPSurName;
        private string _iPPatronymic;
        private string _dLName;
        private string _dLSurName;
        private string _dLPatronymic;
        private string _nPName;
        private string _nPSurName;
        private string _nPPatronymic;
        private string _nPINN;
        private string _nPSerNumDoc;
        private string _nPCodeDoc;
        private string _clientText;
        private string _clientName;
        private string _clientSurName;
        private string _clientPatronymic;
        private string _clientINN;
        private string _clientSerNumDoc;
        private string _clientCodeDoc;
        /// <summary>
        /// Provides the main window that owns the DUL, inspection and message dialogs, and its
        /// StorageProvider for the folder picker.
        /// </summary>
        private readonly IWindowService _windowService;
        /// <summary>
        /// Owner window for the beneficiary dialogs only. The other dialogs are owned by
        /// _windowService.GetMainWindow().
        /// </summary>
        private readonly Window _mainWindow;
        /// <summary>
        /// The record that MakeXML exports. Nearly every setter dereferences it, so it must exist
        /// before the first property is assigned.
        /// </summary>
        private SpravXML _sprav;
        public string ClientText
        {
            get => _clientText;
            set => this.RaiseAndSetIfChanged(ref _clientText, value);
        }

        public string TypeName
        {
            get => _typeName;
            set => this.RaiseAndSetIfChanged(ref _typeName, value);
        }

        public string SpravName
        {
            get => _spravName;
            set => this.RaiseAndSetIfChanged(ref _spravName, value);
        }

        public string IsSelfText
        {
            get => _isSelfText;
            set => this.RaiseAndSetIfChanged(ref _isSelfText, value);
        }

        public string Sum1Text
        {
            get => _sum1Text;
            set => this.RaiseAndSetIfChanged(ref _sum1Text, value);
        }

        /// <summary>
        /// Inspection number. It is typed, chosen through SelectInspection or copied from the
        /// declaration by SelectedType. It has no brush: when it is missing, Validate opens the
        /// inspection dialog instead of highlighting it.
        /// </summary>
        public string Soun
        {
            get => _soun;
            set
            {
                this.RaiseAndSetIfChanged(ref _soun, value);
                _sprav.Soun = value;
            }
        }

        /// <summary>
        /// Checked only while IsUL is true, and cleared by ClearProv whenever IsUL is assigned.
        /// </summary>
        public string ULName
        {
            get => _uLName;
            set
            {
                this.RaiseAndSetIfChanged(ref _uLName, value);
                _sprav.ULName = value;
                ColorULName = Brushes.White;
            }
        }

        /// <summary>
        /// Required only while IsUL is false. Like every provider field, it is wiped by ClearProv.
        /// </summary>
        public string IPName
        {
            get => _iPName;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPName, value);
                _sprav.IPName = value;
                ColorIPName = Brushes.White;
            }
        }

        public string IPSurName
        {
            get => _iPSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPSurName, value);
                _sprav.IPSurName = value;
                ColorIPSurName = Brushes.White;
            }
        }

        /// <summary>
        /// Optional. ValidateFields never checks it, which is why it has no brush to reset.
        /// </summary>
        public string IPPatronymic
        {
            get => _iPPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPPatronymic, value);
                _sprav.IPPatronymic = value;
            }
        }

        /// <summary>
        /// Required by ValidateFields for every document kind, after the kind-specific checks.
        /// </summary>
        public string DLName
        {
            get => _dLName;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLName, value);
                _sprav.DLName = value;
                ColorDLName = Brushes.White;
            }
        }

        public string DLSurName
        {
            get => _dLSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLSurName, value);
                _sprav.DLSurName = value;
                ColorDLSurName = Brushes.White;
            }
        }

        /// <summary>
        /// Optional, and not validated.
        /// </summary>
        public string DLPatronymic
        {
            get => _dLPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLPatronymic, value);
                _sprav.DLPatronymic = value;
            }
        }

        /// <summary>
        /// Clamped into minSpr..maxd before storing. For example, 2030-02-01 becomes maxd, so the
        /// bound property holds 2029-12-31 23:59:59 while _sprav receives 2029-12-31.
        /// </summary>
        public DateTime DateSprav
        {
            get => _dateSprav;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minSpr)
                {
                    value = minSpr;
                }

                this.RaiseAndSetIfChanged(ref _dateSprav, value);
                _sprav.DateSprav = value.Date;
            }
        }

        /// <summary>
        /// Taxpayer first name, written into _sprav.NP. SelectedType may prefill it while it is
        /// blank, and ClearNP clears it.
        /// </summary>
        public string NPName
        {
            get => _nPName;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPName, value);
                _sprav.NP.Name = value;
                ColorNPName = Brushes.White;
            }
        }

        public string NPSurName
        {
            get => _nPSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSurName, value);
                _sprav.NP.SurName = value;
                ColorNPSurName = Brushes.White;
            }
        }

        public string NPPatronymic
        {
            get => _nPPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPPatronymic, value);
                _sprav.NP.Patronymic = value;
            }
        }

        /// <summary>
        /// Not required on its own. ValidateFields demands it only when no identity-document code
        /// is given, and it only rejects a value of the wrong length or one the INN check rejects.
        /// </summary>
        public string NPINN
        {
            get => _nPINN;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPINN, value);
                _sprav.NP.INN = value;
                ColorNPINN = Brushes.White;
            }
        }

        /// <summary>
        /// Clamped into minBirth..maxd, so 1850-05-05 is stored as 1900-01-01.
        /// </summary>
        public DateTime NPDateOfBirthday
        {
            get => _nPDateOfBirthday;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minBirth)
                {
                    value = minBirth;
                }

                this.RaiseAndSetIfChanged(ref _nPDateOfBirthday, value);
                _sprav.NP.DateOfBirthday = value.Date;
            }
        }

        /// <summary>
        /// Clamped into minDoc..maxd; for example 1985-03-01 becomes 1990-01-01.
        /// </summary>
        public DateTime NPDateDoc
        {
            get => _nPDateDoc;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minDoc)
                {
                    value = minDoc;
                }

                this.RaiseAndSetIfChanged(ref _nPDateDoc, value);
                _sprav.NP.DateDoc = value.Date;
            }
        }

        /// <summary>
        /// Required only when NPCodeDoc is not blank. It is emptied whenever the code is cleared or
        /// changed through the document dialog.
        /// </summary>
        public string NPSerNumDoc
        {
            get => _nPSerNumDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSerNumDoc, value);
                _sprav.NP.SerNumDoc = value;
                ColorNPSerNumDoc = Brushes.White;
            }
        }

        /// <summary>
        /// A blank code turns NPSerNumEnabled off, and that setter empties NPSerNumDoc. So
        /// assigning "" here also clears the series and number, and any non-blank code enables the
        /// input again.
        /// </summary>
        public string NPCodeDoc
        {
            get => _nPCodeDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPCodeDoc, value);
                _sprav.NP.CodeDoc = value;
                NPSerNumEnabled = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// Also driven by EnabledAll: switching the whole form off forces this off and so clears
        /// the taxpayer's series and number.
        /// </summary>
        public bool NPSerNumEnabled
        {
            get => _nPSerNumEnabled;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSerNumEnabled, value);

                // Emptying here keeps a series and number from staying in _sprav.NP once the
                // document code is gone.
                if (!value)
                {
                    NPSerNumDoc = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same rule as NPSerNumEnabled, applied to the client. EnabledAll does not touch it; it is
        /// turned off through ClientCodeDoc, for example by ClearClient.
        /// </summary>
        public bool ClientSerNumEnabled
        {
            get => _clientSerNumEnabled;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSerNumEnabled, value);

                if (!value)
                {
                    ClientSerNumDoc = string.Empty;
                }
            }
        }

        /// <summary>
        /// Receives the text after the '$' of the DUL dialog result. This setter does not copy it
        /// into _sprav.
        /// </summary>
        public string NPWater
        {
            get => _nPWater;
            set
            {
                SetNPDocWater(value);
                this.RaiseAndSetIfChanged(ref _nPWater, value);
            }
        }

        /// <summary>
        /// Receives the text after the '$' of the client's DUL dialog result. Like NPWater, it is
        /// not written into _sprav here.
        /// </summary>
        public string ClientWater
        {
            get => _clientWater;
            set
            {
                SetClientDocWater(value);
                this.RaiseAndSetIfChanged(ref _clientWater, value);
            }
        }

        /// <summary>
        /// The client block is validated only while IsSelf is false, and IsSelf = true clears it
        /// through ClearClient.
        /// </summary>
        public string ClientName
        {
            get => _clientName;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientName, value);
                _sprav.Client.Name = value;
                ColorClientName = Brushes.White;
            }
        }

        public string ClientSurName
        {
            get => _clientSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSurName, value);
                _sprav.Client.SurName = value;
                ColorClientSurName = Brushes.White;
            }
        }

        public string ClientPatronymic
        {
            get => _clientPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientPatronymic, value);
                _sprav.Client.Patronymic = value;
            }
        }

        /// <summary>
        /// Like NPINN, it is optional when ClientCodeDoc is given. Its brush is also reset when a
        /// document is chosen, because the INN-or-document message highlights ColorClientINN.
        /// </summary>
        public string ClientINN
        {
            get => _clientINN;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientINN, value);
                _sprav.Client.INN = value;
                ColorClientINN = Brushes.White;
            }
        }

        /// <summary>
        /// Clamped into minBirth..maxd, the same range as the taxpayer's birth date.
        /// </summary>
        public DateTime ClientDateOfBirthday
        {
            get => _clientDateOfBirthday;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minBirth)
                {
                    value = minBirth;
                }

                this.RaiseAndSetIfChanged(ref _clientDateOfBirthday, value);
                _sprav.Client.DateOfBirthday = value.Date;
            }
        }

        /// <summary>
        /// Clamped into minDoc..maxd, the same range as the taxpayer's document date.
        /// </summary>
        public DateTime ClientDateDoc
        {
            get => _clientDateDoc;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minDoc)
                {
                    value = minDoc;
                }

                this.RaiseAndSetIfChanged(ref _clientDateDoc, value);
                _sprav.Client.DateDoc = value.Date;
            }
        }

        /// <summary>
        /// Required only when ClientCodeDoc is not blank. It is emptied when the code is cleared or
        /// replaced.
        /// </summary>
        public string ClientSerNumDoc
        {
            get => _clientSerNumDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSerNumDoc, value);
                _sprav.Client.SerNumDoc = value;
                ColorClientSerNumDoc = Brushes.White;
            }
        }

        /// <summary>
        /// A blank code turns ClientSerNumEnabled off, which empties ClientSerNumDoc; a non-blank
        /// code enables it.
        /// </summary>
        public string ClientCodeDoc
        {
            get => _clientCodeDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientCodeDoc, value);
                _sprav.Client.CodeDoc = value;
                ClientSerNumEnabled = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// Shared by both provider kinds. ValidateFields checks it as an organization INN while
        /// IsUL is true and as an individual INN otherwise.
        /// </summary>
        public string INN
        {
            get => _INN;
            set
            {
                this.RaiseAndSetIfChanged(ref _INN, value);
                _sprav.INN = value;
                ColorINN = Brushes.White;
            }
        }

        /// <summary>
        /// Checked only for an organization provider. There a blank value is rejected, and so is
        /// any length below 9.
        /// </summary>
        public string KPP
        {
            get => _KPP;
            set
            {
                this.RaiseAndSetIfChanged(ref _KPP, value);
                _sprav.KPP = value;
                ColorKPP = Brushes.White;
            }
        }

        /// <summary>
        /// Null is stored in _sprav as "". After ClearOnChangeType sets Num = null, the bound value
        /// is null while the model holds an empty string.
        /// </summary>
        public string Num
        {
            get => _num;
            set
            {
                this.RaiseAndSetIfChanged(ref _num, value);
                _sprav.Num = value ?? "";
                ColorNum = Brushes.White;
            }
        }

        /// <summary>
        /// The getter maps null to 0, so a reset shows 0 rather than an empty box. The setter
        /// stores 0 in _sprav for null as well. This value is not validated.
        /// </summary>
        public ushort? NumberCorr
        {
            get
            {
                if (_numberCorr != null)
                {
                    return _numberCorr;
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _numberCorr, value);
                _sprav.NumberCorr = value ?? 0;
            }
        }

        /// <summary>
        /// Clamped into minDoc..maxd. ClearOnChangeType restores 2025-01-01 on each kind change.
        /// </summary>
        public DateTime AgrDate
        {
            get => _agrDate;

            set
            {
                if (value > maxd)
                {
                    value = maxd;
                }

                if (value < minDoc)
                {
                    value = minDoc;
                }

                this.RaiseAndSetIfChanged(ref _agrDate, value);
                _sprav.AgrDate = value.Date;
            }
        }

        /// <summary>
        /// Mapping null to 0 here is what lets ValidateFields catch an unselected type: null
        /// becomes 0 and 0 &lt; 1 is true. A lifted comparison on a raw null would be false and let
        /// the form pass.
        /// </summary>
        public ushort? AgrType
        {
            get
            {
                if (_agrType != null)
                {
                    return _agrType;
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _agrType, value);
                _sprav.AgrType = value ?? 0;
                ColorAgrType = Brushes.White;
            }
        }

        /// <summary>
        /// Required for kinds 3, 5, 6 and 7. Null is stored in _sprav as "", which is what
        /// ClearOnChangeType produces.
        /// </summary>
        public string AgrName
        {
            get => _agrName;
            set
            {
                this.RaiseAndSetIfChanged(ref _agrName, value);
                _sprav.AgrName = value ?? "";
                ColorAgrName = Brushes.White;
            }
        }

        /// <summary>
        /// Replacing the collection raises a notification; adding or removing items is reported by
        /// the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> BeneItems
        {
            get => _beneItems;
            set
            {
                this.RaiseAndSetIfChanged(ref _beneItems, value);
            }
        }

        /// <summary>
        /// -1 is the no-selection index of Avalonia selection controls, for example after the list
        /// is emptied. It is stored as 0, so DeleteBene and EditBene index from 0 instead of -1.
        /// </summary>
        public int SelectedBeneIndex
        {
            get => _selectedBeneIndex;
            set
            {
                var selectedIndex = value == -1 ? 0 : value;

                this.RaiseAndSetIfChanged(ref _selectedBeneIndex, selectedIndex);
            }
        }

        /// <summary>
        /// False only for kind 0 and for values outside 0..7. Turning it off also forces
        /// NPSerNumEnabled off, which empties the taxpayer's series and number.
        /// </summary>
        public bool EnabledAll
        {
            get => _enabledAll;
            set
            {
                this.RaiseAndSetIfChanged(ref _enabledAll, value);

                if (!value)
                {
                    NPSerNumEnabled = false;
                }
            }
        }

        /// <summary>
        /// Set true for kinds 1 to 7 and false for kind 0 and unknown values, in step with
        /// EnabledAll.
        /// </summary>
        public bool EnabledSum1
        {
            get => _enabledSum1;
            set => this.RaiseAndSetIfChanged(ref _enabledSum1, value);
        }

        /// <summary>
        /// SelectedType sets this true only for kinds 1, 2 and 4.
        /// </summary>
        public bool EnabledIP
        {
            get => _enabledIP;
            set => this.RaiseAndSetIfChanged(ref _enabledIP, value);
        }

        /// <summary>
        /// ClearProv runs on every assignment, even when the value is unchanged, so case 3 and
        /// ClearNP wipe the provider fields although IsUL may already be true. Switching kind
        /// cannot keep an old INN, because the organization check expects 10 characters and the
        /// individual check 12, according to the messages in ValidateFields.
        /// </summary>
        public bool IsUL
        {
            get => _isUL;
            set
            {
                this.RaiseAndSetIfChanged(ref _isUL, value);
                _sprav.IsUL = value;
                ClearProv();
            }
        }

        /// <summary>
        /// Shown only for kind 2 through FullTimeVisible. ClearOnChangeType resets it to true, and
        /// it is not validated.
        /// </summary>
        public bool IsFullTime
        {
            get => _isFullTime;
            set
            {
                this.RaiseAndSetIfChanged(ref _isFullTime, value);
                _sprav.IsFullTime = value;
            }
        }

        /// <summary>
        /// Setting true wipes the client block, so no client data stays in _sprav once the taxpayer
        /// is the recipient. Setting false clears nothing.
        /// </summary>
        public bool IsSelf
        {
            get => _isSelf;
            set
            {
                this.RaiseAndSetIfChanged(ref _isSelf, value);
                _sprav.IsSelf = value;

                if (value)
                {
                    ClearClient();
                }
            }
        }

        /// <summary>
        /// Setting true forces IsSelf true, which in turn clears the client block. Setting false
        /// clears both beneficiary lists together so they stay index-aligned. The ?. matters during
        /// construction, when BeneItems is still null.
        /// </summary>
        public bool IsBene
        {
            get => _isBene;
            set
            {
                this.RaiseAndSetIfChanged(ref _isBene, value);
                if (value)
                {
                    IsSelf = true;
                }
                else
                {
                    _sprav.BeneObjectsList.Clear();
                    BeneItems?.Clear();
                }
            }
        }

        /// <summary>
        /// Only kind 1 shows the second sum.
        /// </summary>
        public bool Sum2Visible
        {
            get => _sum2Visible;
            set => this.RaiseAndSetIfChanged(ref _sum2Visible, value);
        }

        /// <summary>
        /// Shown for kinds 3, 5, 6 and 7, the kinds whose validation needs AgrName.
        /// </summary>
        public bool AgrVisible
        {
            get => _agrVisible;
            set => this.RaiseAndSetIfChanged(ref _agrVisible, value);
        }

        /// <summary>
        /// Shown only for kind 3, the only kind that checks AgrType.
        /// </summary>
        public bool AgrTypeVisible
        {
            get => _agrTypeVisible;
            set => this.RaiseAndSetIfChanged(ref _agrTypeVisible, value);
        }

        /// <summary>
        /// Shown only for kind 2.
        /// </summary>
        public bool FullTimeVisible
        {
            get => _fullTimeVisible;
            set => this.RaiseAndSetIfChanged(ref _fullTimeVisible, value);
        }

        /// <summary>
        /// Null reaches _sprav as 0, and the kind checks compare _sprav.Sum1 with zero, so a blank
        /// sum counts as missing. Both brushes are reset because the kind 1 error highlights both
        /// sums, and entering either one should clear the highlight.
        /// </summary>
        public decimal? Sum1
        {
            get => _sum1;
            set
            {
                this.RaiseAndSetIfChanged(ref _sum1, value);
                _sprav.Sum1 = value ?? 0;
                ColorSum1 = Brushes.White;
                ColorSum2 = Brushes.White;
            }
        }

        /// <summary>
        /// Used only by kind 1, whose check fails only when Sum1 and Sum2 are both 0.
        /// </summary>
        public decimal? Sum2
        {
            get => _sum2;
            set
            {
                this.RaiseAndSetIfChanged(ref _sum2, value);
                _sprav.Sum2 = value ?? 0;
                ColorSum1 = Brushes.White;
                ColorSum2 = Brushes.White;
            }
        }

        /// <summary>
        /// Each Color* property is a bound brush for one input. Validate assigns the highlight, and
        /// the input's own setter assigns white again.
        /// </summary>
        public IBrush ColorNum
        {
            get => _colorNum;
            set => this.RaiseAndSetIfChanged(ref _colorNum, value);
        }

        public IBrush ColorULName
        {
            get => _colorULName;
            set => this.RaiseAndSetIfChanged(ref _colorULName, value);
        }

        public IBrush ColorINN
        {
            get => _colorINN;
            set => this.RaiseAndSetIfChanged(ref _colorINN, value);
        }

        public IBrush ColorKPP
        {
            get => _colorKPP;
            set => this.RaiseAndSetIfChanged(ref _colorKPP, value);
        }

        public IBrush ColorIPSurName
        {
            get => _colorIPSurName;
            set => this.RaiseAndSetIfChanged(ref _colorIPSurName, value);
        }

        public IBrush ColorIPName
        {
            get => _colorIPName;
            set => this.RaiseAndSetIfChanged(ref _colorIPName, value);
        }

        public IBrush ColorClientSurName
        {
            get => _colorClientSurName;
            set => this.RaiseAndSetIfChanged(ref _colorClientSurName, value);
        }

        public IBrush ColorClientName
        {
            get => _colorClientName;
            set => this.RaiseAndSetIfChanged(ref _colorClientName, value);
        }

        public IBrush ColorDLSurName
        {
            get => _colorDLSurName;
            set => this.RaiseAndSetIfChanged(ref _colorDLSurName, value);
        }

        public IBrush ColorDLName
        {
            get => _colorDLName;
            set => this.RaiseAndSetIfChanged(ref _colorDLName, value);
        }

        public IBrush ColorNPSurName
        {
            get => _colorNPSurName;
            set => this.RaiseAndSetIfChanged(ref _colorNPSurName, value);
        }

        public IBrush ColorNPName
        {
            get => _colorNPName;
            set => this.RaiseAndSetIfChanged(ref _colorNPName, value);
        }

        public IBrush ColorNPINN
        {
            get => _colorNPINN;
            set => this.RaiseAndSetIfChanged(ref _colorNPINN, value);
        }

        public IBrush ColorNPSerNumDoc
        {
            get => _colorNPSerNumDoc;
            set => this.RaiseAndSetIfChanged(ref _colorNPSerNumDoc, value);
        }

        public IBrush ColorClientINN
        {
            get => _colorClientINN;
            set => this.RaiseAndSetIfChanged(ref _colorClientINN, value);
        }

        public IBrush ColorClientSerNumDoc
        {
            get => _colorClientSerNumDoc;
            set => this.RaiseAndSetIfChanged(ref _colorClientSerNumDoc, value);
        }

        /// <summary>
        /// Highlighted together with ColorSum2 for any message containing "сумма", including the
        /// kinds that have only one sum.
        /// </summary>
        public IBrush ColorSum1
        {
            get => _colorSum1;
            set => this.RaiseAndSetIfChanged(ref _colorSum1, value);
        }

        public IBrush ColorSum2
        {
            get => _colorSum2;
            set => this.RaiseAndSetIfChanged(ref _colorSum2, value);
        }

        /// <summary>
        /// Highlighted for the kind 3 missing-type message.
        /// </summary>
        public IBrush ColorAgrType
        {
            get => _colorAgrType;
            set => this.RaiseAndSetIfChanged(ref _colorAgrType, value);
        }

        public IBrush ColorAgrName
        {
            get => _colorAgrName;
            set => this.RaiseAndSetIfChanged(ref _colorAgrName, value);
        }

        /// <summary>
        /// Runs in a fixed order: store the value, prefill blank inputs from the current
        /// declaration for kinds other than 0, clear the kind-specific inputs, apply the per-kind
        /// labels and flags, and finally write the kind into _sprav. ClearOnChangeType leaves Soun
        /// and the taxpayer fields alone, so the prefill survives. Only case 0 removes them,
        /// through ClearAll.
        /// </summary>
        public int SelectedType
        {
            get => _selectedType;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedType, value);
                // Each field is filled only while blank, so values the user typed are kept when
                // moving between kinds. Each field calls GetCurrentDeclarationClass again, and
                // each assignment goes through its setter, which writes into _sprav.
                if (value != 0)
                {
                    if (string.IsNullOrWhiteSpace(Soun))
                    {
                        Soun = _service.GetCurrentDeclarationClass().InspectionNumber;
                    }

                    if (string.IsNullOrWhiteSpace(NPSurName))
                    {
                        NPSurName = _service.GetCurrentDeclarationClass().PersonInfo.SurName;
                    }

                    if (string.IsNullOrWhiteSpace(NPName))
                    {
                        NPName = _service.GetCurrentDeclarationClass().PersonInfo.Name;
                    }

                    if (string.IsNullOrWhiteSpace(NPPatronymic))
                    {
                        NPPatronymic = _service.GetCurrentDeclarationClass().PersonInfo.Patronymic;
                    }

                    if (string.IsNullOrWhiteSpace(NPINN))
                    {
                        NPINN = _service.GetCurrentDeclarationClass().PersonInfo.INN;
                    }
                }

                // Runs on every assignment, so choosing the current kind again also empties its
                // sums, agreement, number, provider, client and official.
                ClearOnChangeType();
                switch (value)
                {
                    // This is the state the constructor starts in. It disables the form and,
                    // through ClearAll, also empties the inspection number and the taxpayer block,
                    // including anything prefilled above.
                    case 0:
                        EnabledAll = false;
                        EnabledSum1 = false;
                        TypeName = "Справка о затратах на / об уплате";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов";
                        SpravName = "Номер справки";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
                        ClientText = "";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        // Assigning false empties both beneficiary lists.
                        IsBene = false;
                        ClearAll();
                        break;
                    // The only kind that shows Sum2. Validation accepts the form if either of its
                    // two sums is non-zero.
                    case 1:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные медицинские услуги по коду услуги «1»";
                        SpravName = "Номер справки";
                        Sum2Visible = true;
                        IsSelfText = "Налогоплательщик и пациент являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, которому оказаны медицинские услуги";
                        IsBene = false;
                        break;
                    // The only kind that shows the full-time flag, whose value ClearOnChangeType
                    // has just reset to true.
                    case 2:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные образовательные услуги";
                        SpravName = "Номер справки";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и обучаемый являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = true;
                        ClientText = "Данные ФЛ, которому оказаны образовательные услуги";
                        IsBene = false;
                        break;
                    // The only kind that forces IsUL and shows the agreement type. The IsUL
                    // assignment runs ClearProv, so provider fields are emptied here once more.
                    case 3:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        IsUL = true;
                        TypeName = "Справка об уплате";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов на уплату страховых взносов";
                        SpravName = "Номер справки";
                        IsSelfText = "Налогоплательщик и застрахованное физическое лицо являются одним лицом";
                        Sum2Visible = false;
                        AgrVisible = true;
                        AgrTypeVisible = true;
                        FullTimeVisible = false;
                        ClientText = "Данные застрахованного физического лица";
                        IsBene = false;
                        break;
                    case 4:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные физкультурно-оздоровительные услуги";
                        SpravName = "Номер справки";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и клиент являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, которому оказаны физкультурно-оздоровительные услуги";
                        IsBene = false;
                        break;
                    // Kinds 5 and 6 show the agreement name and date but no agreement type.
                    // Validation needs AgrName and a non-zero Sum1.
                    case 5:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Документ, подтверждающий уплату";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов на уплату пенсионных взносов";
                        SpravName = "Номер документа";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и лицо, в пользу которого заключен договор негосударственного пенсионного обеспечения, являются одним лицом";
                        AgrVisible = true;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, в пользу которого заключен договор негосударственного пенсионного обеспечения";
                        IsBene = false;
                        break;
                    case 6:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Документ, подтверждающий уплату";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов на уплату сберегательных взносов";
                        SpravName = "Номер документа";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и лицо, в пользу которого заключен договор долгосрочных сбережений, являются одним лицом";
                        AgrVisible = true;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, в пользу которого заключен договор долгосрочных сбережений";
                        IsBene = false;
                        break;
                    // The only kind with IsBene true. That forces IsSelf true and so clears the
                    // client block, and ValidateFields then requires at least one beneficiary.
                    case 7:
                        EnabledAll = true;
                        EnabledSum1 = true;
                        TypeName = "Документ, подтверждающий уплату";
                        EnabledIP = false;
                        Sum1Text = "Общая сумма расходов на уплату страховых взносов";
                        SpravName = "Номер документа";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и лицо, в пользу которого заключен договор добровольного страхования жизни, являются одним лицом";
                        AgrVisible = true;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ,  в пользу которого заключен договор добровольного страхования жизни";
                        IsBene = true;
                        break;
                    // Reached for values outside 0..7. Unlike case 0, it does not clear Soun or
                    // the taxpayer block, and it leaves EnabledIP and ClientText as they were.
                    default:
                        EnabledAll = false;
                        EnabledSum1 = false;
                        TypeName = "Справка о затратах на / об уплате";
                        Sum1Text = "Сумма расходов";
                        SpravName = "Номер справки";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        IsBene = false;
                        break;
                }

                // Written after the switch, so _sprav carries the new kind only after all clearing
                // has run.
                _sprav.SelectedType = value;
            }
        }

        public System.Windows.Input.ICommand EditBeneCommand { get; }
        public System.Windows.Input.ICommand AddBeneCommand { get; }
        public System.Windows.Input.ICommand DeleteBeneCommand { get; }
        /// <summary>
        /// MakeXML validates before it asks for a folder, so this command never writes a file
        /// without passing through Validate first.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand { get; }
        public System.Windows.Input.ICommand OpenDULNP { get; }
        public System.Windows.Input.ICommand OpenDULClient { get; }
        public System.Windows.Input.ICommand SelectInspectionNumberCommand { get; }
        /// <summary>
        /// Setters write into _sprav, so it is created first. SelectedType = 0 then runs
        /// ClearOnChangeType and case 0, which push empty or default values for every input into
        /// _sprav. No service call happens here, because the prefill is skipped for kind 0.
        /// </summary>
        public XmlTabModel(IWindowService windowService, IService service, Window window)
        {
            _sprav = new SpravXML { IsUL = true, IsSelf = true };
            _service = service;
            _windowService = windowService;
            _mainWindow = window;
            _typeName = "Справка о затратах на / об уплате";
            _sum1Text = "Сумма расходов";
            _isSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
            // At this point _beneItems is still null, which is why IsBene uses BeneItems?.Clear
            // when case 0 assigns IsBene = false.
            SelectedType = 0;
            _uLName = string.Empty;
            _INN = string.Empty;
            _KPP = string.Empty;
            _dLName = string.Empty;
            _dLSurName = string.Empty;
            _dLPatronymic = string.Empty;
            _iPName = string.Empty;
            _iPSurName = string.Empty;
            _iPPatronymic = string.Empty;
            // Assigned after SelectedType = 0, so the beneficiary commands always find a
            // collection once construction is done.
            _beneItems = [];
            OkCommand = ReactiveCommand.Create(MakeXML);
            OpenDULNP = ReactiveCommand.Create(SelectDULNP);
            OpenDULClient = ReactiveCommand.Create(SelectDULClient);
            SelectInspectionNumberCommand = ReactiveCommand.Create(SelectInspection);
            AddBeneCommand = ReactiveCommand.Create(AddBene);
            EditBeneCommand = ReactiveCommand.Create(EditBene);
            DeleteBeneCommand = ReactiveCommand.Create(DeleteBene);
        }

        /// <summary>
        /// Removes the selected index from the model list and from the display list, keeping them
        /// aligned. Example: with three entries and index 2 selected, both lose entry 2 and the
        /// selection moves to 1.
        /// </summary>
        private void DeleteBene()
        {
            if (BeneItems.Count > 0)
            {
                int index = SelectedBeneIndex;
                _sprav.BeneObjectsList.RemoveAt(index);
                BeneItems.RemoveAt(index);

                // At index 0 the selection stays at 0, which becomes the next entry, or the
                // control reports -1 once the list is empty.
                if (index != 0)
                {
                    SelectedBeneIndex = index - 1;
                }
            }
        }

        /// <summary>
        /// ShowDialog yields null when the dialog closes without a result, and then nothing
        /// changes. Otherwise the display string "surname name patronymic" and the object are
        /// appended at the same end of their lists.
        /// </summary>
        private async void AddBene()
        {
            var dialog = new AddEditBene();
            dialog.DataContext = new DialogViewModels.AddEditBeneViewModel(dialog);

            var result = await dialog.ShowDialog<BeneObject>(_mainWindow);
            if (result != null)
            {
                BeneItems.Add(result.Beneficiary.SurName + " " + result.Beneficiary.Name + " " + result.Beneficiary.Patronymic);
                _sprav.BeneObjectsList.Add(result);
                // Selects the new entry using the model's BeneObjectsQuantity minus one.
                SelectedBeneIndex = _sprav.BeneObjectsQuantity - 1;
            }
        }

        /// <summary>
        /// Opens the dialog pre-filled with the selected beneficiary. On a non-null result, it
        /// replaces that entry in both lists.
        /// </summary>
        private async void EditBene()
        {
            if (BeneItems.Count > 0)
            {
                var dialog = new AddEditBene();
                // Captured before the await, so the result replaces the entry that was opened even
                // if the selection moves while the dialog is up.
                var index = _selectedBeneIndex;
                dialog.DataContext = new DialogViewModels.AddEditBeneViewModel(dialog, _sprav.BeneObjectsList[SelectedBeneIndex]);

                var result = await dialog.ShowDialog<BeneObject>(_mainWindow);
                if (result != null)
                {
                    if (index >= 0)
                    {
                        BeneItems[index] = result.Beneficiary.SurName + " " + result.Beneficiary.Name + " " + result.Beneficiary.Patronymic;
                        _sprav.BeneObjectsList[index] = result;
                    }
                }
            }
        }

        private void SetNPDocWater(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
            }
        }

        private void SetClientDocWater(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
            }
        }

        /// <summary>
        /// The dialog result must look like "code$text". The first two characters of the part
        /// before '$' become NPCodeDoc, and the part after it becomes NPWater, so "AB-x$Label"
        /// gives "AB" and "Label". A first part shorter than two characters, or a result without
        /// '$', throws. The code is captured first so the series and number can be dropped when it
        /// changes.
        /// </summary>
        private async void SelectDULNP()
        {
            string sel = NPCodeDoc;
            XmlDataLoader xmlDataLoader = new XmlDataLoader();
            DULDialogWindow dialog = new DULDialogWindow();
            dialog.DataContext = new DialogViewModels.DULViewModel(xmlDataLoader, "Declaration2025.Res.SpDUL.xml", dialog);
            string result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());

            if (result != null)
            {
                NPCodeDoc = result.Split('$')[0].Substring(0, 2);
                NPWater = result.Split('$')[1];
                // The INN-or-document message in ValidateFields highlights ColorNPINN, so choosing
                // a document removes that highlight.
                ColorNPINN = Brushes.White;
            }

            // A cancelled dialog leaves the code as it was, so the existing series and number are
            // kept. A different code empties them, since they belonged to the previous document.
            if (sel != NPCodeDoc)
            {
                NPSerNumDoc = string.Empty;
            }
        }

        /// <summary>
        /// Same flow and "code$text" format as SelectDULNP, applied to the client's document
        /// fields. Choosing a document also clears the ColorClientINN highlight set by the client's
        /// INN-or-document message.
        /// </summary>
        private async void SelectDULClient()
        {
            string sel = ClientCodeDoc;
            XmlDataLoader xmlDataLoader = new XmlDataLoader();
            DULDialogWindow dialog = new DULDialogWindow();
            dialog.DataContext = new DialogViewModels.DULViewModel(xmlDataLoader, "Declaration2025.Res.SpDUL.xml", dialog);
            string result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
            if (result != null)
            {
                ClientCodeDoc = result.Split('$')[0].Substring(0, 2);
                ClientWater = result.Split('$')[1];
                ColorClientINN = Brushes.White;
            }

            if (sel != ClientCodeDoc)
            {
                ClientSerNumDoc = string.Empty;
            }
        }

        /// <summary>
        /// Resets everything that depends on the document kind but leaves Soun and the taxpayer
        /// block, so those survive a change of kind. Each assignment goes through its setter, so
        /// _sprav and the brushes are reset too. The two dates restored here lie inside their
        /// clamping ranges.
        /// </summary>
        private void ClearOnChangeType()
        {
            IsSelf = true;
            IsFullTime = true;
            Sum1 = null;
            Sum2 = null;
            AgrDate = new DateTime(2025, 1, 1);
            AgrName = null;
            AgrType = null;
            AgrTypeVisible = false;
            AgrVisible = false;
            NumberCorr = null;
            Num = null;
            ClearProv();
            ClearClient();
            DLName = string.Empty;
            DLSurName = string.Empty;
            DLPatronymic = string.Empty;
            DateSprav = new DateTime(2025, 1, 1);
        }

        /// <summary>
        /// Used only by case 0 of SelectedType, on top of ClearOnChangeType.
        /// </summary>
        private void ClearAll()
        {
            Soun = string.Empty;
            ClearNP();
        }

        /// <summary>
        /// Clears both the organization and the entrepreneur fields, whichever IsUL currently
        /// selects. Each setter writes into _sprav and resets its brush.
        /// </summary>
        private void ClearProv()
        {
            INN = string.Empty;
            KPP = string.Empty;
            ULName = string.Empty;
            IPPatronymic = string.Empty;
            IPName = string.Empty;
            IPSurName = string.Empty;
        }

        /// <summary>
        /// NPCodeDoc is cleared first, which disables the series and number and empties them. The
        /// closing IsUL = true runs ClearProv again.
        /// </summary>
        private void ClearNP()
        {
            NPCodeDoc = string.Empty;
            NPDateDoc = new DateTime(2010, 1, 1);
            NPDateOfBirthday = new DateTime(1984, 1, 1);
            NPINN = string.Empty;
            NPName = string.Empty;
            NPPatronymic = string.Empty;
            NPSurName = string.Empty;
            NPWater = string.Empty;
            IsUL = true;
        }

        /// <summary>
        /// Clearing ClientCodeDoc disables ClientSerNumDoc and empties it, so the client's series
        /// and number are reset here as well.
        /// </summary>
        private void ClearClient()
        {
            ClientCodeDoc = string.Empty;
            ClientDateDoc = new DateTime(2010, 1, 1);
            ClientDateOfBirthday = new DateTime(1984, 1, 1);
            ClientINN = string.Empty;
            ClientName = string.Empty;
            ClientPatronymic = string.Empty;
            ClientSurName = string.Empty;
            ClientWater = string.Empty;
        }

        /// <summary>
        /// The list is read from xml/InspectionNumbers.xml under the application base directory.
        /// The chosen line is split on whitespace and only its first token is kept, so "1234 Some
        /// inspection" sets Soun to "1234". Validate starts this without awaiting it.
        /// </summary>
        private async void SelectInspection()
        {
            XmlDataLoader xmlDataLoader = new XmlDataLoader();
            InspectionsDialogWindow dialog = new InspectionsDialogWindow();
            dialog.DataContext = new DialogViewModels.InspectionDialogViewModel(xmlDataLoader, $"{AppDomain.CurrentDomain.BaseDirectory}xml/InspectionNumbers.xml", dialog);
            string result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());

            if (result != null)
            {
                Soun = result.Split()[0];
                _sprav.Soun = Soun;
            }
        }

        /// <summary>
        /// Export runs only when Validate returns true and the folder picker yields at least one
        /// folder; cancelling the picker ends without a message. Any exception from validation, the
        /// picker or ExportSprav.MakeXML is caught and shown with its message in an error dialog.
        /// </summary>
        private async Task MakeXML()
        {
            try
            {
                if (await Validate())
                {
                    _windowService.GetMainWindow();
                    var storageProvider = _windowService.GetMainWindow().StorageProvider;

                    FolderPickerOpenOptions folderPickerOpenOptions = new FolderPickerOpenOptions
                    {
                        Title = "Выбор каталога",
                        AllowMultiple = false
                    };

                    IReadOnlyList<IStorageFolder> result = await storageProvider.OpenFolderPickerAsync(folderPickerOpenOptions);
                    if (result != null &&
                        result.Count > 0)
                    {
                        // The separator is appended so ExportSprav.MakeXML receives a folder path
                        // ending in one, for example "C:\Out\". Its return value is shown with
                        // ".xml" added.
                        string res = ExportSprav.MakeXML(_sprav, result[0].Path.LocalPath + Path.DirectorySeparatorChar);
                        string msg = $"По выбранному пути создан файл {res}.xml";

                        ValidateDialogWindow dialog = new ValidateDialogWindow { ValidationMessage = msg, Title = "Сохранение XML" };
                        // ValidateDialogWindow is reused as a plain message box by relabeling its
                        // Button1.
                        dialog.GetControl<Button>("Button1").Content = "Закрыть";
                        await dialog.ShowDialog(_windowService.GetMainWindow());
                    }
                }
            }
            catch (Exception e)
            {
                ValidateDialogWindow dialog = new ValidateDialogWindow { ValidationMessage = e.Message, Title = "Ошибка" };
                dialog.GetControl<Button>("Button1").Content = "Закрыть";
                await dialog.ShowDialog(_windowService.GetMainWindow());
            }
        }

        /// <summary>
        /// Checks in this order: inspection number, certificate number, provider, taxpayer,
        /// kind-specific fields, official, then client. It returns the first failing message, or
        /// null when all pass. Validate picks the highlight by searching this text, so changing a
        /// message can change or lose its highlight.
        /// </summary>
        private string ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Soun))
            {
                return "Не введен Номер инспекции";
            }

            if (string.IsNullOrWhiteSpace(Num))
            {
                return "Не введен Номер справки";
            }

            // Only the provider kind selected by IsUL is checked; the other kind's fields were
            // emptied by ClearProv anyway.
            if (IsUL)
            {
                if (string.IsNullOrWhiteSpace(ULName))
                {
                    return "Не введено Наименование ЮЛ";
                }

                // Codes 1, 3 and 5 each stop with a message. Any other code from the organization
                // INN check moves on to the KPP.
                switch (BasicChecks.CheckINN(INN, CheckInnTypeEnum.UInn))
                {
                    case 1:
                        return "Введите ИНН";
                    case 3:
                        return "Длина ИНН должна быть равна 10 символам";
                    case 5:
                        return "ИНН введен неверно";
                    default:
                        // Only a blank KPP or one shorter than 9 characters is rejected here.
                        if (string.IsNullOrWhiteSpace(KPP))
                        {
                            return "Вы не заполнили КПП";
                        }
                        else if (KPP.Length < 9)
                        {
                            return "Длина КПП должна быть равна 9 символам";
                        }

                        break;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(IPSurName))
                {
                    return "Не введена Фамилия ИП";
                }

                if (string.IsNullOrWhiteSpace(IPName))
                {
                    return "Не введено Имя ИП";
                }

                // The individual INN check stops only on codes 1, 4 and 5. Every other code falls
                // through to the taxpayer block.
                switch (BasicChecks.CheckINN(INN, CheckInnTypeEnum.FInn))
                {
                    case 1:
                        return "Введите ИНН ИП";
                    case 4:
                        return "Длина ИНН ИП должна быть равна 12 символам";
                    case 5:
                        return "ИНН ИП введен неверно";
                    case 0:
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }
            }

            // NP
            {
                // The taxpayer surname and name are required for every kind, because kind 0 never
                // gets this far with an enabled form.
                if (string.IsNullOrWhiteSpace(NPSurName))
                {
                    return "Не введена Фамилия налогоплательщика";
                }

                if (string.IsNullOrWhiteSpace(NPName))
                {
                    return "Не введено Имя налогоплательщика";
                }

                // Only codes 4 and 5 stop here. Code 1 and any unlisted code pass, so the rule
                // below decides whether a missing INN is acceptable.
                switch (BasicChecks.CheckINN(NPINN, CheckInnTypeEnum.FInn))
                {
                    case 4:
                        return "Длина ИНН налогоплательщика должна быть равна 12 символам";
                    case 5:
                        return "ИНН налогоплательщика введен неверно";
                    case 0:
                        break;
                    case 1:
                        break;
                }

                // Either an INN or a document code must be given, and a document code needs its
                // series and number. For example, a blank INN with code "AB" and no number fails
                // on the second branch.
                if (string.IsNullOrWhiteSpace(NPINN) && string.IsNullOrWhiteSpace(NPCodeDoc))
                {
                    return "Если не указан ИНН налогоплательщика, то необходимо ввести сведения о документе, удостоверяющем личность";
                }
                else if (!string.IsNullOrWhiteSpace(NPCodeDoc) && string.IsNullOrWhiteSpace(NPSerNumDoc))
                {
                    return "Если указан код документа налогоплательщика, то необходимо ввести и его Серию и Номер";
                }
            }

            // Kind 0 and unknown kinds match no case, so they skip the sum and agreement checks.
            int selecttype = SelectedType;
            switch (selecttype)
            {
                case 1:
                    // Passes if either sum is non-zero; blank sums reach _sprav as 0.
                    if (_sprav.Sum1 == 0 && _sprav.Sum2 == 0 )
                    {
                        return "Не введена сумма расходов на медицинские услуги ни по одному из видов";
                    }
                    break;
                case 2:
                    if (_sprav.Sum1 == 0)
                    {
                        return "Не введена сумма расходов на образовательные услуги";
                    }
                    break;
                case 3:
                    if (string.IsNullOrWhiteSpace(AgrName))
                    {
                        return "Не введен Номер договора";
                    }

                    // A null AgrType reads as 0 through its getter, so an unselected type fails
                    // here.
                    if (AgrType < 1)
                    {
                        return "Не выбран Тип договора";
                    }

                    if (_sprav.Sum1 == 0)
                    {
                        return "Не введена сумма страховых взносов";
                    }
                    break;
                case 4:
                    if (_sprav.Sum1 == 0 )
                    {
                        return "Не введена сумма расходов на физкультурно-оздоровительные услуги";
                    }
                    break;
                case 5: // НПО
                    if (string.IsNullOrWhiteSpace(AgrName))
                    {
                        return "Не введен Номер договора";
                    }
                    if (_sprav.Sum1 == 0 )
                    {
                        return "Не введена сумма пенсионных взносов";
                    }
                    break;
                case 6: // ДС
                    if (string.IsNullOrWhiteSpace(AgrName))
                    {
                        return "Не введен Номер договора";
                    }
                    if (_sprav.Sum1 == 0 )
                    {
                        return "Не введена сумма сберегательных взносов";
                    }
                    break;
                case 7: // располагает страницей 002
                    if (string.IsNullOrWhiteSpace(AgrName))
                    {
                        return "Не введен Номер договора";
                    }

                    // Unlike the other kinds, this one rejects negative totals too.
                    if (_sprav.Sum1 <= 0)
                    {
                        return "Не введена Общая сумма страховых взносов";
                    }
                    // Needs at least one beneficiary, added through AddBene.
                    if (_sprav.BeneObjectsQuantity == 0)
                    {
                        return "Необходимо ввести данные хотя бы по одному ФЛ, в пользу которого заключен договор. Если в вашем документе нет второй страницы, значит он заведомо некорректен.";
                    }
                    break;
            }

            // DL
            {
                // The official's surname and name are required for every kind.
                if (string.IsNullOrWhiteSpace(DLSurName))
                {
                    return "Не введена Фамилия должностного лица";
                }

                if (string.IsNullOrWhiteSpace(DLName))
                {
                    return "Не введено Имя должностного лица";
                }
            }

            // Client
            {
                // Skipped while IsSelf is true; ClearClient has emptied this block in that case.
                if (!IsSelf)
                {
                    if (string.IsNullOrWhiteSpace(ClientSurName))
                    {
                        return "Не введена Фамилия лица, в чью пользу произведена оплата услуг";
                    }

                    if (string.IsNullOrWhiteSpace(ClientName))
                    {
                        return "Не введено Имя лица, в чью пользу произведена оплата услуг";
                    }

                    // As with the taxpayer, only codes 4 and 5 stop here; a missing INN is handled
                    // by the rule below.
                    switch (BasicChecks.CheckINN(ClientINN, CheckInnTypeEnum.FInn))
                    {
                        case 4:
                            return "Длина ИНН ФЛ должна быть равна 12 символам";
                        case 5:
                            return "ИНН ФЛ введен неверно";
                        case 0:
                            break;
                        case 1:
                            break;
                    }

                    if (string.IsNullOrWhiteSpace(ClientINN) && string.IsNullOrWhiteSpace(ClientCodeDoc))
                    {
                        return "Если не указан ИНН ФЛ, то необходимо ввести сведения о документе, удостоверяющем личность";
                    }
                    else if (!string.IsNullOrWhiteSpace(ClientCodeDoc) && string.IsNullOrWhiteSpace(ClientSerNumDoc))
                    {
                        return "Если указан код документа, то необходимо ввести и его Серию и Номер";
                    }
                }
            }

            // Null is the only signal that every check passed.
            return null;
        }

        /// <summary>
        /// Shows the first failing message. If the user skips the dialog, IsSkipped is true and
        /// Validate returns true, so MakeXML exports even though a rule failed.
        /// </summary>
        private async Task<bool> Validate()
        {
            string validationMessage = ValidateFields();

            if (validationMessage != null)
            {
                ValidateDialogWindow dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
                await dialog.ShowDialog(_windowService.GetMainWindow());

                if (!dialog.IsSkipped)
                {
                    // The order of these Contains tests matters. The taxpayer and client INN
                    // messages also contain "ИНН", so the tests for "ИНН налогоплательщика" and
                    // "ИНН ФЛ" must come before the general "ИНН" test, or the provider field
                    // would be highlighted instead.
                    if (validationMessage.Contains("Не введен Номер инспекции"))
                    {
                        // Opens the inspection picker without awaiting it, so Validate returns
                        // false while that dialog is still open.
                        SelectInspection();
                    }
                    else if (validationMessage.Contains("Не введен Номер справки"))
                    {
                        ColorNum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Не введено Наименование ЮЛ"))
                    {
                        ColorULName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("ИНН налогоплательщика"))
                    {
                        // Covers the taxpayer INN length and validity messages and the taxpayer
                        // INN-or-document message.
                        ColorNPINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("ИНН ФЛ"))
                    {
                        ColorClientINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("ИНН"))
                    {
                        // Reached only by provider messages, both for organizations and
                        // entrepreneurs, because the taxpayer and client INN messages matched
                        // above.
                        ColorINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("КПП"))
                    {
                        ColorKPP = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("сумма"))
                    {
                        // Matches every sum message, including "Общая сумма", so both sum brushes
                        // are highlighted even for kinds that show only Sum1.
                        ColorSum1 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                        ColorSum2 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Номер договора"))
                    {
                        ColorAgrName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Тип договора"))
                    {
                        ColorAgrType = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Фамилия ИП"))
                    {
                        ColorIPSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Имя ИП"))
                    {
                        ColorIPName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Фамилия налогоплательщика"))
                    {
                        ColorNPSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Имя налогоплательщика"))
                    {
                        ColorNPName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("налогоплательщика, то необходимо ввести и его Серию и Номер"))
                    {
                        // The taxpayer series-and-number message reaches this test because no
                        // earlier test matches it.
                        ColorNPSerNumDoc = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Фамилия должностного лица"))
                    {
                        ColorDLSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Имя должностного лица"))
                    {
                        ColorDLName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Фамилия лица,"))
                    {
                        ColorClientSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Имя лица,"))
                    {
                        ColorClientName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("документа, то "))
                    {
                        // Matches only the client series-and-number message. The taxpayer one
                        // reads "документа налогоплательщика, то" and was handled earlier.
                        ColorClientSerNumDoc = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    // Returned after any highlight. The beneficiary message matches none of the
                    // tests, so it highlights nothing but still stops the export.
                    return false;
                }
            }

            // Reached when every check passed, or when the user skipped the message dialog.
            return true;
        }
    }
}
