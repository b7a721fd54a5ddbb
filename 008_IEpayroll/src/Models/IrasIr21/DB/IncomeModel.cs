/*
 * Holds an employee's income figures as strings, each filled from the column its Field attribute
 * names. The figures are wages, bonus, director fee, commission, allowance, ex gratia, notice pay,
 * compensation, overseas dates, accrued amounts, fund details, payment date and share details.
 * Every column from GROSSWAGE through DETAIL_SHARE appears twice, once plain and once with an _L
 * suffix, which gives two parallel sets of the same fields; S45 alone has no _L twin.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class IncomeModel : IIncomeModel
    {
        [Field("EMP_NO")]
        public String Income_EMP_NO { get; set; }

        [Field("GROSSWAGE")]
        public String Income_Gross_Wage { get; set; }

        [Field("BONUS")]
        public String Income_Bonus { get; set; }

        [Field("DIRECTORFEE")]
        public String Income_Director_Fee { get; set; }

        [Field("COMMISSIONAMT")]
        public String Income_Comission_Amt { get; set; }

        /// <summary>
        /// The Field text, not the property name, ties the value to its column, so ALLWOANCE must
        /// stay spelled exactly as the source column is.
        /// </summary>
        [Field("ALLWOANCE")]
        public String Income_Allowance { get; set; }

        /// <summary>
        /// EX_GRATIA_AMT fills Income_Gratuity_Gratia; because the property name differs from the
        /// column, search by the attribute text when tracing a column.
        /// </summary>
        [Field("EX_GRATIA_AMT")]
        public String Income_Gratuity_Gratia { get; set; }

        [Field("NOTICEPAY_AMT")]
        public String Income_Notice_Pay { get; set; }

        [Field("COMPENSATION_AMT")]
        public String Income_Compensation { get; set; }

        [Field("OVERSEA_TO")]
        public String Income_Oversea_To { get; set; }
        
        [Field("OVERSEA_FROM")]
        public String Income_Oversea_From { get; set; }

        [Field("ACCRUED_2")]
        public String Income_Accrued_2 { get; set; }

        [Field("FUND_DESC")]
        public String Income_Fund_Desc { get; set; }

        [Field("DATEPAYMENT")]
        public String Income_Date_Payment { get; set; }

        [Field("FUND_PAID_EMPLOYER")]
        public String Income_Fund_Paid_Employer { get; set; }

        [Field("DETAIL_SHARE")]
        public String Income_Detai_Share { get; set; }

        [Field("S45")]
        public String Income_S45 { get; set; }

        /// <summary>
        /// From here on, each property mirrors a plain one above, with _L added to both the
        /// property name and the column name.
        /// </summary>
        [Field("GROSSWAGE_L")]
        public String Income_Gross_Wage_L { get; set; }

        [Field("BONUS_L")]
        public String Income_Bonus_L { get; set; }

        [Field("DIRECTORFEE_L")]
        public String Income_Director_Fee_L { get; set; }

        [Field("COMMISSIONAMT_L")]
        public String Income_Comission_Amt_L { get; set; }

        [Field("ALLWOANCE_L")]
        public String Income_Allowance_L { get; set; }

        [Field("EX_GRATIA_AMT_L")]
        public String Income_Gratuity_Gratia_L { get; set; }

        [Field("NOTICEPAY_AMT_L")]
        public String Income_Notice_Pay_L { get; set; }

        [Field("COMPENSATION_AMT_L")]
        public String Income_Compensation_L { get; set; }

        [Field("OVERSEA_TO_L")]
        public String Income_Oversea_To_L { get; set; }

        [Field("OVERSEA_FROM_L")]
        public String Income_Oversea_From_L { get; set; }

        [Field("ACCRUED_2_L")]
        public String Income_Accrued_2_L { get; set; }

        [Field("FUND_DESC_L")]
        public String Income_Fund_Desc_L { get; set; }

        [Field("DATEPAYMENT_L")]
        public String Income_Date_Payment_L { get; set; }

        [Field("FUND_PAID_EMPLOYER_L")]
        public String Income_Fund_Paid_Employer_L { get; set; }

        [Field("DETAIL_SHARE_L")]
        public String Income_Detai_Share_L { get; set; }
    }
}
