using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Statutory
    {
        public Statutory()
        {
        }

        public Statutory(Company company)
        {
            Company = company;
        }

        [DataMember]
        public double AGEFROM { get; set; }

        [DataMember]
        public double AGETO { get; set; }

        [DataMember]
        public int AgeType { get; set; }

        [DataMember]
        public Company Company { get; set; } = new Company();

        [DataMember]
        public string ControlName { get; set; } = string.Empty;

        [DataMember]
        public string DESCRIPTION { get; set; } = string.Empty;

        [DataMember]
        public double EMPEE1 { get; set; }

        [DataMember]
        public double EMPEE2 { get; set; }

        [DataMember]
        public double EMPER1 { get; set; }

        [DataMember]
        public double EMPER2 { get; set; }

        [DataMember]
        public string EPFCLASS { get; set; } = string.Empty;

        [DataMember]
        public double HRDP { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string INCLUDECODE { get; set; } = string.Empty;

        [DataMember]
        public double MAXSALARY { get; set; }

        [DataMember]
        public double MINCONTRI { get; set; }

        [DataMember]
        public string PCB_BY_FORMULA { get; set; } = string.Empty;

        [DataMember]
        public double SALARY1 { get; set; }

        [DataMember]
        public StatutoryCode StatutoryCode { get; set; } = new StatutoryCode();

        [DataMember]
        public string TransValue { get; set; } = string.Empty;

        [DataMember]
        public double TYPE1_EE { get; set; }

        [DataMember]
        public double TYPE1_ER { get; set; }

        [DataMember]
        public double TYPE2_ER { get; set; }

        [DataMember]
        public double TYPE3_ER { get; set; }

        [DataMember]
        public string VolTransValue { get; set; } = string.Empty;

        [DataMember]
        public double WAGES_FROM { get; set; }

        [DataMember]
        public double WAGES_TO { get; set; }
    }
}
