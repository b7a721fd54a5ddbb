/*
 * Carries the password policy settings for a profile as a data contract: the login error count,
 * reuse cycle, minimum characters and letters, expired count, the complexity flags and their
 * message. Every member is a plain get/set pair over a backing field with no validation. Any
 * rules, limits or conversions of the string-typed flags are therefore left to the code that reads
 * these values.
 */
using System.Runtime.Serialization;




namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// User Password Setting.
    /// </summary>
    [DataContract()]
    public class PasswordSetting
    {
        /// <summary>
        /// Starts as an empty string, so ComplexErroMsg is not null until a caller assigns null.
        /// </summary>
        private string m_complexErroMsg = "";
        private Profile m_Profile;
        private int m_LoginErrorCount;
        private int m_ReusePasswordCycle;
        /// <summary>
        /// This setting and the five flags below are strings rather than numbers or bools, and they
        /// default to null. Nothing here parses them, so their accepted format depends on the code
        /// that reads them.
        /// </summary>
        private string m_MinimumPasswordCharacter;
        private string m_IsComplex;
        private string m_HasUpper;
        private string m_HasLower;
        private string m_HasSymbol;
        private string m_HasNumber;

        /// <summary>
        /// Starts at zero, as do the other int settings when they are never set.
        /// </summary>
        private int _PasswordExpiredCount = 0;

        #region " Constructor"
        public PasswordSetting()
        {
            // The parameterless constructor supplies a new Profile so that Profile is not null on
            // a fresh instance.
            m_Profile = new Profile();
        }
        public PasswordSetting(Profile profile)
        {
            // Uses the given profile as it is; this overload does not create one.
            this.m_Profile = profile;
        }
        #endregion

        [DataMember()]
        public string ComplexErroMsg
        {
            get { return m_complexErroMsg; }
            set { m_complexErroMsg = value; }
        }
        [DataMember()]
        public Profile Profile
        {
            get { return m_Profile; }
            set { m_Profile = value; }
        }
        [DataMember()]
        public int LoginErrorCount
        {
            get { return m_LoginErrorCount; }
            set { m_LoginErrorCount = value; }
        }
        [DataMember()]
        public string MinimumPasswordCharacter
        {
            get { return m_MinimumPasswordCharacter; }
            set { m_MinimumPasswordCharacter = value; }
        }
        [DataMember()]
        public int ReusePasswordCycle
        {
            get { return m_ReusePasswordCycle; }
            set { m_ReusePasswordCycle = value; }
        }
        [DataMember()]
        public string HasSymbol
        {
            get { return m_HasSymbol; }
            set { m_HasSymbol = value; }
        }
        [DataMember()]
        public string HasNumber
        {
            get { return m_HasNumber; }
            set { m_HasNumber = value; }
        }
        [DataMember()]
        public string HasLower
        {
            get { return m_HasLower; }
            set { m_HasLower = value; }
        }
        [DataMember()]
        public string HasUpper
        {
            get { return m_HasUpper; }
            set { m_HasUpper = value; }
        }
        [DataMember()]
        public string IsComplex
        {
            get { return m_IsComplex; }
            set { m_IsComplex = value; }
        }

        [DataMember()]
        public int PasswordExpiredCount
        {
            get { return _PasswordExpiredCount; }
            set { _PasswordExpiredCount = value; }
        }
        /// <summary>
        /// Declared next to its property, but it starts at zero and is serialized through
        /// MinLetters like the other members.
        /// </summary>
        private int m_MinLetters = 0;
        [DataMember()]
        public int MinLetters
        {
            get { return m_MinLetters; }
            set { m_MinLetters = value; }
        }
    }
}
