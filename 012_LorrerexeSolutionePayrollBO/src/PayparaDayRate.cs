using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaDayRate
    {
        public PayparaDayRate()
        {
        }

        public PayparaDayRate(Profile profile)
        {
            Profile = profile;
        }

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public string dailyhour { get; set; } = string.Empty;

        [DataMember]
        public string daydesc { get; set; } = string.Empty;

        [DataMember]
        public Profile Profile { get; set; }
    }
}
