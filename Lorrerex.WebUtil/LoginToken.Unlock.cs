namespace Lorrerex.WebUtil
{
    public partial class LoginToken
    {
        /// <summary>
        /// The user's group (GROUP_USER_PROFILE GROUP_ID), as the sign-in put it in PayrollEntity.
        /// </summary>
        public string GroupID
        {
            get { return PayrollEntity.GroupId; }
        }
    }
}
