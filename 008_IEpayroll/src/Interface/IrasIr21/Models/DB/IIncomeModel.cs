/*
 * Holds an employee's income figures as text, keyed by Income_EMP_NO. The fields come in two
 * parallel sets: fifteen base fields and fifteen matching fields with an _L suffix.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IIncomeModel
    {
        string Income_EMP_NO { get; set; }
        /// <summary>
        /// Amounts are strings, so callers must parse them and decide how an empty value counts.
        /// </summary>
        string Income_Gross_Wage { get; set; }
        string Income_Bonus { get; set; }
        string Income_Director_Fee { get; set; }
        string Income_Comission_Amt { get; set; }
        string Income_Allowance { get; set; }
        string Income_Gratuity_Gratia { get; set; }
        string Income_Notice_Pay { get; set; }
        string Income_Compensation { get; set; }
        string Income_Oversea_To { get; set; }
        string Income_Oversea_From { get; set; }
        string Income_Accrued_2 { get; set; }
        string Income_Fund_Desc { get; set; }
        string Income_Date_Payment { get; set; }
        string Income_Fund_Paid_Employer { get; set; }
        string Income_Detai_Share { get; set; }
        /// <summary>
        /// Income_S45 is the only field without an _L twin.
        /// </summary>
        string Income_S45 { get; set; }
        /// <summary>
        /// The _L block repeats the base names one for one and in the same order, so adding an
        /// income item means adding both fields.
        /// </summary>
        string Income_Gross_Wage_L { get; set; }
        string Income_Bonus_L { get; set; }
        string Income_Director_Fee_L { get; set; }
        string Income_Comission_Amt_L { get; set; }
        string Income_Allowance_L { get; set; }
        string Income_Gratuity_Gratia_L { get; set; }
        string Income_Notice_Pay_L { get; set; }
        string Income_Compensation_L { get; set; }
        string Income_Oversea_To_L { get; set; }
        string Income_Oversea_From_L { get; set; }
        string Income_Accrued_2_L { get; set; }
        string Income_Fund_Desc_L { get; set; }
        string Income_Date_Payment_L { get; set; }
        string Income_Fund_Paid_Employer_L { get; set; }
        string Income_Detai_Share_L { get; set; }
    }
}
