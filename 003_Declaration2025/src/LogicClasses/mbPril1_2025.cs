using InputClasses;
using System;
using System.Collections.Generic;

using System.Linq;


namespace LogicClasses;




//Приложение 1 «Сведения о доходах, все стр. 220
//от реализации недвиж.имущества и прав на недвиж. имущество в некоторых случаях» 
// к налоговой декларации по форме 3-НДФЛ, справки о доходах физ. лица 2-НДФЛ.

public class mbPrilAp1
{
    public string KNum { get; set; }              //KNum - Кадастровый номер объекта недвижимости
    public decimal S30 { get; set; }              //S30 - Кадастровая стоимость объекта недвижимости на 1 января года продажи (если госрегистрации права была
                                                  //осуществлена до 01.01.2013 или иной случай – указать 0,0)
    public decimal S40 { get; set; }              //S40 - Цена сделки (стоимость доли) согласно договору (расписке), руб.
    public decimal S50 { get; set; }              //S50 - 70% кадастровой стоимости (если кадастровая стоимость указана для жилого дома-в размере 20%)
    public decimal S60 { get; set; }              //S60 - Доход от продажи, руб. (в рублях и копейках), указанный в справке налогового агента о полученных физ. лицом доходах за год и суммах
                                                  //произведенных с них удержан. налога

    public mbPrilAp1()
    {
        KNum = string.Empty;
        Reset();
    }
    /// <summary>
    /// All amounts go back to zero while KNum is left as it is.
    /// </summary>
    internal void Reset()
    {
        S60 = 0;
        S30 = 0;
        S40 = 0;
        S50 = 0;
    }

}





/// <summary>
/// //Приложение 2 «Сведения о доходах от реализации доли (ее части), все стр. 221
/// //принадлежащей налогоплательщику и транспортных средств в некоторых случаях» к налоговой декларации
/// // по форме 3-НДФЛ и Сведения о доходах со стр 221и232 
/// </summary>
public class mbPrilAp2
{
    //221 -транспорт, доход от продажи (полная ств-ть)
    //232 -доход от сдачи в аренду (транспорт, недвижимость)
    public TransportCodeEnum Str80 { get; set; }     //Str80 - Код вида транспортного средства
    public string Str90 { get; set; }                //Str90 - Марка транспортного средства
    public string Str100 { get; set; }               //Str100 - Регистрационный знак транспортного средства (при наличии)
    public decimal S110 { get; set; }                //S110 - Доход, руб. (в рублях и копейках), указанный в справке налогового агента о полученных физ. лицом доходах за год и суммах произведенных с них удержанного налога

    public mbPrilAp2()
    {
        Str80 = TransportCodeEnum.NotUse;
        Str90 = string.Empty;
        Str100 = string.Empty;
        Reset();
    }

    /// <summary>
    /// Only the income is cleared; the transport code, model and plate number are kept.
    /// </summary>
    internal void Reset()
    {
        S110 = 0;
    }
}



//Приложение 3 «Сведения о доходах, все стр. 224
//от реализации иного имущества, не указанного в приложениях 1 и 2 таблице 2 » к налоговой декларации по форме 3-НДФЛ
// и Сведения о доходах со стр 224, 231
public class mbPrilAp3
{
    //1550 продано имущество. Если транспорт, то попадет в стр. 221, если стнд, то  в 222
    //2721 сдача в аренду. Если транспорт, то попадет в стр. 232, если стнд, то  в 233	
    public DateTime D130 { get; set; }          //D130 - СТРОКИ 280-281, 290-291 Дата заключения договора
    public string Str120 { get; set; }          //Str120 - Номер договора
    public decimal S140 { get; set; }           //S140 - Доход в рублях и копейках (с точностью до рублей) с последующим округлением до полных рублей в соответствии с правилами округления, установленными статьей 52 Кодекса

    public mbPrilAp3()
    {
        Str120 = string.Empty;
        Reset();
    }
    /// <summary>
    /// Only the sum is cleared, so the contract date and number that identify the row stay
    /// unchanged.
    /// </summary>
    internal void Reset()
    {
        S140 = 0;
    }
}







/// <summary>                       
/// Страница 3 (ПРИЛОЖЕНИЯ).
/// </summary>
public class SvodSumPril1_Dop
{
    public List<mbPrilAp1> Spis1 { get; set; }   //Приложение 1  на с. 220
    public List<mbPrilAp1> Spis2 { get; set; }   //Приложение 1  на с. 220

