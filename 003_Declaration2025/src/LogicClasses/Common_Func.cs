/*
 * Static helpers that turn four-character codes into three-digit vid strings, group vids for
 * export, compute a banded tax and split a held sum across bases. KodToVid and KodToVidNR are
 * separate lookup tables over overlapping codes, so one code can give different vids, e.g. "1010"
 * gives "001" from KodToVid and "021" from KodToVidNR. Is8or10Vid builds on KodToVid, and
 * VidToGroupForOutRF takes vid strings like those KodToVid returns. SplitHoldSum writes into a
 * matrix the caller supplies, sized by BASES_COUNT. The class keeps no mutable state.
 */
using System;
using System.Linq;

namespace LogicClasses
{
    public static class Common_Func
    {
        /// <summary>
        /// Row bound for the matrix SplitHoldSum works on; its loops use rows 1 to 46 only and
        /// never read or write row 0.
        /// </summary>
        public const int BASES_COUNT = 47; // максимальное количество баз в массиве сумм 

        public static string NumVidToStr(int k)
        {
            // Left-pads to three characters, e.g. 7 gives "007" and 42 gives "042"; three or more
            // digits pass through unchanged.
            string s = k.ToString();
            if (s.Length == 1) s = "00" + s;
            if (s.Length == 2) s = "0" + s;
            return s;
        }

        public static string KodToVidNR(string value) // возвращает вид по коду для не прогрессивки
        {
            // Any code not listed, including null (a string switch sends null to default), gives
            // "020".
            switch (value)
            {
                case "6015": return "015";

                case "1005": return "022";
                case "1010":
                case "3031": return "021";
                case "3010":
                case "3011": return "041";
                //свнр
                case "4800": return "046";
                case "1011":
                case "1530": //стипендия
                case "1531": // типа нето
                case "1532":
                case "1533":
                case "1535":
                case "1536":
                case "1537":
                case "1538":
                case "9537":
                case "9538":
                case "1539":
                case "1541":
                case "2792":
                case "2793":
                case "3023":
                case "2800": return "042";
                case "2540":
                case "3032":
                case "3033":
                case "3030": return "045";
                case "1544": //с тремя видами контракта - семья типа
                case "1545": // мск
                case "1553": // мск 3д)
                case "1546": //все остальные
                case "1547":
                case "1548":
                case "1549":
                case "1551":
                case "1552":
                case "9551":
                case "9552":
                case "1554": return "043";
                case "2720":
                case "2721": return "044"; 
                case "2005":
                case "2006":
                case "2007": return "007";
                
                default: return "020";
            }
        }

        public static bool Is8or10Vid(string val) // доп метод для выяснения цель в контракте
        {
            // KodToVid maps "4800" to "025", not "010" or "008", so that code is tested by its raw
            // value on the next line.
            string v = KodToVid(val);
            return (v == "010" || v == "008" || val=="4800");
        }

        public static bool IsFullNeobl(string val) // это полная обязательная декларация
        {
            // All four codes map to "010" in KodToVid, so any code that passes here also passes
            // Is8or10Vid.
            return (val == "2799" || val == "2790" || val == "2650" || val == "2651");
        }

        //это для выгрузки в РФ
        public static string VidToGroupForOutRF(string value)
        {
            // Expects a three-digit vid. Of KodToVid's results, "014", "034", "036", "037" and its
            // two-character default "07" all fall through to "Unknown".
            switch (value)
            {
                case "017":
                case "018":
                case "001":
                case "009":
                case "030":
                case "031":
                case "032":
                case "033":
                case "003":
                case "035": return "02";
                case "026":
                case "027":
                case "005":
                case "008":
                case "028":
                case "029":
                case "002":
                case "011":
                case "012":
                case "013":
                case "010": return "01";
                case "038":
                case "039":
                case "019": return "04_35";
                case "040": return "04_09";
                case "025": return "05";
                case "006": return "FixKIK";
                default: return "Unknown";
            }
        }

