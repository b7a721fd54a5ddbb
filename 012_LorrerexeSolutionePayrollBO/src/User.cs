using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract(IsReference = true)]
    public class User
    {
        public User()
        {
        }

        public User(Password password)
        {
            Password.Add(password);
        }

        [DataMember]
        public DateTime AccessDate { get; set; }

        [DataMember]
        public string IsLock { get; set; } = string.Empty;

        [DataMember]
        public List<Password> Password { get; set; } = new List<Password>();

        [DataMember]
        public int PasswordErrorCount { get; set; }

        [DataMember]
        public int PasswordRenewCount { get; set; }

        [DataMember]
        public Profile Profile { get; set; } = new Profile();

        [DataMember]
        public string Role { get; set; } = string.Empty;

        [DataMember]
        public string UserID { get; set; } = string.Empty;
    }
}
