using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract(IsReference = true)]
    public class Employment
    {
        public Employment()
        {
            Employee = new Employee(this);
        }

        public Employment(Employee employee)
        {
            Employee = employee;
        }

        [DataMember]
        public bool bFlag { get; set; }

        [DataMember]
        public DateTime Confirm_due_date { get; set; }

        [DataMember]
        public DateTime Confirm_on_date { get; set; }

        [DataMember]
        public string Curr_code { get; set; } = string.Empty;

        [DataMember]
        public string Demerit_indicator { get; set; } = string.Empty;

        [DataMember]
        public DateTime Effective_Date { get; set; }

        [DataMember]
        public Employee Employee { get; set; }

        [DataMember]
        public string Employment_status { get; set; } = string.Empty;

        [DataMember]
        public DateTime Expiry_date { get; set; }

        [DataMember]
        public Code FcurrCode { get; set; } = new Code();

        [DataMember]
        public string Festival_advance { get; set; } = string.Empty;

        [DataMember]
        public DateTime Hired_date { get; set; }

        [DataMember]
        public string Ic_check_no { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Isdelete { get; set; } = string.Empty;

        [DataMember]
        public string Joblevel { get; set; } = string.Empty;

        [DataMember]
        public string LangaugeSpoken { get; set; } = string.Empty;

        [DataMember]
        public string LanguageWritten { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastUpdateDate { get; set; }

        [DataMember]
        public string Nss_status { get; set; } = string.Empty;

        [DataMember]
        public double Probation_prd { get; set; }

        [DataMember]
        public DateTime Reappoint_date { get; set; }

        [DataMember]
        public DateTime Reemploy_date { get; set; }

        [DataMember]
        public string Restraint { get; set; } = string.Empty;

        [DataMember]
        public double Retire_age { get; set; }

        [DataMember]
        public DateTime Retire_age_date { get; set; }

        [DataMember]
        public string Service_grade { get; set; } = string.Empty;

        [DataMember]
        public string Shift_worker { get; set; } = string.Empty;

        [DataMember]
        public string Subtoccp { get; set; } = string.Empty;

        [DataMember]
        public string Tenure_serv { get; set; } = string.Empty;

        [DataMember]
        public DateTime UNION_JOIN { get; set; }

        [DataMember]
        public DateTime UNION_LEFT { get; set; }

        [DataMember]
        public string Unit { get; set; } = string.Empty;

        [DataMember]
        public string Working_Experience { get; set; } = string.Empty;
    }
}
