/*
 * Holds one employee's personal, employment and bank details as strings, each filled from the
 * column its Field attribute names. Birth, hire, termination and tender dates stay unparsed text,
 * in whatever format the source gives.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class EmployeesModel : IEmployeesModel
    {
        /// <summary>
        /// The same EMP_NO column name appears in Appd2xModel and IncomeModel, while the other row
        /// types use EMPCODE or EMP_CODE for the employee.
        /// </summary>
        [Field("EMP_NO")]
        public String Emp_No { get; set; }

        [Field("NEW_IC")]
        public String Emp_New_IC { get; set; }

        [Field("EMP_NAME")]
        public String Emp_Name { get; set; }
        
        [Field("DOB")]
        public String Emp_DOB { get; set; }

        [Field("SEX")]
        public String Emp_Sex { get; set; }

        [Field("NATIONAL_CODE")]
        public String Emp_National_Code { get; set; }

        [Field("MARITAL_STATUS")]
        public String Emp_Marital_Status { get; set; }

        [Field("HIRED_DATE")]
        public String Emp_Hired_Date { get; set; }

        [Field("TERMINATION_DATE")]
        public String Emp_Termination_Date { get; set; }

        [Field("TENDER_DATE")]
        public String Emp_Tender_Date { get; set; }

        [Field("BANK_ID")]
        public String Emp_Bank_Id { get; set; }

        [Field("BANK_NAME")]
        public String Emp_Bank_Name { get; set; }
    }
}
