/*
 * Holds one employee's IR21 form answers as strings, each filled from the column its Field
 * attribute names. They cover arrival and departure dates, reasons for leaving, the tax clearance
 * amount and money withheld, last payment details, the new employer's name and phone, the fully
 * borne and spouse income indicators, and the reason and basis for a payment. Every value stays
 * unparsed text, amounts and dates included.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class FormIr21Model : IFormIr21Model
    {
        [Field("EMPCODE")]
        public String FormIr21_Emp_Code { get; set; }

        [Field("DATE_ARRIVAL")]
        public String FormIr21_Date_Arrival { get; set; }

        [Field("DATE_DEPARTURE")]
        public String FormIr21_Date_Departure { get; set; }

        [Field("REASON_INDICATOR")]
        public String FormIr21_Reason_Indicator { get; set; }

        [Field("REASON_ONE_MONTH")]
        public String FormIr21_Reason_One_Month { get; set; }

        [Field("AMOUNT_TAX_CLEAR")]
        public String FormIr21_Amount_Tax_Clear { get; set; }

        [Field("MONEY_WITHHELD")]
        public String FormIr21_Money_Withheld { get; set; }

        /// <summary>
        /// REASON_NO_MONEY and REASONMONEYNOWITHHELD are separate columns that feed separate
        /// properties, so changing one mapping leaves the other as it is.
        /// </summary>
        [Field("REASON_NO_MONEY")]
        public String FormIr21_Reason_No_Money { get; set; }

        [Field("REASONMONEYNOWITHHELD")]
        public String FormIr21_Reason_Money_No_With_Held { get; set; }

        [Field("LAST_DATE_PAYMENT")]
        public String FormIr21_Last_Date_Payment { get; set; }

        [Field("LAST_PERIOD")]
        public String FormIr21_Last_Period { get; set; }

        [Field("NAME_NEWEMYER")]
        public String FormIr21_Name_Newemyer { get; set; }

        [Field("TEL_NEWEMYER")]
        public String FormIr21_Tel_Newemyer { get; set; }

        [Field("FULLY_BORNE")]
        public String FormIr21_Fully_Borne { get; set; }

        [Field("REASONPARTIALLYBORNE")]
        public String FormIr21_Reason_Partially_Borne { get; set; }

        [Field("SPOUSEINCOMEINDICATOR")]
        public String FormIr21_Spouse_Income_Indecator { get; set; }

        [Field("REASON_FOR_PAYMENT")]
        public String FormIr21_Reason_For_Payment { get; set; }

        /// <summary>
        /// Each reason and basis column has an OTHER_ twin column, which is kept in its own
        /// property.
        /// </summary>
        [Field("OTHER_REASON_FOR_PAYMENT")]
        public String FormIr21_Other_Reason_For_Payment { get; set; }

        [Field("BASIS_OF_ARRIVING_AT_PAYMENT")]
        public String FormIr21_Basis_Of_Arriving_At_Payment { get; set; }

        [Field("OTHER_BASIS_OF_ARRIVING_AT_PAYMENT")]
        public String FormIr21_Other_Basis_Of_Arriving_At_Payment { get; set; }

        [Field("LEN_OF_SVS_YRS")]
        public String FormIr21_Len_Of_Svs_Yrs { get; set; }

        [Field("NEW_SALARY")]
        public String FormIr21_New_Salary { get; set; }
    }   
}
