/*
 * Holds an employee's CPF employee amount and two fund amounts for one period type as strings,
 * each filled from the column its Field attribute names.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class DeductionModel : IDeductionModel
    {
        [Field("EMPCODE")]
        public String Deduction_Emp_Code { get; set; }

        [Field("PERIOD_TYPE")]
        public String Deduction_Period_Type { get; set; }
        
        [Field("CPFEE")]
        public String Deduction_Cpf_Ee { get; set; }

        [Field("FUND1")]
        public String Deduction_Fund_1 { get; set; }

        [Field("FUND2")]
        public String Deduction_Fund_2 { get; set; }
        
    }
}