        public static string KodToVid(string value)
        {
            string s;
            // Unlisted codes and null give "07", which has two characters, unlike every other
            // result here.
            switch (value)
            {
                case "1010":
                case "1012":
                case "1014": s = "001"; break;
                case "3010":
                case "3011": s = "002"; break;
                case "3030":
                case "3031": s = "030"; break;
                case "1540": s = "031"; break;
                case "2792":
                case "2793": s = "032"; break;
                case "1011":
                case "1530":
                case "1531":
                case "1532":
                case "1533":
                case "1535":
                case "1536":
                case "2640":
                case "2641":
                case "2721":
                case "3023":
                case "2800": s = "003"; break;
                case "1537":
                case "1538":
                case "1539":
                case "1541":
                case "9537":
                case "9538": s = "033"; break;
                case "1544":
                case "1545":
                case "1546":
                case "1547":
                case "1548":
                case "1549":
                case "1551":
                case "1552":
                case "1553":
                case "1554":
                case "9551":
                case "9552": s = "034"; break;
                case "1000": s = "005"; break;
                case "1003": s = "006"; break;
                case "1400":
                case "1401":
                case "1402":
                case "2400": s = "008"; break;
                case "2540":
                case "3032":
                case "3033": s = "009"; break;
                case "1001":
                case "1002":
                case "1013":
                case "1211":
                case "1219":
                case "1220":
                case "1221":
                case "1222":
                case "1241":
                case "1243":
                case "1300":
                case "1301":
                case "1542":
                case "1550":
                case "1560":
                case "1570":
                case "1580":
                case "2000":
                case "2001":
                case "2002":
                case "2003":
                case "2004":
                case "2010":
                case "2012":
                case "2013":
                case "2014":
                case "2015":
                case "2016":
                case "2017":
                case "2018":
                case "2201":
                case "2202":
                case "2203":
                case "2204":
                case "2205":
                case "2206":
                case "2207":
                case "2208":
                case "2209":
                case "2210":
                case "2300":
                case "2301":
                case "2510":
                case "2520":
                case "2530":
                case "2611":
                case "2630":
                case "2650":
                case "2651":
                case "2710":
                case "2730":
                case "2750":
                case "2760":
                case "2761":
                case "2762":
                case "2763":
                case "2770":
                case "2780":
                case "2790":
                case "2799":
                case "2900":
                case "3100":
                case "3110":
                case "4920":
                case "4940":
                case "4950": s = "010"; break;
                case "6011": s = "011"; break;
                case "6012": s = "012"; break;
                case "6013": s = "013"; break;
                case "6014": s = "014"; break;
                case "1200":
                case "1201":
                case "1202":
                case "1203":
                case "1212":
                case "1213":
                case "1215":
                case "1240":
                case "1242": s = "017"; break;
                case "2720":
                case "1510":
                case "1511":
                case "1512":
                case "1520":
                case "1521":
                case "4900":
                case "4910":
                case "4930":
                case "2722":
                case "2723": s = "018"; break;
                case "2740": s = "019"; break;
                case "4800": s = "025"; break;
                case "5002":
                case "5005":
                case "5009":
                case "5011":
                case "5013":
                case "5014":
                case "5017":
                case "5020":
                case "5024":
                case "5026":
                case "5028":
                case "5029":
                    s = "026"; break; // Кик спец
                case "6027": s = "027"; break;
                case "6035": s = "035"; break; // Един спец
                case "2005":
                case "2007": s = "036"; break; // Делегат СВСР
                case "2006": s = "037"; break; // Делегат Сснг
                case "2610":
                case "2620": s = "038"; break; // Кик переход
                case "3022": s = "039"; break; // командир перепроверен
                case "1110":
                case "1120": s = "040"; break; // на диаполь
                default: s = "07"; break; // необл и ппф без вычета
            }
            return s;
        }

        public static decimal TakeNal(decimal val)
        {
            // Five bands with cumulative limits of 2400000, 5000000, 20000000 and 50000000. Each
            // Max(0, …) is zero below its band, so only bands the amount reaches add tax, e.g.
            // 3000000 gives 2400000*0.13 = 312000 plus 600000*0.15 = 90000, total 402000. The
            // result is rounded to a whole number, with .5 going away from zero.
            decimal nal = Math.Round(Math.Min(val, 2400000) * 0.13M + // 13% с первых 2400000
                Math.Max(0, Math.Min(val - 2400000, 2600000) * 0.15M) + // 15% со следующих 2600000
                Math.Max(0, Math.Min(val - 5000000, 15000000) * 0.18M) + // 18% со следующих 15000000
                Math.Max(0, Math.Min(val - 20000000, 30000000) * 0.20M) + // 20% со следующих 30000000
                Math.Max(0, (val - 50000000) * 0.22M), // 22% в остальных случаях
                MidpointRounding.AwayFromZero); // округление

            return nal;
        }
        
