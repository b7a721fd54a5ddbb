using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Monetary
    {
        public Monetary()
        {
        }

        public Monetary(Bank bank)
        {
            Bank = bank;
        }

        /// <summary>
        /// Splits the amount into notes and coins, largest first: 100, 50, 10, 5, 2, 1, 50c, 20c, 10c, 5c, 1c.
        /// </summary>
        public void MonetaryNoteDistribution(double amount)
        {
            Distribute(amount, new long[] { 10000, 5000, 1000, 500, 200, 100, 50, 20, 10, 5, 1 });
        }

        /// <summary>
        /// Malaysian split: no 2-ringgit note and no 1-sen coin; a remainder under 5 sen is not paid out in coins.
        /// </summary>
        public void MSIA_MonetaryNoteDistribution(double amount)
        {
            Distribute(amount, new long[] { 10000, 5000, 1000, 500, 100, 50, 20, 10, 5 });
        }

        /// <summary>
        /// Indonesian split: whole units only, no coins below one unit.
        /// </summary>
        public void INDO_MonetaryNoteDistribution(double amount)
        {
            Distribute(amount, new long[] { 10000, 5000, 1000, 500, 200, 100 });
        }

        private void Distribute(double amount, long[] denominations)
        {
            long cents = (long)Math.Round(amount * 100, MidpointRounding.AwayFromZero);
            Hundred = Fifty = Ten = Five = Two = One = 0;
            FiftyCent = TwentyCent = TenCent = FiveCent = OneCent = 0;
            foreach (long d in denominations)
            {
                int count = (int)(cents / d);
                cents -= count * d;
                switch (d)
                {
                    case 10000: Hundred = count; break;
                    case 5000: Fifty = count; break;
                    case 1000: Ten = count; break;
                    case 500: Five = count; break;
                    case 200: Two = count; break;
                    case 100: One = count; break;
                    case 50: FiftyCent = count; break;
                    case 20: TwentyCent = count; break;
                    case 10: TenCent = count; break;
                    case 5: FiveCent = count; break;
                    case 1: OneCent = count; break;
                }
            }
        }

        [DataMember]
        public Bank Bank { get; set; }

        [DataMember]
        public double CashAmount { get; set; }

        [DataMember]
        public double ChequeAmount { get; set; }

        [DataMember]
        public int Fifty { get; set; }

        [DataMember]
        public int FiftyCent { get; set; }

        [DataMember]
        public int Five { get; set; }

        [DataMember]
        public int FiveCent { get; set; }

        [DataMember]
        public double HoldAmount { get; set; }

        [DataMember]
        public int Hundred { get; set; }

        [DataMember]
        public double NegativeAmount { get; set; }

        [DataMember]
        public int One { get; set; }

        [DataMember]
        public int OneCent { get; set; }

        [DataMember]
        public int Ten { get; set; }

        [DataMember]
        public int TenCent { get; set; }

        [DataMember]
        public double TotalAmount { get; set; }

        [DataMember]
        public double TtAmount { get; set; }

        [DataMember]
        public int TwentyCent { get; set; }

        [DataMember]
        public int Two { get; set; }

        [DataMember]
        public User User { get; set; } = new User();
    }
}
