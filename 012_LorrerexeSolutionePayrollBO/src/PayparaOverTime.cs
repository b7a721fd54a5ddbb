using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaOverTime
    {
        /// <summary>A new setting row has a profile of its own, which callers fill in (Profile.Code).</summary>
        public PayparaOverTime()
        {
            Profile = new Profile();
        }

        public PayparaOverTime(Profile profile)
        {
            Profile = profile;
        }

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public string fund { get; set; } = string.Empty;

        [DataMember]
        public string grp { get; set; } = string.Empty;

        [DataMember]
        public string IS_EIS { get; set; } = string.Empty;

        [DataMember]
        public string npl { get; set; } = string.Empty;

        [DataMember]
        public string otcurrency { get; set; } = string.Empty;

        [DataMember]
        public string otdesc { get; set; } = string.Empty;

        [DataMember]
        public string otdescOld { get; set; } = string.Empty;

        [DataMember]
        public string otname { get; set; } = string.Empty;

        [DataMember]
        public string otordaddwage { get; set; } = string.Empty;

        [DataMember]
        public string otrate { get; set; } = string.Empty;

        [DataMember]
        public string otstatus { get; set; } = string.Empty;

        [DataMember]
        public string ottype { get; set; } = string.Empty;

        [DataMember]
        public string pcb { get; set; } = string.Empty;

        [DataMember]
        public string pcbfreq { get; set; } = string.Empty;

        [DataMember]
        public Profile Profile { get; set; }

        [DataMember]
        public string proratehiredterminate { get; set; } = string.Empty;

        [DataMember]
        public string sal { get; set; } = string.Empty;

        [DataMember]
        public string sdf { get; set; } = string.Empty;

        [DataMember]
        public string sdfmax { get; set; } = string.Empty;

        [DataMember]
        public string sdfmin { get; set; } = string.Empty;

        [DataMember]
        public string sdfpercent { get; set; } = string.Empty;

        [DataMember]
        public string shiftaveragemonth { get; set; } = string.Empty;

        [DataMember]
        public string socso { get; set; } = string.Empty;

        [DataMember]
        public string tax { get; set; } = string.Empty;

        [DataMember]
        public string voluntary { get; set; } = string.Empty;
    }
}
