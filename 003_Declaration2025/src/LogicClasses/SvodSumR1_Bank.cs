/*
 * Builds the refund bank block: copies bank details from the declaration and totals the positive
 * Vozvrat values of an already computed SvodSumR1, capped at dc.ReturnSum for versions above zero.
 */
using InputClasses;

namespace LogicClasses 
{

    public class SvodSumR1_Bank 
    {
        public string BIK { get; set; }
        public string Card { get; set; }
        public string AccountNumber { get; set;}
        public decimal Sum { get; set; }

        public SvodSumR1_Bank() 
        {
            BIK = string.Empty;
            Card = string.Empty;
            Sum = 0;
            AccountNumber = string.Empty;
        }

        public void FakeList()
        {
            BIK = "101010101";
            AccountNumber = "12345678900987654321";
            Sum = 1010101;
        }

        public void MakeList (DeclarationClass dc, SvodSumR1 r1) 
        {
            // When the Account flag is absent nothing is assigned, so values from construction or
            // an earlier call remain.
            if ((dc.ContentSet & ContentTypeEnum.Account) == ContentTypeEnum.Account) 
            {
                BIK = dc.BIK;
                Card = dc.Card;
                AccountNumber = dc.AccountNumber;
                Sum = 0;

                foreach (TList1 rec in r1.ListP1) 
                {
                    if (rec.Vozvrat > 0) 
                    {
                        Sum += rec.Vozvrat;
                    }
                }

                // Example: Vozvrat values 500, -200 and 300 give 800; with NumberDeclVersion 1 and
                // ReturnSum 600, the sum becomes 600.
                if (dc.NumberDeclVersion > 0) 
                {
                    if (Sum > dc.ReturnSum) 
                    {
                        Sum = dc.ReturnSum;
                    }
                }
            }
        }
    }
}
