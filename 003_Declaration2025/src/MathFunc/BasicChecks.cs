/*
 * Validates identifier strings typed by a user and returns an int status, where 0 means valid and
 * each nonzero value names one kind of failure. Every check trims the input first and returns 1
 * for null or blank text. CheckINN and CheckERN rebuild the check digits from the leading digits
 * using fixed weight tables, then compare the rebuilt string with the input. CheckKPP and
 * CheckOKTMO only test the length. The class holds no state beyond the read-only weight arrays.
 */
using System.Linq;

namespace MathFunc;
public static class BasicChecks
{
    //Проверка ИНН и ИННФЛ
    //Проверка ИНН
    private static readonly int[] Check10Codes = { 31, 29, 23, 19, 17, 13, 7, 5, 3 };
    //Проверка ИННФЛ
    private static readonly int[] Check12Codes = { 41, 37, 31, 29, 23, 19, 17, 13, 7, 5, 3 };
    /// <summary>
    /// Status codes: 0 valid, 1 null or blank, 7 not an integer, 2 length neither 10 nor 12 in Both
    /// mode, 3 UInn with length other than 10, 4 FInn with length other than 12, 5 check digit
    /// mismatch, 6 any other mode value.
    /// </summary>
    public static int CheckINN(string? value, CheckInnTypeEnum mode)
    {
        if (value == null)
            return 1;
        value=value.Trim();
        if(value.Length==0)
            return 1;
        string temp;
        int result;
        // Non-numeric text is rejected here, before the per-character int.Parse calls below.
        if (!long.TryParse(value, out _))
            return 7;

        switch (mode)
        {
            // The three accepted modes share one body, which then branches on mode again. Both
            // picks the 10- or 12-digit rule from the length alone.
            case CheckInnTypeEnum.Both:
            case CheckInnTypeEnum.UInn:
            case CheckInnTypeEnum.FInn:
                if (mode == CheckInnTypeEnum.Both)
                {
                    if (value.Length == 10)
                    {
                        // The ten-digit rule weights the first nine digits with Check10Codes,
                        // takes 11 minus the remainder mod 11, and writes "0" when that is 10 or
                        // 11. For example, "123456789" sums to 513, 513 mod 11 is 7, and 11 - 7
                        // gives 4, so "1234567894" passes.
                        temp = value[..9];
                        result = 0;
                        for (int i = 0; i < temp.Length; i++)
                        {
                            result += int.Parse(temp[i].ToString()) * Check10Codes[i];
                        }
                        result = 11 - result % 11;
                        if (result < 10)
                            temp += result.ToString();
                        else temp += "0";
                        // The rebuilt string is compared with the whole trimmed input, so any
                        // wrong check digit returns 5.
                        if (temp != value)
                            return 5;
                    }
                    else if (value.Length == 12)
                    {
                        // The first twelve-digit check digit weights ten digits with Check12Codes
                        // shifted by one (37 down to 3). The second check digit then weights those
                        // eleven digits, including the new one, with the full table starting at
                        // 41.
                        temp = value[..10];
                        result = 0;
                        for (int i = 0; i < temp.Length; i++)
                        {
                            result += int.Parse(temp[i].ToString()) * Check12Codes[i + 1];
                        }
                        result = 11 - result % 11;
                        if (result < 10)
                            temp += result.ToString();
                        else temp += "0";

                        result = 0;
                        for (int i = 0; i < temp.Length; i++)
                        {
                            result += int.Parse(temp[i].ToString()) * Check12Codes[i];
                        }
                        result = 11 - result % 11;
                        if (result < 10)
                            temp += result.ToString();
                        else temp += "0";
                        if (temp != value)
                            return 5;
                    }
                    else { return 2; }
                }
                else
                {
                    if (mode == CheckInnTypeEnum.UInn)
                    {
                        if (value.Length == 10)
                        {
                            temp = value[..9];
                            result = 0;
                            for (int i = 0; i < temp.Length; i++)
                            {
                                result += int.Parse(temp[i].ToString()) * Check10Codes[i];
                            }
                            result = 11 - result % 11;
                            if (result < 10)
                                temp += result.ToString();
                            else temp += "0";
                            if (temp != value)
                                return 5;
                        }
                        else
                        {
                            return 3;
                        }
                    }
                    if (mode == CheckInnTypeEnum.FInn)
                    {
                        if (value.Length == 12)
                        {
                            temp = value[..10];
                            result = 0;
                            for (int i = 0; i < temp.Length; i++)
                            {
                                result += int.Parse(temp[i].ToString()) * Check12Codes[i + 1];
                            }
                            result = 11 - result % 11;
                            if (result < 10)
                                temp += result.ToString();
                            else temp += "0";

                            result = 0;
                            for (int i = 0; i < temp.Length; i++)
                            {
                                result += int.Parse(temp[i].ToString()) * Check12Codes[i];
                            }
                            result = 11 - result % 11;
                            if (result < 10)
                                temp += result.ToString();
                            else temp += "0";
                            if (temp != value)
                                return 5;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                }
                // A passing check breaks out of the switch and reaches the final return 0.
                break;
            default:
                return 6;
        }
        return 0;
    }
    /// <summary>
    /// Only the length is checked, which must be exactly 9 characters after trimming. Digits and
    /// letters are not inspected.
    /// </summary>
    public static int CheckKPP(string? value)
    {
        if (value == null)
            return 1;
        value = value.Trim();
        if (value.Length == 0)
            return 1;
        if (value.Length!=9)
            return 2;
        return 0;
    }
    /// <summary>
    /// Accepts 8 or 11 characters after trimming, without looking at the content. Returns 2 for any
    /// other length.
    /// </summary>
    public static int CheckOKTMO(string? value)
    {
        if (value == null)
            return 1;
        value = value.Trim();
        if (value.Length == 0)
            return 1;
        if (value.Length != 11 && value.Length != 8)
            return 2;
        return 0;
    }
    /// <summary>
    /// Weights for the first check digit, applied to the first ten digits.
    /// </summary>
    private static readonly int[] CheckERN11Codes = { 4,8,7,4,1,9,5,3,8,2 };
    /// <summary>
    /// Weights for the second check digit, applied to the ten digits plus the first check digit.
    /// </summary>
    private static readonly int[] CheckERN12Codes = { 2,4,8,7,4,1,9,5,3,8,6};
    /// <summary>
    /// Expects 15 characters shaped as three groups of three digits and one group of two, joined by
    /// hyphens. Returns 1 for blank, 2 for wrong length, 4 for misplaced hyphens or non-digits, and
    /// 3 for a check digit mismatch.
    /// </summary>
    public static int CheckERN(string? value)
    {
        if (value == null)
            return 1;
        value = value.Trim();
        if (value.Length == 0)
            return 1;
        if (value.Length != 15)
            return 2;
        if (value[3]!='-' || value[7] != '-' || value[11] != '-')
            return 4;
        value=value.Replace("-","");
        // Hyphens at extra positions would also be removed, which shortens the string below 12, so
        // that case gets 2.
        if (value.Length != 12)
            return 2;
        if (!long.TryParse(value, out _))
            return 4;
        var temp=value[..10];
        var calc = 0;
        for (int i = 0; i < 10; i++)
        {
            calc += int.Parse(temp[i].ToString())*CheckERN11Codes[i];
        }
        // The check digit is the last decimal digit of the weighted sum, i.e. sum mod 10. A sum of
        // 173 appends '3'.
        temp += calc.ToString().Last();
        calc = 0;
        for (int i = 0; i < 11; i++)
        {
            calc += int.Parse(temp[i].ToString()) * CheckERN12Codes[i];
        }
        temp += calc.ToString().Last();
        if (temp != value)
            return 3;
        return 0;
    }
}