    public List<mbPrilAp2> Spis3 { get; set; }   //Приложение 2  на с. 221 (транспорт)
    public List<mbPrilAp2> Spis4 { get; set; }   //Приложение 2  на с. 232 (транспорт)


    public List<mbPrilAp3> Spis5 { get; set; }   //Приложение 3  на с. 213


    public SvodSumPril1_Dop()
    {
        // The lists must exist before Reset runs, since Reset calls Clear on each of them.
        Spis2 = [];
        Spis1 = [];

        Spis3 = [];
        Spis4 = [];
        Spis5 = new List<mbPrilAp3>();

        Reset();
    }

    public void FormSvodSum(System.Collections.ObjectModel.ObservableCollection<SourseInfo> si)
    {
        // The lists are cleared first so that calling this again rebuilds the sums rather than
        // adding rows a second time.
        Reset();

        foreach (var inn in si)
        {
            //Income13List
            foreach (var i13 in inn.Income13List)
            {
                switch (i13.IncomeCod)
                {
                    case "1510":
                    case "1511":
                    case "1512":
                        // When CadastralMult is set the cadastral value is taken in full,
                        // otherwise 70% of it; 1 000 000.00 gives 700 000.00, and a midpoint like
                        // 0.005 rounds up to 0.01.
                        decimal k1 = i13.CadastralMult ? 1m : 0.7m;
                        mbPrilAp1 mb1 = new()
                        {
                            KNum = i13.CadastralNumber,
                            S30 = i13.CadastralPrice,
                            S40 = i13.AgreementPrice,
                            S50 = Math.Round(i13.CadastralPrice * k1, 2, MidpointRounding.AwayFromZero),
                            S60 = i13.IncomeSum
                        };
                        Spis1.Add(mb1);
                        break;

                    // Rent of property under code 2722 has no cadastral price or contract price
                    // here, so the income is copied into both S40 and S60 and S30 and S50 stay 0.
                    case "2722":

                        mbPrilAp1 mb2 = new()
                        {
                            KNum = i13.CadastralNumber,
                            S40 = i13.IncomeSum,
                            S60 = i13.IncomeSum
                        };
                        Spis2.Add(mb2);
                        break;

                    case "1521":

                        mbPrilAp2 mbt1 = new()
                        {
                            Str80 = i13.TransportCode,
                            Str90 = i13.TransportModel,
                            Str100 = i13.TransportStateRegistrationNumber,
                            S110 = i13.IncomeSum
                        };
                        Spis3.Add(mbt1);
                        break;
                    // Code 2723 fills the same fields as a 1521 sale but goes to Spis4, so only
                    // the list tells sale apart from rent.
                    case "2723":

                        mbPrilAp2 mbt2 = new()
                        {
                            Str80 = i13.TransportCode,
                            Str90 = i13.TransportModel,
                            Str100 = i13.TransportStateRegistrationNumber,
                            S110 = i13.IncomeSum
                        };
                        Spis4.Add(mbt2);
                        break;

                    case "1550":
                        // Records of code 1550 sharing the same contract date and number are
                        // summed into one row, so two payments of 50 000 and 30 000 under one
                        // contract give a single S140 of 80 000; a contract seen for the first
                        // time adds a new row.
                        mbPrilAp3 f1 = Spis5.FirstOrDefault(rec => rec.D130 == i13.AgrDate && rec.Str120 == i13.AgrNumber);
                        if (f1 != null)
                            f1.S140 += i13.IncomeSum;
                        else
                        {
                            mbPrilAp3 mt1 = new()
                            {
                                D130 = i13.AgrDate,
                                Str120 = i13.AgrNumber,
                                S140 = i13.IncomeSum
                            };
                            Spis5.Add(mt1);
                        }
                        break;

                }
            }


            //Income15List   (1550 продано имущество)
            foreach (var i15 in inn.Income15List)
            {
                if (i15.IncomeCod == "1550")
                {
                    // This uses the same contract-date-and-number key as the other 1550 branches,
                    // so amounts from different income lists under one contract land in the same
                    // row.
                    mbPrilAp3 f1 = Spis5.FirstOrDefault(rec => rec.D130 == i15.AgrDate && rec.Str120 == i15.AgrNumber);
                    if (f1 != null)
                        f1.S140 += i15.IncomeSum;
                    else
                    {
                        mbPrilAp3 mt2 = new()
                        {
                            D130 = i15.AgrDate,
                            Str120 = i15.AgrNumber,
                            S140 = i15.IncomeSum
                        };
                        Spis5.Add(mt2);
                    }
                }
            }

            //Income182022List

            foreach (var i182022 in inn.Income182022List)
            {
                if (i182022.IncomeCod == "1550")

                {
                    // This also merges into the shared Spis5 rows, so the order of the lists
                    // changes only which record creates a row, not the totals.
                    mbPrilAp3 f1 = Spis5.FirstOrDefault(rec => rec.D130 == i182022.AgrDate && rec.Str120 == i182022.AgrNumber);
                    if (f1 != null)
                        f1.S140 += i182022.IncomeSum;
                    else
                    {
                        mbPrilAp3 mt3 = new()
                        {
                            D130 = i182022.AgrDate,
                            Str120 = i182022.AgrNumber,
                            S140 = i182022.IncomeSum
                        };


                        Spis5.Add(mt3);
                    }
                }
            }

            //IncomeOtherList
            foreach (var io in inn.IncomeOtherList)
            {
                switch (io.IncomeCod)
                {
                    case "1510":
                    case "1511":
                    case "1512":
                        // This uses the same 1-or-0.7 factor and rounding as the Income13List
                        // branch, so both sources give equal S50 values for equal input.
                        decimal k1 = io.CadastralMult ? 1m : 0.7m;
                        mbPrilAp1 mb1 = new()
                        {
                            KNum = io.CadastralNumber,
                            S30 = io.CadastralPrice,
                            S40 = io.AgreementPrice,
                            S50 = Math.Round(io.CadastralPrice * k1, 2, MidpointRounding.AwayFromZero),
                            S60 = io.IncomeSum
                        };
                        Spis1.Add(mb1);
                        break;

                    case "2722":
                        mbPrilAp1 mb2 = new()
                        {
                            KNum = io.CadastralNumber,
                            S40 = io.IncomeSum,
                            S60 = io.IncomeSum
                        };
                        Spis2.Add(mb2);
                        break;


                    case "1521":
                        mbPrilAp2 mbt1 = new()
                        {
                            Str80 = io.TransportCode,
                            Str90 = io.TransportModel,
                            Str100 = io.TransportStateRegistrationNumber,
                            S110 = io.IncomeSum
                        };
                        Spis3.Add(mbt1);
                        break;
                    case "2723":
                        mbPrilAp2 mbt2 = new()
                        {
                            Str80 = io.TransportCode,
                            Str90 = io.TransportModel,
                            Str100 = io.TransportStateRegistrationNumber,
                            S110 = io.IncomeSum
                        };
                        Spis4.Add(mbt2);
                        break;
                    case "1550":
                        // The key matches on the exact DateTime, so a time-of-day part on either
                        // side keeps otherwise equal contracts apart.
                        mbPrilAp3 f1 = Spis5.FirstOrDefault(rec => rec.D130 == io.AgrDate && rec.Str120 == io.AgrNumber);
                        if (f1 != null)
                            f1.S140 += io.IncomeSum;
                        else
                        {
                            mbPrilAp3 mt1 = new()
                            {
                                D130 = io.AgrDate,
                                Str120 = io.AgrNumber,
                                S140 = io.IncomeSum
                            };
                            Spis5.Add(mt1);
                        }
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Clears only; the lists created in the constructor stay the same instances.
    /// </summary>
    private void Reset()
    {
        Spis1.Clear();
        Spis2.Clear();

        Spis3.Clear();
        Spis4.Clear();
        Spis5.Clear();
    }

    /// <summary>
    /// Fills Spis1 with five sample rows for i from 0 to 4; for i = 2 this gives S30 26, S50 18.20,
    /// S40 34 and S60 46.
    /// </summary>
    public void FakeList()
    {
        for (int i = 0; i < 5; i++)
        {
            mbPrilAp1 mb = new()
            {
                KNum = (i * 123).ToString(),                //KNum - Кадастровый номер объекта недвижимости 
                S30 = i * 13,                               //S30 -  Кадастровая стоимость объекта недвижимости на 1 января года продажи (если госрегистрация права
                                                            //была осуществлена до 01.01.2013 или иной случай – указать 0,0)
                S40 = i * 17,                               //S40 - Цена сделки (стоимость доли) согласно договору (расписке), руб.
                S50 = Math.Round(i * 13 * 0.7m, 2, MidpointRounding.AwayFromZero),  //S50 - 70% кадастровой стоимости (если кадастровая стоимость указана для жилого дома-в размере 20%)
                S60 = i * 23                                //S60 - Доход от продажи, руб. (в рублях и копейках), указанный в справке налогового агента о полученных физ. лицом доходах за год и суммах произведенных с них удержанного налога

            };

            Spis1.Add(mb);
        }
    }
}
