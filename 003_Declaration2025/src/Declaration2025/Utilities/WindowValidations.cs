/*
 * Validators for the declaration input tabs. Each method runs its checks in a fixed order and
 * returns the message for the first failed check, or null when all pass, so a caller gets one
 * error at a time. The person checks pass INN and ERN to BasicChecks and turn its numeric result
 * codes into messages. ClearTextBox sets a text box background back to white.
 */
using Avalonia.Controls;
using Avalonia.Media;
using InputClasses;
using MathFunc;

namespace Declaration2025.Utilities
{
    public static class WindowValidations
    {
        /// <summary>
        /// Returns an error only when the currency code is null, empty or whitespace.
        /// </summary>
        public static string ValidateSocialDeductionFields(CurrencyIncome income, bool enableDeduction)
        {
            if (string.IsNullOrWhiteSpace(income.CurrencyCode))
                return "Вы не ввели код валюты.";
            return null;
        }

        public static string ValidatePersonInfoTabFields(DeclarationClass declarationClass)
        {
            if (string.IsNullOrWhiteSpace(declarationClass.PersonInfo.SurName))
            {
                return "Не введена Фамилия декларанта";
            }

            if (string.IsNullOrWhiteSpace(declarationClass.PersonInfo.Name))
            {
                return "Не введено Имя декларанта";
            }

            // Starting at 1 means a null INN is treated below exactly like a CheckINN result of 1.
            var innChecksResult = 1; //статус проверки ИНН
            if (declarationClass.PersonInfo.INN != null)
            {
                innChecksResult = BasicChecks.CheckINN(declarationClass.PersonInfo.INN, CheckInnTypeEnum.FInn);
                // Codes 0 and 1 pass. Codes 4 and 5 return a message. Any other code falls through
                // with no message.
                switch (innChecksResult)
                {
                    case 0: break;
                    case 1: break;
                    case 4: return "Длина ИНН Декларанта должна быть равна 12";
                    case 5: return "ИНН декларанта введен неверно";
                }
            }

            // A result of 1, including a null INN, rejects a declarant who has a BusinessQuantity
            // above zero or whose person kind is Predp or Fermer.
            if (innChecksResult == 1)
            {
                if (declarationClass.Business.BusinessQuantity > 0
                    || declarationClass.PersonKind == PersKindEnum.Predp
                    || declarationClass.PersonKind == PersKindEnum.Fermer)
                    return "Лицам, имеющим доходы от предпринимательской деятельности, необходимо ввести ИНН";
            }

            // Starts at 1 for the same reason as the INN status. Codes 2 to 5 return messages, and
            // any other code continues.
            var ernChecksResult = 1; //глобальный статус проверок ЕРН
            if (declarationClass.PersonInfo.ERN != null)
            {
                ernChecksResult = BasicChecks.CheckERN(declarationClass.PersonInfo.ERN);
                switch (ernChecksResult)
                {
                    case 3: return "Некорректный ЕРН (ошибка в контрольном разряде)";
                    case 4: return "ЕРН введен с нарушением маски ввода";
                    case 2: return "ЕРН введен не до конца";
                    case 5: return "ЕРН содержит недопустимые символы";
                }
            }

            // The identity document block is checked only when both statuses are 1. Example: INN
            // and ERN are null, SerialNum is filled and DocType is empty; the first check passes
            // and the second returns the missing document type message.
            if (innChecksResult == 1 && ernChecksResult == 1)
            {
                if (string.IsNullOrWhiteSpace(declarationClass.PersonInfo.SerialNum) &&
                    string.IsNullOrWhiteSpace(declarationClass.PersonInfo.DocType))
                {
                    return "Заполните один из трех альтернативных блоков, например ИНН"; //проверить, если ничего не заполнено
                }

                if (!string.IsNullOrWhiteSpace(declarationClass.PersonInfo.SerialNum) &&
                    string.IsNullOrWhiteSpace(declarationClass.PersonInfo.DocType))
                {
                    return "Не указан вид документа, удостоверяющего личность"; // и проверить, если серия заполнена, а тип док-та нет
                }

                if (!string.IsNullOrWhiteSpace(declarationClass.PersonInfo.DocType) &&
                    string.IsNullOrWhiteSpace(declarationClass.PersonInfo.SerialNum))
                {
                    return "Не указаны серия и номер документа, удостоверяющего личность"; // и проверить, если документ указан, а серия не заполнена
                }
            }

            return null;
        }

        public static string ValidateFields(DeclarationClass declaration)
        {
            // This is a bitwise flag test, so the bank checks also run when Account is combined
            // with other ContentSet flags.
            if ((declaration.ContentSet & ContentTypeEnum.Account) == ContentTypeEnum.Account)
            {
                if (string.IsNullOrWhiteSpace(declaration.BIK))
                    return "Введите БИК";
                // Only a lower length bound is checked here for BIK, and below for the account
                // number.
                if (declaration.BIK.Length < 9)
                    return "БИК должен состоять из 9 цифр";
                if (string.IsNullOrWhiteSpace(declaration.AccountNumber))
                    return "Введите номер банковского счета";
                if (declaration.AccountNumber.Length < 20)
                    return "Номер банковского счета должен состоять из 20 цифр";
                // An empty card passes. A non-empty card shorter than 19 characters is rejected,
                // so 19 is the shortest accepted length.
                if (declaration.Card.Length > 0 && declaration.Card.Length < 19)
                    return "Номер банковской карты можно не указывать, но если решили указать, то укажите все 16 цифр";
            }
            return null;
        }

