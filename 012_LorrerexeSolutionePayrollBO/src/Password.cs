/*
 * Holds a user's password value together with its last-change and expiry times as a data contract.
 * Each of the four members is a serialized property that reads and writes its backing field
 * directly, with no checks.
 */
using System;
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Password of a user profile.
    /// </summary>
    [DataContract()]
    public class Password
    {
        private User m_User;
        /// <summary>
        /// LastChange and Expiry stay DateTime.MinValue until a caller assigns them.
        /// </summary>
        private DateTime m_LastChange;
        private DateTime m_Expiry;
        /// <summary>
        /// Starts as an empty string, so Value is not null unless a caller assigns null.
        /// </summary>
        private string m_Value = string.Empty;

        public Password()
        {
            // Creates a User by passing this instance, so a new password always comes with a user
            // object.
            m_User = new User(this);
        }

        public Password(User user)
        {
            // Keeps whatever user the caller passes; this overload does not create one.
            this.m_User = user;
        }

        public Password(string passwordvalue)
        {
            m_User = new User(this);
            this.m_Value = passwordvalue;
        }

        [DataMember()]
        public User User
        {
            get { return m_User; }
            set { m_User = value; }
        }

        [DataMember()]
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        [DataMember()]
        public DateTime LastChange
        {
            get { return m_LastChange; }
            set { m_LastChange = value; }
        }

        [DataMember()]
        public DateTime Expiry
        {
            get { return m_Expiry; }
            set { m_Expiry = value; }
        }
    }
}
