/*
 * Plain data classes for a certificate record. FL holds a person's names, tax number, birth date
 * and identity document. PaymentObject holds a sum and a date, and BeneObject pairs a beneficiary
 * with their payments. SpravXML gathers the organisation, signatory, contract, premium sums,
 * taxpayer, insured person and beneficiaries. Constructors fill strings with empty text and lists
 * with new empty lists. The Quantity properties are computed from list counts, so they follow
 * additions and removals.
 */
using Avalonia;
using Declaration2025.Views;
using System;
using System.Collections.Generic;
using Declaration2025.ViewModels;

namespace Declaration2025.input_classes
{
    /// <summary>
    /// Person record used for the taxpayer, the insured person and each beneficiary.
    /// </summary>
    public class FL
    {
        public FL()
        {
            Name = string.Empty;
            SurName = string.Empty;
            Patronymic = string.Empty;
            INN = string.Empty;
            SerNumDoc = string.Empty;
            CodeDoc = string.Empty;
            // Fixed default dates, so a new record never carries DateTime.MinValue in these two
            // fields.
            DateOfBirthday = new DateTime(1984, 1, 1);
            DateDoc = new DateTime(2010, 1, 1);
        }

        public string Name { get; set; }
        public string SurName { get; set; }
        public string Patronymic { get; set; }
        public string INN { get; set; }
        public DateTime DateOfBirthday { get; set; }
        public DateTime DateDoc { get; set; } // Дата выдачи паспорта
        public string SerNumDoc { get; set; }
        public string CodeDoc { get; set; } // Код документа
    }

    /// <summary>
    /// A single payment. It defaults to zero on the first day of 2025.
    /// </summary>
    public class PaymentObject
    {
        public PaymentObject() 
        {
            PaymentSum = Decimal.Zero; 
            PaymentDate = new DateTime(2025, 1, 1); 
                    }

        public decimal PaymentSum { get; set; }
        public DateTime PaymentDate { get; set; }
    }

    /// <summary>
    /// Links one beneficiary to any number of payments.
    /// </summary>
    public class BeneObject
    {
        public BeneObject() 
        { 
            Beneficiary = new FL();
            PaymentObjectsList = new List<PaymentObject>();
        }

        public FL Beneficiary { get; set; }
        public List<PaymentObject> PaymentObjectsList { get; set; }
        /// <summary>
        /// Reads the list's Count on every access. It throws if PaymentObjectsList has been set to
        /// null.
        /// </summary>
        public int PaymentObjectsQuantity
        {
            get { return PaymentObjectsList.Count; }
        }
    }

    /// <summary>
    /// DateSprav is not set in the constructor, so it starts as DateTime.MinValue. The numeric and
    /// bool members start at zero and false.
    /// </summary>
    public class SpravXML
    {
        public SpravXML() 
        { 
            INN = string.Empty;
            KPP = string.Empty;
            Num = string.Empty;
            Soun = string.Empty;
            ULName = string.Empty;
            IPName = string.Empty;
            IPPatronymic = string.Empty;
            IPSurName = string.Empty;
            DLName = string.Empty;
            DLPatronymic = string.Empty;
            DLSurName = string.Empty;
            AgrName = string.Empty;
            NP = new FL();
            Client = new FL();
            BeneObjectsList = new List<BeneObject>();
            AgrDate = new DateTime(2025, 1, 1);
        }

        public string Soun { get; set; } // Жизнь или несчастный случай

        public int SelectedType { get; set; } // Выбранный тип организации

        public string ULName { get; set; } // Наименование юр лица

        public bool IsUL { get; set; } // Подписант представляет юр лицо или ип

        #region Имя ИП
        public string IPName { get; set; }
        public string IPSurName { get; set; }
        public string IPPatronymic { get; set; }
        #endregion

        #region Имя доверенного лица
        public string DLName { get; set; }
        public string DLSurName { get; set; }
        public string DLPatronymic { get; set; }
        #endregion

        public string INN { get; set; } // ИНН организации

        public string KPP { get; set; } // КПП
        public string Num { get; set; } // Номер справки
        /// <summary>
        /// Unsigned, so it cannot hold negative values. It starts at 0.
        /// </summary>
        public ushort NumberCorr { get; set; }

        public DateTime AgrDate { get; set; } // Дата договора
        public string AgrName { get; set; } // Название договора для НПФ

        public ushort AgrType { get; set; } // Для типа организации 301 - "Если договор на определеннный срок"

        public decimal Sum1 { get; set; } // Сумма страхового взноса

        public bool IsFullTime { get; set; } // Длительное ли это страхование

        public decimal Sum2 { get; set; } // Сумма страхового взноса

        public DateTime DateSprav { get; set; } // Дата справки

        /// <summary>
        /// NP and Client are public fields rather than properties. Each gets its own new FL in the
        /// constructor.
        /// </summary>
        public FL NP; // Представитель НП

        public bool IsSelf {  get; set; } // Является ли НП страхователем

        public FL Client; // Страхователь

        public List<BeneObject> BeneObjectsList { get; set; } // Выгодоприобритатели

        /// <summary>
        /// Derived from BeneObjectsList.Count. It throws if the list has been replaced with null.
        /// </summary>
        public int BeneObjectsQuantity
        {
            get { return BeneObjectsList.Count; }
        }

    }
}