        /// <summary>
        /// The representative fields are required only when isPersonally is exactly false. Null or
        /// true skips them.
        /// </summary>
        public static string ValidateConditionTabFields(DeclarationClass declarationClass, bool? isPersonally)
        {
            if (string.IsNullOrWhiteSpace(declarationClass.InspectionNumber) || declarationClass.InspectionNumber == null)
                return "Не введен номер инспекции";
            // IsNullOrEmpty lets a whitespace-only OKTMO through to the length check.
            if (string.IsNullOrEmpty(declarationClass.PersonInfo.OKTMO))
                return "Вы не ввели ОКТМО";
            // Only lengths 8 and 11 pass; for example, a 9-character code is rejected.
            if (declarationClass.PersonInfo.OKTMO.Length != 8 && declarationClass.PersonInfo.OKTMO.Length != 11)
                return "Код ОКТМО должен содержать 8 или 11 символов";
            if (string.IsNullOrEmpty(declarationClass.RepresentativeSurName) && isPersonally == false)
                return "Вы не ввели Фамилию доверенного лица";
            if (string.IsNullOrEmpty(declarationClass.RepresentativeName) && isPersonally == false)
                return "Вы не ввели Имя доверенного лица";
            if (string.IsNullOrEmpty(declarationClass.RepresentativeDoc) && isPersonally == false)
                return "Не указан документ, подтверждающий полномочия представителя";

            return null;
        }

        /// <summary>
        /// The three Before flags are checked against income codes 1003, 1012 and 1000, and each
        /// conflicting combination returns its own message. The currency code and income code are
        /// checked first for every income.
        /// </summary>
        public static string ValidateIncomeFields(CurrencyIncome income, 
            bool FixKIKBefore, bool KIKBefore, bool DivKIKBefore, bool enableDeduction)
        {
            if (string.IsNullOrWhiteSpace(income.CurrencyCode))
                return "По данному источнику выплаты не указан код валюты";
            if (string.IsNullOrWhiteSpace(income.IncomeCod))
                return "По данному источнику выплаты не указан код дохода";

            if (income.IncomeCod == "1003")
            {
                if (FixKIKBefore)
                    return "В одной декларации не нужно дважды вводить информацию о фиксированной прибыли контролируемой иностранной компании";
                if (DivKIKBefore)
                    return
                        "В одной декларации не нужно отражать информацию о фиксированной прибыли контролируемой иностранной компании и о дивидендах от контролируемой иностранной компании";
                if (KIKBefore)
                    return
                        "В одной декларации не нужно отражать информацию о прибыли и о фиксированной прибыли контролируемой иностранной компании";
                // For 1003 and 1012 the KIK number is optional, but a non-blank value must be
                // exactly 8 characters long.
                if (!string.IsNullOrWhiteSpace(income.KIKNum) && income.KIKNum.Length != 8)
                    return "Номер КИК указан некорректно (состоит из двух букв и пяти цифр)";
            }

            if (income.IncomeCod == "1012")
            {
                if (FixKIKBefore)
                    return "В одной декларации не нужно отражать информацию о фиксированной прибыли контролируемой иностранной компании и о дивидендах от контролируемой иностранной компании";
                if (!string.IsNullOrWhiteSpace(income.KIKNum) && income.KIKNum.Length != 8)
                    return "Номер КИК указан некорректно (состоит из двух букв и пяти цифр)";
            }

            if (income.IncomeCod == "1000")
            {
                if (FixKIKBefore)
                    return
                        "В одной декларации не нужно отражать информацию о прибыли и о фиксированной прибыли контролируемой иностранной компании";
                // For 1000 the KIK number is required and must also be 8 characters long.
                if (string.IsNullOrWhiteSpace(income.KIKNum))
                    return "По данному источнику необходимо указать номер КИК";
                if (income.KIKNum.Length != 8)
                    return "Номер КИК указан некорректно (состоит из двух букв и пяти цифр)";
                // A KIKIncomeType of 0 counts as no method of profit calculation chosen.
                if (income.KIKIncomeType == 0)
                    return "По данному источнику не указан порядок определения прибыли КИК";
            }

            // A zero in any of the four rate fields rejects the income, whatever its income code.
            if (income.CurrencyExchange == 0 ||
                income.CurrencyExchangeHoldDate == 0 ||
                income.CurrencyUnits == 0 ||
                income.CurrencyUnitsHoldDate == 0)
                return "Некорректно заведен курс валюты";
            
            return null;
        }
        
        /// <summary>
        /// Only the background is changed.
        /// </summary>
        public static void ClearTextBox(TextBox textBox) => textBox.Background = Brushes.White;
    }
}
