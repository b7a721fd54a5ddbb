/*
 * Carries one employee's form answers as text: arrival and departure dates, reason codes, tax
 * clearance and withholding details, last payment, the next employer's contact, borne-by
 * information and payment reasons.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IFormIr21Model
    {
        string FormIr21_Emp_Code { get; set; }
        string FormIr21_Date_Arrival { get; set; }
        string FormIr21_Date_Departure { get; set; }
        /// <summary>
        /// The indicator and reason fields are strings, so the type does not enforce which codes
        /// are allowed.
        /// </summary>
        string FormIr21_Reason_Indicator { get; set; }
        string FormIr21_Reason_One_Month { get; set; }
        string FormIr21_Amount_Tax_Clear { get; set; }
        string FormIr21_Money_Withheld { get; set; }
        string FormIr21_Reason_No_Money { get; set; }
        string FormIr21_Reason_Money_No_With_Held { get; set; }
        string FormIr21_Last_Date_Payment { get; set; }
        string FormIr21_Last_Period { get; set; }
        string FormIr21_Name_Newemyer { get; set; }
        string FormIr21_Tel_Newemyer { get; set; }
        string FormIr21_Fully_Borne { get; set; }
        string FormIr21_Reason_Partially_Borne { get; set; }
        string FormIr21_Spouse_Income_Indecator { get; set; }
        string FormIr21_Reason_For_Payment { get; set; }
        /// <summary>
        /// Each Other_ field pairs with the field just above it, as Reason_For_Payment and
        /// Basis_Of_Arriving_At_Payment do.
        /// </summary>
        string FormIr21_Other_Reason_For_Payment { get; set; }
        string FormIr21_Basis_Of_Arriving_At_Payment { get; set; }
        string FormIr21_Other_Basis_Of_Arriving_At_Payment { get; set; }
        string FormIr21_Len_Of_Svs_Yrs { get; set; }
        string FormIr21_New_Salary { get; set; }
    }
}
