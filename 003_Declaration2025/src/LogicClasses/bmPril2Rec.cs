using System;
using InputClasses;

namespace LogicClasses;

/// <summary>
/// One row of foreign income with the tax paid abroad and the rates used to convert it into
/// roubles.
/// </summary>
public class bmPril2Rec
{
    public int Order { get; set; }                    //Номер по порядку
    public decimal Proc { get; set; }                 //Удержанный налог

    public decimal N_to_7 { get; set; }               //Сумма обязат-в по ст.7 соглашений об избежании двойного налогообложения

    //страна, из которой они получены доходы в зависимости от статуса налогового резидента
    public string S10_OKSM { get; set; }              //Код страны источника выплаты по классиф. оксм
    public string S11_OKSM { get; set; }              //Код страны получ.дохода (получателя выплаты) по классиф.октм

    public string S20_NaimIstVypl { get; set; }       //Наименование источника выплаты
    public string S30_KodCur { get; set; }            //Код валюты в соответствии с Общероссийским классификатором валют (ОКВ)

    public string S31_VidDoh { get; set; }            //Вид (код) дохода в соответствии с классификацией доходов и расходов (КДиР)

    public string GroupDoh { get; set; }              //Группа доходов в соответствии с КДиР

    //КИК
    public string S32_KIKNum { get; set; }          //Регистрационный номер КИК
    /// <summary>
    /// Both dates are left at DateTime.MinValue until they are set.
    /// </summary>
    public DateTime D40_DatePoluch { get; set; }    //Дата получения дохода
    public string S41_Stavka { get; set; }          //Налоговая ставка

    /// <summary>
    /// The rate on the income date converts N60_SumDohCur into N70_SumDohRubl.
    /// </summary>
    public decimal N50_Kurs1 { get; set; }          //Курс рубля в соответствии с ЦБ на дату получения дохода
    public decimal N60_SumDohCur { get; set; }      //Сумма начисленного дохода иностранного физлица

    public decimal N70_SumDohRubl { get; set; }     //Сумма начисленного дохода иностранного физлица в пересчете на рубли

    public string KodDoh { get; set; }              //Код дохода
    public decimal SumVych { get; set; }            //Сумма вычета
    public string KodVych { get; set; }             //Код вычета

    public decimal N80_DohOsvob { get; set; }       //Сумма дохода, возвращенного из казны/выведенного из под налогообложения/освобожден. в соответствии с НК РФ
    public string S90_VidOsvob { get; set; }        //Вид освобожден.дохода в соответствии с НК РФ

    public KIKIncomeTypeEnum N100_KIKIncomeType { get; set; } //Код типа КИК
    public string S100_KIKIncomeType { get; set; }  //Наименов. типа КИК


    public DateTime D110_DateUplNal { get; set; }   //Дата уплаты налога
    /// <summary>
    /// The rate on the date the tax was paid, used for N130 into N140, can differ from N50_Kurs1 on
    /// the income date.
    /// </summary>
    public decimal N120_Kurs2 { get; set; }         //Курс рубля в соответствии с ЦБ на дату уплаты налога

    public decimal N130_SumNalCur { get; set; }           //Сумма удержанного налога иностранного физлица в валюте по которой получен доход
    public decimal N140_SumNalRubl { get; set; }          //Сумма удержанного налога иностранного физлица в рублях

    public decimal N150_SumNalIschislKIKRF { get; set; }  //Сумма исчисленного налога в КИК за 3 очередных года подлежащая возмещению в РФ
    public decimal N160_SumNalIschislRF { get; set; }     //Сумма исчисленного налога в РФ, подлежащая уменьшению на сумму налога, подлежащую возмещению
    public decimal N170_SumNalPodlZach { get; set; }      //Сумма налога подлежащая зачету

    /// <summary>
    /// Every string starts empty rather than null and the KIK type starts as NotUse; the numbers
    /// and dates keep their default values.
    /// </summary>
    public bmPril2Rec()
    {
        S10_OKSM = string.Empty;      //Код страны источника выплаты по классиф. оксм
        S11_OKSM = string.Empty;      //Код страны получ.дохода (получателя выплаты) по классиф.октм
        S20_NaimIstVypl = string.Empty;
        S30_KodCur = string.Empty;          //Код валюты в соответствии с Общероссийским классификатором валют (ОКВ)
        S31_VidDoh = string.Empty;      //Вид (код) дохода в соответствии с классификацией доходов и расходов (КДиР)
        S32_KIKNum = string.Empty;      //Регистрационный номер КИК

        S41_Stavka = string.Empty;      //Налоговая ставка
        
        KodDoh = string.Empty;      //Код дохода
        
        KodVych = string.Empty;     //Код вычета
        
        S90_VidOsvob = string.Empty;    //Вид освобожден.дохода в соответствии с НК РФ
        
        N100_KIKIncomeType = KIKIncomeTypeEnum.NotUse;    //Код типа КИК
        S100_KIKIncomeType = string.Empty;      //Наименов. типа КИК

    }
}