        /// <summary>
        /// Columns used per row: 0 is the base amount (used only when no row has a contract), 2 is
        /// the contract amount, 3 receives the held share, 4 is scratch for the fractional part of
        /// the share. The array is changed in place, and rows with no contract amount are not
        /// written, except for the fallback when no contracts exist.
        /// </summary>
        public static void SplitHoldSum(ref decimal[,] Ar, decimal HS) // разбиваем удержание если на несколько агентских (каждый разбивают пропорционально сумме по базам)
        {
            int ContractsCount = 0;

            decimal SumOfContract = 0;
            decimal Subtotal = 0;

            // определяем количество договоров
            for (int i = 1; i < BASES_COUNT; i++)
            {
                // A row counts as a contract only when column 2 is strictly positive, so zero or
                // negative amounts take no share and do not enlarge SumOfContract.
                if (Ar[i, 2] > 0)
                {
                    ContractsCount++;
                    SumOfContract += Ar[i, 2];
                }
            }
            // With no contracts, the whole sum goes to the first row whose base amount is
            // positive. If there is no such row, nothing is written.
            if (ContractsCount == 0)
            { // контрактов нет, ставим в первую базу удержание - обычный режим работы (хотя сюда не должны попадать уже)
                for (int i = 1; i < BASES_COUNT; i++)
                {
                    if (Ar[i, 0] > 0)
                    {
                        Ar[i, 3] = HS;
                        return;
                    }
                };
                return;

            }
            else
            {
                // One contract takes the whole sum, so no division or rounding is needed.
                if (ContractsCount == 1)
                { // один контракт - просто ставим удержания
                    for (int i = 1; i < BASES_COUNT; i++)
                    {
                        if (Ar[i, 2] > 0)
                        {
                            Ar[i, 3] = HS;
                            return;
                        }
                    }
                    return;
                }
                if (ContractsCount > 1)
                {
                    for (int i = 1; i < BASES_COUNT; i++)
                    { // много контрактов - считаем пропорциональное распределение
                        if (Ar[i, 2] > 0)
                        {
                            // Each share is truncated toward zero. E.g. HS = 100 over three
                            // contracts of 1 each: 100*1/3 = 33.33, so each row gets 33 and column
                            // 4 holds 0.33.
                            Ar[i, 3] = Math.Truncate(HS * Ar[i, 2] / SumOfContract);
                            // The fractional part is kept so that leftover whole units can go to
                            // the rows that lost the most to truncation.
                            Ar[i, 4] = HS * Ar[i, 2] / SumOfContract - Ar[i, 3];
                            Subtotal += Math.Round(Ar[i, 3]);
                        }
                    };

                    // Becomes the number of whole units truncation left over. In the example, 100
                    // - 99 = 1 unit is left.
                    Subtotal = HS - Subtotal;
                    // а теперь странная процедура добавления остатка - типа добавим остаток округленный - хотя его не будет быть должно
                    for (int i = 1; i <= Subtotal; i++)
                    {
                        // Starts at row 1 and replaces it only on a strictly greater fraction, so
                        // on ties the lowest row wins. In the example, all fractions are 0.33 and
                        // row 1 gets the unit, ending at 34 + 33 + 33 = 100.
                        int index = 1;
                        for (int j = 2; j < BASES_COUNT; j++)
                        {
                            if (Ar[j, 4] > Ar[index, 4])
                                index = j;
                        }
                        // Adds one whole unit to the row with the largest remaining fraction.
                        Ar[index, 3] = Ar[index, 3] + 1;
                        // Clearing the fraction stops the same row from winning the next unit
                        // before the other rows are served.
                        Ar[index, 4] = 0;
                    };
                }
            }
        }
    }
}
