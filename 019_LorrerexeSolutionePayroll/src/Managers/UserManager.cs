/*
 * Builds user and group business objects from data sets returned by service client classes.
 * GetUserInfo maps the first row of the user data into the profile, group-profile and
 * access-profile parts of a UserSetupBO. GetGroupProfileMasterInfo maps the first row of a group
 * lookup into a GroupProfileMaster. Both pass the caller's AccessTokenDB to the service call and
 * rewrap any exception as a plain Exception carrying only its message.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.GroupProfileMasterService;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    public class UserManager
    {
        public UserManager() { }
        #region Public Methods

        /// <summary>
        /// Gets an instance of UserSetupBO.
        /// </summary>
        /// <returns>UserSetupBO</returns>
        public UserSetupBO GetUserInfo(LoginToken loginToken, AccessTokenDB accessToken)
        {
            try
            {
                // instantiate UserSetupBO object
                UserSetupBO user = new UserSetupBO();

                //instantiate adapter
                UserBALClient userAdapter = new UserBALClient();

                // load user data
                DataSet ds = userAdapter.LoadUserData(loginToken.ProfileID, loginToken.PayrollEntity.UserId, accessToken);

                // set data into UserSetupBO
                DataTable dt = ds.Tables[0];

                // With no rows, the new UserSetupBO comes back unfilled rather than null.
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // CustomizeCompany is taken from the EPayrollSession value, not from the data
                    // row.
                    user.Uap.CustomizeCompany = EPayrollSession.Customize_Company;

                    //UserProfile
                    user.Up.USERID = row["USERID"].ToString().Trim();
                    user.Up.USER_NAME = row["USER_NAME"].ToString().Trim();
                    user.Up.USER_PW = row["USER_PW"].ToString().Trim();
                    user.Up.PW_EFF_DATE = (DateTime)row["PW_EFF_DATE"];
                    user.Up.PW_EXPIRY_DATE = (DateTime)row["PW_EXPIRY_DATE"];
                    user.Up.PW_RENEW_COUNT = (Int32)row["PW_RENEW_COUNT"];
                    // Single-character flags map an empty value to '\0' and otherwise keep the
                    // first character; DBNull also converts to an empty string, so a null column
                    // gives '\0' as well.
                    user.Up.ISLOCK = row["ISLOCK"].ToString() == string.Empty ? '\0' : row["ISLOCK"].ToString()[0];
                    user.Up.PW_ERR_COUNT = (Int32)row["PW_ERR_COUNT"];
                    user.Up.USER_CREATE_DATE = (DateTime)row["USER_CREATE_DATE"];
                    // The row indexer yields DBNull rather than null for a missing value, so a
                    // DBNull SUPERVISOR passes this test and becomes an empty string through
                    // ToString.
                    user.Up.SUPERVISOR = row["SUPERVISOR"] == null ? null : row["SUPERVISOR"].ToString().Trim();

                    // This compares against DBNull, so a DBNull ACCESS_DATE maps to DateTime.MinValue.
                    // The other direct casts such as PW_EFF_DATE and LOCK_BASIC still throw
                    // InvalidCastException on DBNull.
                    user.Up.ACCESS_DATE = row["ACCESS_DATE"] != DBNull.Value ? (DateTime)row["ACCESS_DATE"] : default(DateTime);

                    //Group_U_Profile
                    user.Gup.GROUP_ID = row["GROUP_ID"].ToString().Trim();
                    user.Gup.PROFILE_ID = row["PROFILE_ID"].ToString().Trim();
                    user.Gup.IS_ACTIVE = row["IS_ACTIVE"].ToString() == string.Empty ? '\0' : row["IS_ACTIVE"].ToString()[0];
                    user.Gup.USERID = row["USERID"].ToString().Trim();

                    //UserAccessProfile
                    user.Uap.USERID = row["USERID"].ToString().Trim();
                    // EMP_NO, REPORT_WAGEID and REPORTID are set to empty and zero instead of
                    // being read from the row.
                    user.Uap.EMP_NO = string.Empty;
                    user.Uap.WAGE_QUERY = row["WAGE_QUERY"].ToString() == string.Empty ? '\0' : row["WAGE_QUERY"].ToString()[0];
                    user.Uap.REPORT_WAGEID = 0;
                    user.Uap.REPORTID = 0;
                    user.Uap.PROFILE_ID = row["PROFILE_ID"].ToString().Trim();
                    user.Uap.ACCESS_QUERY = row["ACCESS_QUERY"].ToString() == string.Empty ? '\0' : row["ACCESS_QUERY"].ToString()[0];
                    user.Uap.IS_RESTRICT_USRE = row["IS_RESTRICT_USRE"].ToString() == string.Empty ? '\0' : row["IS_RESTRICT_USRE"].ToString()[0];
                    user.Uap.LOCK_BASIC = (bool)row["LOCK_BASIC"];
                    user.Uap.IS_AUTOPROMT_RPT = row["IS_AUTOPROMT_RPT"].ToString() == string.Empty ? '\0' : row["IS_AUTOPROMT_RPT"].ToString()[0];
                    user.Uap.DISABLE_UPDATE_SALARY = row["DISABLE_UPDATE_SALARY"].ToString() == string.Empty ? '\0' : row["DISABLE_UPDATE_SALARY"].ToString()[0];
                    user.Uap.SHOW_AUTOPROMT_BY = row["SHOW_AUTOPROMT_BY"].ToString() == string.Empty ? '\0' : row["SHOW_AUTOPROMT_BY"].ToString()[0];
                    // The test is on the trimmed text, so a DBNull or blank value gives
                    // default(DateTime), while any other value is cast and must already be a
                    // DateTime.
                    user.Uap.IS_SHOW_AGAIN = (row["IS_SHOW_AGAIN"].ToString().Trim() == string.Empty) ? default(DateTime) : (DateTime)row["IS_SHOW_AGAIN"];
                    user.Uap.IS_CLAIM_ADMIN = row["IS_CLAIM_ADMIN"].ToString() == string.Empty ? '\0' : row["IS_CLAIM_ADMIN"].ToString()[0];
                }

                return user;
            }
            catch (Exception ex)
            {
                // Rethrowing as a new Exception keeps only the message; the original exception
                // type and stack trace are not carried over.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Get an instance of GroupProfileMaster
        /// </summary>
        public GroupProfileMaster GetGroupProfileMasterInfo(string groupId, string profileId, AccessTokenDB accessToken)
        {
            try
            {
                // instantiate adapter
                GroupProfileMasterBALClient groupProfileMasterAdapter = new GroupProfileMasterBALClient();
                // Only groupId is sent to the service; profileId plays no part in the lookup and
                // is copied onto the result.
                DataSet ds = groupProfileMasterAdapter.LoadByGroupId(groupId, accessToken);
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        GroupProfileMaster groupXUserProfile = new GroupProfileMaster(); ;
                        groupXUserProfile.Code = row["GROUP_ID"].ToString().Trim();
                        groupXUserProfile.Description = row["DESCRIPTION"].ToString().Trim();
                        groupXUserProfile.Profile = profileId;

                        return groupXUserProfile;
                    }
                }
                // Null when the data set is null, has no tables, or its first table has no rows.
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
