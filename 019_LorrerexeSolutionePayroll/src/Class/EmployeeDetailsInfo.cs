/*
 * Gathers employee contact, placement and pay values into one object of auto-implemented string
 * properties, with no logic or checks of its own. Every value, including dates, rates and wage
 * totals, is text, so callers convert and format them. Each value starts null until set.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
    public class EmployeeDetailsInfo
    {
        public string EmpName { get; set; }
        public string Email { get; set; }
        public string HomePhone { get; set; }
        public string Mobile { get; set; }  
        public string Address { get; set; } 
        public string Occupation { get; set; }
        public string Department { get; set; }  
        /// <summary>
        /// ErrorMsg is just another string on the same object; nothing here sets it or ties it to
        /// the other values.
        /// </summary>
        public string ErrorMsg { get; set; }   
        /// <summary>
        /// Dates are strings with no enforced format, so comparing them as text orders them
        /// correctly only if every caller writes one sortable format such as year-month-day.
        /// </summary>
        public string HiredDate { get; set; }  
        public string DateOfBirth { get; set; } 
        public string NewIc { get; set; }      
        public string Religion { get; set; }  
        public string Nationality { get; set; }
        public string BatchNo { get; set; }   
        public string IsSemiMonth { get; set; }
        public string PayType { get; set; }   
        public string PayGroup { get; set; }  
        public string Category { get; set; }  
        public string CostCenter { get; set; }
        public string Section { get; set; }   
        public string JobGrade { get; set; }  
        public string AppraisalGrade { get; set; }
        public string Classification { get; set; } 
        public string Division { get; set; }       
        public string Company { get; set; }        
        /// <summary>
        /// Salary and BasicSalary are separate properties, and nothing here keeps them in step.
        /// </summary>
        public string Salary { get; set; }        
        public string TerminationDate { get; set; }
        public string FundClass { get; set; }      
        public string BasicSalary { get; set; }    
        public string DaliyRate { get; set; }      
        public string HourlyRate { get; set; }
        public string Frequency { get; set; }
        public string CpfWage { get; set; }
        public string EE { get; set; }
        public string ER { get; set; }
        public string CpfReference { get; set; }
        public string TotalAllowance { get; set; }
        public string TotalDeduction { get; set; }
        /// <summary>
        /// GrossWage and NettWage are stored values, not computed here from TotalAllowance or
        /// TotalDeduction, so setting one leaves the others unchanged.
        /// </summary>
        public string GrossWage { get; set; }
        public string NettWage { get; set; }
        public string SDF { get; set; }
        public string FWL { get; set; }
        public string MSO { get; set; }
        public string Leave { get; set; }
        public string OverTime { get; set; }
        public string RestDay { get; set; }
        public string Shift { get; set; }
        public string Deduction { get; set; }
        public string IsDayOrHourly { get; set; }
        public string MonthYear { get; set; }   
    }
}
