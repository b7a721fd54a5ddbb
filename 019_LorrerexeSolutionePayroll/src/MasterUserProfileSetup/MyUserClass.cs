/*
 * Holds a user's ID and name as two string properties, each starting as an empty string rather
 * than null.
 */
namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public class MyUserClass
    {
        public string USER_ID { get { return _USER_ID; } set { _USER_ID = value; } }
        public string USER_NAME { get { return _USER_NAME; } set { _USER_NAME = value; } }
        private string _USER_ID = string.Empty;
        private string _USER_NAME = string.Empty;
    }
}
