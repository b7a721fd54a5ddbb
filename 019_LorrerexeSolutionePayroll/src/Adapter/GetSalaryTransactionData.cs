/*
 * Defines Salary, one employee's pay record for a period and cycle, and Allowances, one coded line
 * within it. Each Salary property carries a DisplayName, mostly a column-style name such as EMP_NO
 * or NETPAY that differs from the property name. Anything that looks properties up through
 * TypeDescriptor display names must therefore use those names. Amounts are floats that default to
 * 0, while the allowance list stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class Salary
    {

        [DisplayName("EMP_NO")]
        public string EmployeeCode { get; set; }

        [DisplayName("EMP_NAME")]
        public string EmployeeName { get; set; }

        /// <summary>
        /// DateJoin and DateResign are non-nullable, so an unset value reads as DateTime.MinValue,
        /// never null.
        /// </summary>
        [DisplayName("HIRED_DATE")]
        public DateTime DateJoin { get; set; }


        [DisplayName("TERMINATION_DATE")]
        public DateTime DateResign { get; set; }

        /// <summary>
        /// Each Gn group pairs a code property with a name property, and each has its own
        /// DisplayName, such as COMPANY with COM_NAME.
        /// </summary>
        [DisplayName("COMPANY")]
        public string G1_CompanyCode { get; set; }
        [DisplayName("COM_NAME")]
        public string G1_CompanyName { get; set; }

        [DisplayName("COST_CENTRE")]
        public string G2_CostCentreCode { get; set; }
        [DisplayName("COS_NAME")]
        public string G2_CostCentreName { get; set; }

        [DisplayName("CATEGORY")]
        public string G3_LocationCode { get; set; }
        [DisplayName("CAT_NAME")]
        public string G3_LocationName { get; set; }

        [DisplayName("OCCUPATION")]
        public string G4_DesignationCode { get; set; }
        [DisplayName("OCU_NAME")]
        public string G4_DesignationName { get; set; }

        [DisplayName("SECTION")]
        public string G6_Sub_DepartmentCode { get; set; }
        [DisplayName("SEC_NAME")]
        public string G6_Sub_DepartmentName { get; set; }

        [DisplayName("PERIOD")]
        public string Period { get; set; }

        [DisplayName("CYCLE")]
        public string Cycle { get; set; }

        /// <summary>
        /// Amounts are float, which keeps about seven significant digits, so 123456.78 is stored as
        /// 123456.78125.
        /// </summary>
        [DisplayName("BASICSALARY")]
        public float SalaryFixed { get; set; } = 0;

        [DisplayName("FIXEDOT1_5")]
        public float SalaryVariable1 { get; set; } = 0;

        [DisplayName("NSP")]
        public float NSPay { get; set; } = 0;

        [DisplayName("NEG_AMT")]
        public float MinusAmount { get; set; } = 0;

        [DisplayName("BNK_AMT")]
        public float BankAmount { get; set; } = 0;

        [DisplayName("CASH_AMT")]
        public float CashAmount { get; set; } = 0;

        [DisplayName("CHEQ_AMT")]
        public float ChequeAmount { get; set; } = 0;

        [DisplayName("BASIC")]
        public float BasicPay { get; set; } = 0;

        [DisplayName("OT_AMT")]
        public float OvertimeAmount { get; set; } = 0;

        [DisplayName("ALW_CPF")]
        public float AllowanceCPF { get; set; } = 0;

        [DisplayName("DED_CPF")]
        public float DeductionCPF { get; set; } = 0;

        [DisplayName("ALW_NCPF")]
        public float AllowanceNCPF { get; set; } = 0;

        [DisplayName("DED_NCPF")]
        public float DeductionNCPF { get; set; } = 0;

        [DisplayName("GROSS")]
        public float GrossPay { get; set; } = 0;

        [DisplayName("CPFEE")]
        public float CPFEmployee { get; set; } = 0;

        [DisplayName("NETPAY")]
        public float NetPay { get; set; } = 0;

        [DisplayName("CPFER")]
        public float CPFEmployer { get; set; } = 0;

        [DisplayName("TOTALCPF")]
        public float TotalCPF { get; set; } = 0;

        [DisplayName("SDF")]
        public float SDLAmount { get; set; } = 0;

        [DisplayName("FAW")]
        public float FWLAmount { get; set; } = 0;

        [DisplayName("MSO")]
        public float MSOAmount { get; set; } = 0;




        [DisplayName("WORK_DAY")]
        public float ACPF_WD_WorkDays { get; set; } = 0;



        /// <summary>
        /// The property names pair Additional/Ordinary with Employer/Employee, while their display
        /// names use the AW/OW and EMPER/EMPEE forms.
        /// </summary>
        [DisplayName("AWCPFEMPER")]
        public float ANCPF_CPFRA_CPF_Employer_Additional { get; set; } = 0;
        [DisplayName("OWCPFEMPER")]
        public float ANCPF_CPFRO_CPF_Employer_Ordinary { get; set; } = 0;

        [DisplayName("AWCPFEMPEE")]
        public float DNCPF_CPFEA_CPF_Employee_Additional { get; set; } = 0;

        [DisplayName("OWCPFEMPEE")]
        public float DNCPF_CPFEO_CPF_Employee_Ordinary { get; set; } = 0;




        /// <summary>
        /// allowances has no initializer and no DisplayName, so it is null on a new Salary and must
        /// be assigned before items are added.
        /// </summary>
        public List<Adapter.Allowances> allowances { get; set; }



    }

    public class Allowances
    {
        public string code { get; set; }
        public string name { get; set; }
        /// <summary>
        /// CPF is a single char, so an unset value is '\0', not a space or a letter.
        /// </summary>
        public char CPF { get; set; }
        /// <summary>
        /// amount, frequency and rate are double, unlike the float amounts on Salary, so copying a
        /// value from here into Salary needs an explicit cast from double to float.
        /// </summary>
        public double amount { get; set; }
        public double frequency { get; set; }
        public double rate { get; set; }
        public string type { get; set; }
    }
}
