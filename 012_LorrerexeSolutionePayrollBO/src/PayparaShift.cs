using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaShift
    {
        /// <summary>A new setting row has a profile of its own, which callers fill in (Profile.Code).</summary>
        public PayparaShift()
        {
            Profile = new Profile();
        }

        public PayparaShift(Profile profile)
        {
            Profile = profile;
        }

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public string baitulmal { get; set; } = string.Empty;

        [DataMember]
        public string fund { get; set; } = string.Empty;

        [DataMember]
        public string grp { get; set; } = string.Empty;

        [DataMember]
        public string IS_EIS { get; set; } = string.Empty;

        [DataMember]
        public string npl { get; set; } = string.Empty;

        [DataMember]
        public string ot { get; set; } = string.Empty;

        [DataMember]
        public string other1 { get; set; } = string.Empty;

        [DataMember]
        public string other2 { get; set; } = string.Empty;

        [DataMember]
        public string other3 { get; set; } = string.Empty;

        [DataMember]
        public string other4 { get; set; } = string.Empty;

        [DataMember]
        public string other5 { get; set; } = string.Empty;

        [DataMember]
        public string pcb { get; set; } = string.Empty;

        [DataMember]
        public string pcbfreq { get; set; } = string.Empty;

        [DataMember]
        public Profile Profile { get; set; }

        [DataMember]
        public string rate { get; set; } = string.Empty;

        [DataMember]
        public string rd { get; set; } = string.Empty;

        [DataMember]
        public string sdf { get; set; } = string.Empty;

        [DataMember]
        public string shiftname { get; set; } = string.Empty;

        [DataMember]
        public string shiftnameOld { get; set; } = string.Empty;

        [DataMember]
        public string shiftstatus { get; set; } = string.Empty;

        [DataMember]
        public string socso { get; set; } = string.Empty;

        [DataMember]
        public string tax { get; set; } = string.Empty;

        [DataMember]
        public string unit { get; set; } = string.Empty;

        [DataMember]
        public string voluntary { get; set; } = string.Empty;
    }
}
