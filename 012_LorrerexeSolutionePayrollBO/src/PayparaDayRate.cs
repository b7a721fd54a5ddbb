using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayparaDayRate
    {
        /// <summary>A new setting row has a profile of its own, which callers fill in (Profile.Code).</summary>
        public PayparaDayRate()
        {
            Profile = new Profile();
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
