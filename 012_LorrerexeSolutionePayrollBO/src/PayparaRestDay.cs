using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaRestDay
    {
        /// <summary>A new setting row has a profile of its own, which callers fill in (Profile.Code).</summary>
        public PayparaRestDay()
        {
            Profile = new Profile();
        }

        public PayparaRestDay(Profile profile)
        {
            Profile = profile;
        }

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public string baitulmal { get; set; } = string.Empty;

        [DataMember]
        public string desc { get; set; } = string.Empty;

        [DataMember]
        public string fund { get; set; } = string.Empty;

        [DataMember]
        public string IS_EIS { get; set; } = string.Empty;

        [DataMember]
        public string ispremiumgrp { get; set; } = string.Empty;

        [DataMember]
        public string npl { get; set; } = string.Empty;

        [DataMember]
        public string ot { get; set; } = string.Empty;

        [DataMember]
        public string pcb { get; set; } = string.Empty;

        [DataMember]
        public int pcbfreq { get; set; }

        [DataMember]
        public Profile Profile { get; set; }

        [DataMember]
        public decimal rate { get; set; }

        [DataMember]
        public string restdayfund { get; set; } = string.Empty;

        [DataMember]
        public string restdaynpl { get; set; } = string.Empty;

        [DataMember]
        public string restdayot { get; set; } = string.Empty;

        [DataMember]
        public string restdaytax { get; set; } = string.Empty;

        [DataMember]
        public string RestdayType { get; set; } = string.Empty;

        [DataMember]
        public string sdf { get; set; } = string.Empty;

        [DataMember]
        public string socso { get; set; } = string.Empty;

        [DataMember]
        public int tax { get; set; }

        [DataMember]
        public string voluntary { get; set; } = string.Empty;
    }
}
