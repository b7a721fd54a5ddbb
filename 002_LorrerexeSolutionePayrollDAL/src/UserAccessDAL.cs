/*
 * Reads and writes per-user access settings held in USER_ACCESS_PROFILE, plus the
 * user-to-department links in USER_DEPARTMENT, through a DbConnect passed in by the caller. Most
 * methods build one SQL text, swap its @ placeholders for dbconn.ParamSyntax, fill the shared
 * param field with keys carrying the same prefix, run the statement on dbconn.dbTrans, and turn a
 * non-empty dbconn.ErrMsg into an exception. Insert and Update assemble their column lists from
 * the Is2FA flag and the CustomizeCompany value, so which optional columns they write depends on
 * the profile object. Reads return DataTable results whose column names come straight from the
 * SELECT aliases, so callers depend on those names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class UserAccessDAL
    {

        /// <summary>
        /// Parameter map of the call in progress. Each method replaces it, and most reset it to
        /// null in finally, so calls on one instance must not overlap or the second would overwrite
        /// the map of the first.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// The same table name is also written literally into every SQL string below, so a rename
        /// has to touch both this constant and those strings.
        /// </summary>
        public const string tablename = "USER_ACCESS_PROFILE";

        /// <summary>
        /// Name of the user-to-department link table, which InsertTableUserDep, LoadUserDepartment
        /// and DeleteUserDepartment also spell out literally in their SQL.
        /// </summary>
        public const string tableUserDep = "USER_DEPARTMENT";

        /// <summary>
        /// Returns the display view of one user's access profile by joining the access-profile,
        /// user, group-membership and group-master tables. It turns stored codes into YES/NO text,
        /// formats dates and trims the query texts. Rows are limited to the given UserID and to
        /// memberships whose PROFILE_ID equals user.Profile.Code. A user with no matching
        /// membership yields an empty table, and a user in several matching groups yields one row
        /// per group, each with that group's DESCRIPTION as USER_ROLE.
        /// </summary>
        public DataTable LoadbyUser(User user, bool ISMCD, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "";
            // Each CASE maps a stored code to display text. WAGE_QUERY has three outcomes: 'Y'
            // gives YES, 'N' gives NO, and anything else, NULL included, gives QUERY. LOCK_BASIC
            // and IS_LEAVE_ADMIN test for '0' and fall through to YES, so a NULL there shows YES
            // because a comparison with NULL is never true. ISLOCK first replaces NULL with 'F',
            // so an unset lock shows NO. An empty EMP_NO shows NIL, while a NULL EMP_NO stays
            // NULL. The alias IS_RESTRICT_USER is read from the column spelled IS_RESTRICT_USRE.
            sqlstr = "SELECT UP.USERID, UP.[USER_NAME],UAP.MODULE_ADMIN, MASKED_NRIC, " +
                "CASE WHEN UAP.WAGE_QUERY = 'Y' THEN 'YES' WHEN UAP.WAGE_QUERY='N' THEN 'NO' ELSE 'QUERY' END WAGE_QUERY, " +
                "CASE WHEN UAP.ACCESS_QUERY ='Y' THEN 'YES' ELSE 'NO' END ACCESS_QUERY, " +
                "CASE WHEN UAP.IS_AUDIT_TRAIL='Y' THEN 'YES' ELSE 'NO' END IS_AUDIT_TRAIL, " +
                "CASE WHEN UAP.IS_RESTRICT_USRE='Y' THEN 'YES' ELSE 'NO' END IS_RESTRICT_USER, " +
                " CASE WHEN UAP.DISABLE_UPDATE_SALARY='Y' THEN 'YES' ELSE 'NO' END DISABLE_UPDATE_SALARY, " +
                "CASE WHEN UAP.LOCK_BASIC='0' THEN 'NO' ELSE 'YES' END LOCK_BASIC, " +
                "CASE WHEN UAP.IS_AUTOPROMT_RPT='Y' THEN 'YES' ELSE 'NO' END IS_AUTOPROMT_RPT, CASE WHEN UAP.IS_LEAVE_ADMIN='0' THEN 'NO' ELSE 'YES' END IS_LEAVE_ADMIN, " +
                "CASE WHEN ISNULL(UP.ISLOCK,'F')='T' THEN 'YES' ELSE 'NO' END ISLOCK, CASE WHEN UAP.EMP_NO='' THEN 'NIL' ELSE UAP.EMP_NO END EMP_NO, CASE WHEN UAP.IS_HIDE_WAGE_ENTRY='Y' THEN 'YES' ELSE 'NO' END IS_HIDE_WAGE_ENTRY, CASE WHEN UAP.IS_HIDE_WAGE_CAREER='Y' THEN 'YES' ELSE 'NO' END IS_HIDE_WAGE_CAREER, UAP.MOBILE_PHONE,UAP.EMAIL_AC_NO,UAP.COUNTRY_CODE_PHONE,UAP.IS_EMS_APPROVAL, ";

            // The extra column ends in a comma, so the next fragment, which starts with
            // IS_ALLOW_API, still forms a valid list. With ISMCD false the result simply has no
            // EDIT_BLIST column.
            if (ISMCD)
            {
                sqlstr += "UAP.EDIT_BLIST,";
            }
            // Date columns use CONVERT style 103, which gives dd/mm/yyyy text, and NULL dates stay
            // NULL. Each query text loses a leading AND, compared case-insensitively through
            // UPPER. SUBSTRING(text,0,4) yields the first three characters, and
            // SUBSTRING(text,4,DATALENGTH(text)) yields everything from the fourth on, because
            // DATALENGTH is never smaller than the character count. For example, "and
            // DEPARTMENT_CODE='X'" becomes " DEPARTMENT_CODE='X'", while text that does not start
            // with AND is returned as stored.
            sqlstr += " CASE WHEN UAP.IS_ALLOW_API='Y' THEN 'YES' ELSE 'NO' END IS_ALLOW_API, " +
                "CONVERT(VARCHAR(20),UP.CANCEL_DATE,103)AS CANCEL_DATE, " +
                "CONVERT(VARCHAR(20),UP.USER_CREATE_DATE,103)AS USER_CREATE_DATE," +
                "CONVERT(VARCHAR(20),UP.ACCESS_DATE,103)AS ACCESS_DATE, " +
                "CONVERT(VARCHAR(20),UP.PW_EFF_DATE,103)AS PW_EFF_DATE," +
                "CONVERT(VARCHAR(20),UP.PW_EXPIRY_DATE,103)AS PW_EXPIRY_DATE," +
                "CONVERT(VARCHAR(20),UP.PW_LAST_CHANGE,103)AS PW_LAST_CHANGE, GPM.[DESCRIPTION] AS USER_ROLE,UP.PW_RENEW_COUNT AS VALIDITY_MONTH, CASE WHEN UPPER(SUBSTRING(UAP.ACCESS_QUERY_TEXT,0,4))='AND' THEN SUBSTRING(UAP.ACCESS_QUERY_TEXT,4,DATALENGTH(UAP.ACCESS_QUERY_TEXT))ELSE UAP.ACCESS_QUERY_TEXT END ACCESS_QUERY_TEXT, CASE WHEN UPPER(SUBSTRING(UAP.WAGE_QUERY_TEXT,0,4))='AND' THEN SUBSTRING(UAP.WAGE_QUERY_TEXT,4,DATALENGTH(UAP.WAGE_QUERY_TEXT)) ELSE UAP.WAGE_QUERY_TEXT END WAGE_QUERY_TEXT FROM USER_ACCESS_PROFILE UAP,User_Profile UP,GROUP_User_Profile GUP,GROUP_PROFILE_MASTER GPM WHERE "+
                "UP.USERID=UAP.USERID "+
                "AND GUP.USERID=UP.USERID "+
                "AND GUP.GROUP_ID=GPM.GROUP_ID " +
                " AND UP.USERID=@UserID " +
                "AND GUP.PROFILE_ID=@Profile_ID";

            // Rewrites every @ in the text to the connection's parameter prefix. The dictionary
            // keys below use the same prefix, so the names line up. This SELECT has no @ apart
            // from its two placeholders, so nothing else changes.
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            // ID
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "UserID" , user.UserID },
                { dbconn.ParamSyntax + "Profile_ID" , user.Profile.Code }
            };

            // UserID comes from user.UserID and Profile_ID from user.Profile.Code, so user.Profile
            // must be set before the call or building the map throws.
            try
            {
                // FillTable runs on dbconn.dbTrans. Afterwards the code trims dbconn.ErrMsg and,
                // when it still holds text, raises an Exception carrying that text.
                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared map whether the fill succeeded or threw, so this call's values
                // do not stay in the instance.
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Stores a prepared query in a user's profile row, chosen by obj.USERID. REPORTYTPE picks
        /// the target: 'W' writes the wage-side trio WAGE_QUERY_TEXT, REPORT_WAGEID and WAGE_QUERY,
        /// and 'U' writes the access-side trio ACCESS_QUERY_TEXT, REPORTID and ACCESS_QUERY. Both
        /// trios are filled from obj.QUERYSTRING, obj.REPORTID and obj.QUERY_TYPE. The same two-way
        /// test appears twice, once for the text and once for the parameters, so a new report type
        /// needs both.
        /// </summary>
        public void UpdateUserAccessProfileFromQueryExpert(ReportCodeM obj, DbConnect dbconn)
        {
            string sqlstr = "";                   

            if (obj.REPORTYTPE == "W")
            {
                sqlstr = "UPDATE USER_ACCESS_PROFILE\r\n" +
                         " SET \r\n" +                        
                          " WAGE_QUERY_TEXT = @WAGE_QUERY_TEXT, \r\n" +
                          " REPORT_WAGEID=@REPORT_WAGEID,\r\n" +
                          " WAGE_QUERY=@WAGE_QUERY\r\n" +
                          " WHERE USERID=@USERID";
            }
            if (obj.REPORTYTPE == "U")
            {
                sqlstr = "UPDATE USER_ACCESS_PROFILE\r\n" +
                          " SET \r\n" +
                          " ACCESS_QUERY_TEXT = @ACCESS_QUERY_TEXT, \r\n" +
                          " REPORTID=@REPORTID,\r\n" +
                          " ACCESS_QUERY=@ACCESS_QUERY\r\n" +
                          " WHERE USERID=@USERID";
            }
            // Only the chosen branch's placeholders contain @, so the Replace changes exactly
            // those names.
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            // The parameter keys must match the placeholders of the branch chosen above; both
            // depend on the same REPORTYTPE value.
            if (obj.REPORTYTPE == "W")
            {
                param = new Dictionary<string, object>
              {
                   { dbconn.ParamSyntax + "WAGE_QUERY_TEXT" , obj.QUERYSTRING },
                  { dbconn.ParamSyntax + "REPORT_WAGEID" , obj.REPORTID },
                   { dbconn.ParamSyntax + "WAGE_QUERY" , obj.QUERY_TYPE },
                  { dbconn.ParamSyntax + "USERID" , obj.USERID }
              };
            }

            if (obj.REPORTYTPE == "U")
            {
                param = new Dictionary<string, object>
                      {
                        { dbconn.ParamSyntax + "ACCESS_QUERY_TEXT" , obj.QUERYSTRING },
                        { dbconn.ParamSyntax + "REPORTID" , obj.REPORTID },
                         { dbconn.ParamSyntax + "ACCESS_QUERY" , obj.QUERY_TYPE },
                        { dbconn.ParamSyntax + "USERID" , obj.USERID }
                };
            }
            
            try
            {
                // The method does not inspect how many rows changed. A USERID with no profile row
                // leaves the table unchanged and returns normally unless ErrMsg is set.
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Returns both stored query texts, WAGE_QUERY_TEXT and ACCESS_QUERY_TEXT, for obj.USERID,
        /// and only obj.USERID is read from obj. Unlike LoadbyUser, the texts come back without a
        /// leading AND stripped. There is no finally block here, so param stays filled after the
        /// method returns.
        /// </summary>
        public DataTable GetUserAccessQuery(ReportCodeM obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT WAGE_QUERY_TEXT,ACCESS_QUERY_TEXT FROM USER_ACCESS_PROFILE WHERE USERID = @USERID";
            

            try
            {
              
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , obj.USERID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Writes obj.IS_SHOW_AGAIN for one user exactly as given. Insert instead stores
        /// DateTime.MinValue as NULL, and Update always writes NULL, so all three methods affect
        /// the stored value.
        /// </summary>
        public void UpdateIsShowAgainByUserID(UserSetupBO obj, DbConnect dbconn)
        {
            string sqlstr = "";
            sqlstr = "UPDATE USER_ACCESS_PROFILE SET IS_SHOW_AGAIN=@IS_SHOW_AGAIN WHERE USERID=@USERID";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                 { dbconn.ParamSyntax + "IS_SHOW_AGAIN" , obj.IS_SHOW_AGAIN },
                { dbconn.ParamSyntax + "USERID" , obj.USERID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Removes only the user's access-profile row; DeleteUserDepartment removes the user's
        /// USER_DEPARTMENT links separately.
        /// </summary>
        public void DeleteUser(string UserID, DbConnect dbconn)
        {
            // DELETE without FROM is valid T-SQL and removes every row whose USERID matches.
            string sqlstr = "DELETE USER_ACCESS_PROFILE WHERE USERID =@USERID";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID" , UserID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns the IS_CLAIM_ADMIN column of the user's profile row, which gives one row or
        /// none, for the caller to read.
        /// </summary>
        public DataTable GetEnabledAutoCreated(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT IS_CLAIM_ADMIN FROM USER_ACCESS_PROFILE WHERE USERID = @USERID";


            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                // This FillTable overload takes dt by ref, unlike the one used in LoadbyUser, and
                // the method returns whatever dt refers to after the call.
                dbconn.FillTable(sqlstr, dbconn.dbTrans,ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Creates one access-profile row from a UserAccessProfile. The column list and the VALUES
        /// list are built side by side from the same three conditions, so the nth column pairs with
        /// the nth value. Any edit must be made to both halves at the same position.
        /// </summary>
        public void Insert(UserAccessProfile obj,DbConnect dbconn)
        {
          
            // The base statement has 21 columns. Is2FA adds the three phone and email columns
            // after MASKED_NRIC. CustomizeCompany adds one of three groups after
            // IS_HIDE_WAGE_CAREER: the three IS_ENABLE_ flags, the two EDIT_ columns, or
            // USER_ID_MAPCODE; any other value adds none. For example, Is2FA true with the EDIT_
            // group gives 21 + 3 + 2 = 26 columns and 26 values. The IS_ENABLE_ columns take
            // placeholders named @ENABLE_..., which match the dictionary keys.
            string sqlstr = "INSERT INTO USER_ACCESS_PROFILE\r\n" +
		                            " ([USERID], \r\n" +
		                            " [EMP_NO], \r\n" +
		                            " [WAGE_QUERY], \r\n" +
		                            " [REPORTID], \r\n" +
		                            " [REPORT_WAGEID], \r\n" +
		                            " [PROFILE_ID], \r\n" +
		                            " [ACCESS_QUERY], \r\n" +
		                            " [IS_RESTRICT_USRE], \r\n" +
		                            " [LOCK_BASIC], \r\n" +
		                            " [IS_AUTOPROMT_RPT], \r\n" +
		                            " [DISABLE_UPDATE_SALARY], \r\n" +
		                            " [SHOW_AUTOPROMT_BY], \r\n" +
		                            " [IS_SHOW_AGAIN], \r\n" +
		                            " [MODULE_ADMIN],MASKED_NRIC, " + ((obj.Is2FA) ? "[MOBILE_PHONE],[COUNTRY_CODE_PHONE],[EMAIL_AC_NO]," : "") + "\r\n" +
		                            " [IS_HIDE_WAGE_ENTRY], \r\n" +
                                    " [IS_ALLOW_API],[IS_HIDE_WAGE_CAREER], " +  ((obj.CustomizeCompany == "MELRETRA") ? "[IS_ENABLE_SFTP],[IS_ENABLE_PAYSLIP_XML],[IS_ENABLE_IRAS_XML]," : "")
                                                            + ((obj.CustomizeCompany == "LORREVEX") ? "[EDIT_BLIST],[EDIT_EFFPAYMENT]," : "")                                                            
                                                            + ((obj.CustomizeCompany == "MELRARA") ? "[USER_ID_MAPCODE]," : "") + "\r\n" +
                                    " [IS_CLAIM_ADMIN],IS_EMS_APPROVAL,  [IS_LOCK_HIDE_WAGE_QUERY]) \r\n" +
                               " VALUES (@USERID, \r\n" +
		                            " @EMP_NO, \r\n" +
		                            " @WAGE_QUERY, \r\n" +
		                            " @REPORTID, \r\n" +
		                            " @REPORT_WAGEID, \r\n" +
		                            " @PROFILE_ID, \r\n" +
		                            " @ACCESS_QUERY, \r\n" +
		                            " @IS_RESTRICT_USRE, \r\n" +
		                            " @LOCK_BASIC, \r\n" +
		                            " @IS_AUTOPROMT_RPT, \r\n" +
		                            " @DISABLE_UPDATE_SALARY, \r\n" +
		                            " @SHOW_AUTOPROMT_BY, \r\n" +
		                            " @IS_SHOW_AGAIN, \r\n" +
		                            " @MODULE_ADMIN, @MASKED_NRIC," + ((obj.Is2FA) ? "@MOBILE_PHONE,@COUNTRY_CODE_PHONE,@EMAIL_AC_NO," : "") + "\r\n" +
		                            " @IS_HIDE_WAGE_ENTRY,\r\n" +
                                    " @IS_ALLOW_API,@IS_HIDE_WAGE_CAREER," + ((obj.CustomizeCompany == "MELRETRA") ? "@ENABLE_SFTP,@ENABLE_PAYSLIP_XML,@ENABLE_IRAS_XML," : "")
                                                            + ((obj.CustomizeCompany == "LORREVEX") ? "@EDIT_BLIST,@EDIT_EFFPAYMENT,": "") 
                                                            + ((obj.CustomizeCompany == "MELRARA") ? "@USER_ID_MAPCODE," : "") + "\r\n" +
                                    " @IS_CLAIM_ADMIN,@IS_EMS_APPROVAL, @IS_LOCK_HIDE_WAGE_QUERY) ";
                                    
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            // The map always carries all 29 values, whatever Is2FA or CustomizeCompany hold, so
            // only the SQL text decides which ones are used. MASKED_NRIC is stored as 'T' or 'F'
            // from IsMaskedByUserId. IS_SHOW_AGAIN is left out here and added below, because
            // Dictionary.Add throws on a duplicate key.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID" , obj.USERID },
                { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO },
                { dbconn.ParamSyntax + "WAGE_QUERY" , obj.WAGE_QUERY },
                { dbconn.ParamSyntax + "REPORTID" , obj.REPORTID },
                { dbconn.ParamSyntax + "REPORT_WAGEID" , obj.REPORT_WAGEID },
                { dbconn.ParamSyntax + "PROFILE_ID" , obj.PROFILE_ID },
                { dbconn.ParamSyntax + "ACCESS_QUERY" , obj.ACCESS_QUERY },
                { dbconn.ParamSyntax + "IS_RESTRICT_USRE" , obj.IS_RESTRICT_USRE },
                { dbconn.ParamSyntax + "LOCK_BASIC" , obj.LOCK_BASIC },
                { dbconn.ParamSyntax + "IS_AUTOPROMT_RPT" , obj.IS_AUTOPROMT_RPT },
                { dbconn.ParamSyntax + "DISABLE_UPDATE_SALARY" , obj.DISABLE_UPDATE_SALARY },
                { dbconn.ParamSyntax + "SHOW_AUTOPROMT_BY" , obj.SHOW_AUTOPROMT_BY },
                { dbconn.ParamSyntax + "MODULE_ADMIN" , obj.MODULE_ADMIN },
                { dbconn.ParamSyntax + "MASKED_NRIC", (obj.IsMaskedByUserId) ? "T" : "F"  },
                { dbconn.ParamSyntax + "IS_CLAIM_ADMIN" , obj.IS_CLAIM_ADMIN },
                { dbconn.ParamSyntax + "EDIT_BLIST" , obj.EditBlackList },
                { dbconn.ParamSyntax + "EDIT_EFFPAYMENT" , obj.EditEffectedPayment },
                { dbconn.ParamSyntax + "ENABLE_SFTP" , obj.IsEnableSFTPTransfer },
                { dbconn.ParamSyntax + "ENABLE_PAYSLIP_XML" , obj.IsEnablePayslipXML },
                { dbconn.ParamSyntax + "ENABLE_IRAS_XML" , obj.IsEnableIRASXML },
                { dbconn.ParamSyntax + "IS_HIDE_WAGE_ENTRY" , obj.IsEnabledDataEntryInModifyWithHideWage },
                { dbconn.ParamSyntax + "IS_HIDE_WAGE_CAREER" , obj.IsEnableDataEntryCareer },
                { dbconn.ParamSyntax + "IS_ALLOW_API" , obj.IsAllowApiSubmission },
                { dbconn.ParamSyntax + "MOBILE_PHONE" , obj.MobileNumber },
                { dbconn.ParamSyntax + "COUNTRY_CODE_PHONE" , obj.CountryCodeMobile },
                { dbconn.ParamSyntax + "EMAIL_AC_NO" , obj.Email },
                { dbconn.ParamSyntax + "IS_EMS_APPROVAL" , obj.IsEmsApprovalAdmin },
                { dbconn.ParamSyntax + "USER_ID_MAPCODE" , obj.UserIdMapCode },
                { dbconn.ParamSyntax + "IS_LOCK_HIDE_WAGE_QUERY" , obj.IsLockHideWageQuery }
            };
           

            try
            {
                // DateTime.MinValue marks an unset date and is stored as NULL; any other value is
                // stored as given.
                if (obj.IS_SHOW_AGAIN == DateTime.MinValue)
                {

                    param.Add(dbconn.ParamSyntax + "IS_SHOW_AGAIN", DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "IS_SHOW_AGAIN", obj.IS_SHOW_AGAIN);
                }
               

                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Overwrites the settings of the row chosen by obj.USERID, following the same
        /// optional-column rules as Insert but in SET form, with the Is2FA columns placed after the
        /// company group. REPORTID, REPORT_WAGEID and the two query texts are not in the SET list,
        /// so a save keeps them as they were.
        /// </summary>
        public void Update(UserAccessProfile obj, DbConnect dbconn)
        {

            // Each optional fragment ends in a comma and the fixed tail starts with
            // IS_CLAIM_ADMIN, so the SET list stays valid whichever fragments are present. USERID
            // appears only in the WHERE clause, so this method never changes a profile's key.
            string sqlstr = "UPDATE USER_ACCESS_PROFILE SET EMP_NO=@EMP_NO, \r\n" +
                             " WAGE_QUERY=@WAGE_QUERY, \r\n" +
                             " ACCESS_QUERY=@ACCESS_QUERY, \r\n" +
                             " PROFILE_ID=@PROFILE_ID, \r\n" +
                             " IS_RESTRICT_USRE=@IS_RESTRICT_USRE, \r\n" +
                             " LOCK_BASIC=@LOCK_BASIC, \r\n" +
                             " IS_AUTOPROMT_RPT=@IS_AUTOPROMT_RPT, \r\n" +
                             " DISABLE_UPDATE_SALARY=@DISABLE_UPDATE_SALARY, \r\n" +
                             " SHOW_AUTOPROMT_BY=@SHOW_AUTOPROMT_BY, \r\n" +
                             " IS_HIDE_WAGE_ENTRY=@IS_HIDE_WAGE_ENTRY,\r\n" +
                             " IS_ALLOW_API=@IS_ALLOW_API,\r\n" +
                             " IS_SHOW_AGAIN=@IS_SHOW_AGAIN, " + ((obj.CustomizeCompany == "MELRETRA") ? "IS_ENABLE_SFTP=@ENABLE_SFTP,IS_ENABLE_PAYSLIP_XML=@ENABLE_PAYSLIP_XML,IS_ENABLE_IRAS_XML=@ENABLE_IRAS_XML," : "")
                                                            + ((obj.CustomizeCompany == "LORREVEX") ? "EDIT_BLIST=@EDIT_BLIST,EDIT_EFFPAYMENT=@EDIT_EFFPAYMENT,": "") 
                                                            + ((obj.CustomizeCompany == "MELRARA") ? "USER_ID_MAPCODE=@USER_ID_MAPCODE," : "")
                                                            + ((obj.Is2FA) ? "MOBILE_PHONE=@MOBILE_PHONE,COUNTRY_CODE_PHONE=@COUNTRY_CODE_PHONE,EMAIL_AC_NO=@EMAIL_AC_NO," : "") + "\r\n" +
                             " IS_CLAIM_ADMIN = @IS_CLAIM_ADMIN,\r\n" +
                             " MODULE_ADMIN =@MODULE_ADMIN,MASKED_NRIC=@MASKED_NRIC,IS_HIDE_WAGE_CAREER=@IS_HIDE_WAGE_CAREER,IS_EMS_APPROVAL=@IS_EMS_APPROVAL,\r\n" +
                             " IS_LOCK_HIDE_WAGE_QUERY = @IS_LOCK_HIDE_WAGE_QUERY\r\n" +
                             " WHERE USERID=@USERID";

            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            // Carries the same 29 keys as Insert, listed in a different order, again without
            // IS_SHOW_AGAIN, so the Add below does not meet a duplicate key.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID" , obj.USERID },
                { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO },
                { dbconn.ParamSyntax + "WAGE_QUERY" , obj.WAGE_QUERY },
                 { dbconn.ParamSyntax + "MODULE_ADMIN" , obj.MODULE_ADMIN },
                { dbconn.ParamSyntax + "MASKED_NRIC", (obj.IsMaskedByUserId) ? "T" : "F"  },
                { dbconn.ParamSyntax + "IS_CLAIM_ADMIN" , obj.IS_CLAIM_ADMIN },
                { dbconn.ParamSyntax + "PROFILE_ID" , obj.PROFILE_ID },
                { dbconn.ParamSyntax + "ACCESS_QUERY" , obj.ACCESS_QUERY },
                { dbconn.ParamSyntax + "IS_RESTRICT_USRE" , obj.IS_RESTRICT_USRE },
                { dbconn.ParamSyntax + "LOCK_BASIC" , obj.LOCK_BASIC },
                { dbconn.ParamSyntax + "IS_AUTOPROMT_RPT" , obj.IS_AUTOPROMT_RPT },
                { dbconn.ParamSyntax + "DISABLE_UPDATE_SALARY" , obj.DISABLE_UPDATE_SALARY },
                { dbconn.ParamSyntax + "SHOW_AUTOPROMT_BY" , obj.SHOW_AUTOPROMT_BY },
                { dbconn.ParamSyntax + "ENABLE_SFTP" , obj.IsEnableSFTPTransfer },
                { dbconn.ParamSyntax + "ENABLE_PAYSLIP_XML" , obj.IsEnablePayslipXML },
                { dbconn.ParamSyntax + "ENABLE_IRAS_XML" , obj.IsEnableIRASXML },
                { dbconn.ParamSyntax + "EDIT_BLIST" , obj.EditBlackList },
                { dbconn.ParamSyntax + "EDIT_EFFPAYMENT" , obj.EditEffectedPayment },
                { dbconn.ParamSyntax + "IS_HIDE_WAGE_ENTRY" , obj.IsEnabledDataEntryInModifyWithHideWage },
                { dbconn.ParamSyntax + "IS_HIDE_WAGE_CAREER" , obj.IsEnableDataEntryCareer },
                { dbconn.ParamSyntax + "IS_ALLOW_API" , obj.IsAllowApiSubmission },
                { dbconn.ParamSyntax + "MOBILE_PHONE" , obj.MobileNumber },
                { dbconn.ParamSyntax + "COUNTRY_CODE_PHONE" , obj.CountryCodeMobile },
                { dbconn.ParamSyntax + "EMAIL_AC_NO" , obj.Email },
                { dbconn.ParamSyntax + "IS_EMS_APPROVAL" , obj.IsEmsApprovalAdmin },
                { dbconn.ParamSyntax + "USER_ID_MAPCODE" , obj.UserIdMapCode },
                { dbconn.ParamSyntax + "IS_LOCK_HIDE_WAGE_QUERY" , obj.IsLockHideWageQuery }
            };

            try
            {
                    // NULL is written to IS_SHOW_AGAIN on every update, so whatever date the row
                    // held is cleared each time the profile is saved.
                    param.Add(dbconn.ParamSyntax + "IS_SHOW_AGAIN", DBNull.Value);

                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Finds other users tied to the same EMP_NO, skipping UserID itself, so an empty table
        /// means no other profile holds that employee number. Under the default ANSI_NULLS setting,
        /// an EmpNo of NULL matches nothing, because EMP_NO = NULL is never true.
        /// </summary>
        public DataTable LoadDataByEmpNo(string EmpNo, string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT USERID FROM USER_ACCESS_PROFILE WHERE EMP_NO = @EMP_NO  AND USERID <>@USERID";


            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMP_NO" , EmpNo },
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public DataTable GetSessionIDByUserID(DbConnect dbconn, Dictionary<string, object> param)
        {
            // The database name is wrapped in brackets with each ] doubled, following T-SQL
            // identifier quoting, so "a]b" becomes [a]]b]. SET NOCOUNT ON keeps the UPDATE's
            // row-count message out of the results, so the fill receives the SELECT's rows.
            // Because the UPDATE runs first, the returned LASTACTIVEDATETIME already shows the
            // refresh.
            string qry = "SET NOCOUNT ON;\n" +
"\n" +
"UPDATE [" + param["DefaultCompany"]?.ToString()?.Replace("]", "]]") + "].[dbo].[USER_SESSION] SET LASTACTIVEDATETIME = GETDATE() WHERE USERID =  @USERID " +
" AND ISACTIVE = 'Y' AND [DATABASE] = @Company;\n" +
"SELECT * FROM [" + param["DefaultCompany"]?.ToString()?.Replace("]", "]]") + "].[dbo].[USER_SESSION] WHERE USERID = @USERID AND ISACTIVE = 'Y' AND [DATABASE] = @Company\n" +
"\n" +
"SET NOCOUNT OFF;";
            DataTable dt = new DataTable();
            dbconn.FillTable(qry, false, ref dt, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                throw new Exception(dbconn.ErrMsg.Trim());

            return dt;
        }

        /// <summary>
        /// Writes both query ids and both query texts for obj.USERID in one statement.
        /// UpdateUserAccessProfileFromQueryExpert writes only one side, and Update leaves all four
        /// columns alone.
        /// </summary>
        public void UpdateQueryAccessIDAndWageAccessID(UserAccessProfile obj, DbConnect dbconn)
        {
            // The placeholder names differ from the columns: @AssessQueryID fills REPORTID from
            // obj.REPORTID, and @WageQueryId fills REPORT_WAGEID from obj.REPORT_WAGEID. The texts
            // are stored as given; the leading-AND trimming happens only when LoadbyUser reads
            // them.
            string sqlstr = "UPDATE USER_ACCESS_PROFILE SET REPORTID =@AssessQueryID, \r\n" +
                                " REPORT_WAGEID=@WageQueryId, \r\n" +
                                " ACCESS_QUERY_TEXT = @ACCESS_QUERY_TEXT, \r\n" +
                                " WAGE_QUERY_TEXT = @WAGE_QUERY_TEXT WHERE USERID=@USERID";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "AssessQueryID" , obj.REPORTID },
                { dbconn.ParamSyntax + "WageQueryId" , obj.REPORT_WAGEID },
                { dbconn.ParamSyntax + "ACCESS_QUERY_TEXT" , obj.ACCESS_QUERY_TEXT },
                { dbconn.ParamSyntax + "WAGE_QUERY_TEXT" , obj.WAGE_QUERY_TEXT },
                { dbconn.ParamSyntax + "USERID" , obj.USERID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Lists each user whose SUPERVISOR value equals the given id, with that user's REPORTID
        /// and ACCESS_QUERY. Users without an access-profile row drop out because the join requires
        /// matching USERIDs.
        /// </summary>
        public DataTable LoadDataBySupervisour(string SuperVisour, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT UP.USERID,REPORTID,UAP.ACCESS_QUERY FROM USER_PROFILE UP,USER_ACCESS_PROFILE UAP WHERE SUPERVISOR = @USERID \r\n" +
                            " AND UP.USERID = UAP.USERID ";
            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , SuperVisour }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the same columns as LoadDataBySupervisour plus IS_HIDE_WAGE_CAREER, for one
        /// user. A user missing either the user-profile or the access-profile row gives an empty
        /// table.
        /// </summary>
        public DataTable LoadDataByUser(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT UP.USERID,REPORTID,UAP.ACCESS_QUERY,UAP.IS_HIDE_WAGE_CAREER FROM USER_PROFILE UP,USER_ACCESS_PROFILE UAP WHERE UP.USERID = @USERID \r\n" +
                            " AND UP.USERID = UAP.USERID";

            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the user's EDIT_BLIST value. Insert and Update write this column only when
        /// CustomizeCompany selects the EDIT_ group.
        /// </summary>
        public DataTable LoadIsBlackList(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT EDIT_BLIST FROM USER_ACCESS_PROFILE WHERE USERID = @USERID ";

            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the user's EDIT_EFFPAYMENT value, which Insert and Update also write only for
        /// the CustomizeCompany value that adds the EDIT_ group.
        /// </summary>
        public DataTable LoadIsEffPayment(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT EDIT_EFFPAYMENT FROM USER_ACCESS_PROFILE WHERE USERID = @USERID ";

            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Changes only the PROFILE_ID of the user's access-profile row. LoadbyUser filters on
        /// GROUP_User_Profile.PROFILE_ID, not on this column, so changing it does not change which
        /// rows LoadbyUser returns.
        /// </summary>
        public void UpdateProfileID(string ProfileId, string UserID, DbConnect dbconn)
        {
            string sqlstr = "UPDATE USER_ACCESS_PROFILE SET PROFILE_ID=@PROFILE_ID WHERE USERID=@USERID";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PROFILE_ID" , ProfileId },
                { dbconn.ParamSyntax + "USERID" , UserID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Finds access-query criteria that limit the profile linked to EmpNo to one department. It
        /// joins that access profile to the type 'U' report headers owned by the same USERID, then
        /// to detail rows whose criterion is EMPLOYEE.DEPARTMENT_CODE with the value OldDepartment.
        /// Each row gives the detail ID, its REPORTID, the matched value and the profile's
        /// ACCESS_QUERY flag.
        /// </summary>
        public DataTable GetUserAccess(string UserID, string EmpNo, string OldDepartment,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Reports are linked to the profile through RM.USERID rather than UAP.REPORTID, so
            // every 'U' report the user owns is searched, not just the one set as the profile's
            // REPORTID.
            string sqlstr = "SELECT RD.ID,RD.REPORTID,FIELDVALUE,ACCESS_QUERY FROM REPORTDETAIL RD,REPORTMAIN RM,USER_ACCESS_PROFILE UAP \r\n" +
                            " WHERE UAP.USERID = RM.USERID \r\n" +
                            " AND RD.REPORTID = RM.REPORTID  \r\n" +
                            " AND RM.REPORTTYPE = 'U' \r\n" +
                            " AND TABLENAME = 'EMPLOYEE' \r\n" +
                            " AND COLUMNNAME ='DEPARTMENT_CODE' \r\n" +
                            " AND UAP.EMP_NO =@EMP_NO \r\n" +
                            " AND RD.FIELDVALUE = @FIELDVALUE";
            try
            {
                
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EMP_NO" , EmpNo },
                    { dbconn.ParamSyntax + "FIELDVALUE" , OldDepartment }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Writes QueryString as ACCESS_QUERY_TEXT on every profile whose REPORTID equals ReportID,
        /// so all users sharing one access report get the same text in one statement. When no
        /// profile matches, nothing changes and no error is raised here.
        /// </summary>
        public void UpdateAccessQueryByReportID(string QueryString ,int ReportID, DbConnect dbconn)
        {
            string sqlstr = "";

            sqlstr = "UPDATE USER_ACCESS_PROFILE\r\n" +
                      " SET \r\n" +
                      " ACCESS_QUERY_TEXT = @ACCESS_QUERY_TEXT WHERE \r\n" +
                      " REPORTID=@REPORTID ";

            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                  { dbconn.ParamSyntax + "ACCESS_QUERY_TEXT" , QueryString },
                  { dbconn.ParamSyntax + "REPORTID" , ReportID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Adds one department link row with its DEP_SEQ value. The method itself does not check
        /// whether the same user and department are already linked.
        /// </summary>
        public void InsertTableUserDep(string UserID, string Department, int DepSeq, DbConnect dbconn)
        {

            string sqlstr = "INSERT INTO USER_DEPARTMENT\r\n" +
                                    " ([USERID], \r\n" +
                                    " [DEPARTMENT_CODE],[DEP_SEQ])  \r\n" +
                               " VALUES (@USERID, \r\n" +
                                   " @DEPARTMENT_CODE,@DEP_SEQ) ";
           

            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID" , UserID },
                { dbconn.ParamSyntax + "DEPARTMENT_CODE" , Department },
                { dbconn.ParamSyntax + "DEP_SEQ" , DepSeq }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Lists the user's departments, taking descriptions from CODE entries of CATEGORY 'DEP'.
        /// Links to codes that are missing, or whose ISACTIVE is not 1, are left out, so the result
        /// can have fewer rows than USER_DEPARTMENT holds for the user. There is no ORDER BY, so
        /// the row order is not guaranteed; DEP_SEQ is returned so the caller can sort.
        /// </summary>
        public DataTable LoadUserDepartment(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT USER_DEPARTMENT.DEPARTMENT_CODE,CODE.[DESC] AS DEPARTMENT_DESC,USER_DEPARTMENT.DEP_SEQ FROM USER_DEPARTMENT,CODE\r\n" +
                            " WHERE CODE.CODE = USER_DEPARTMENT.DEPARTMENT_CODE \r\n" +
                            " AND CODE.ISACTIVE = 1\r\n" +
                            " AND CATEGORY = 'DEP' AND USER_DEPARTMENT.USERID=@USERID";
            
            try
            {
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Removes all department links for the user in one statement and returns the links it
        /// removed. Running it for a user with no links affects no rows and does not raise an error.
        /// </summary>
        public DataTable DeleteUserDepartment(string UserID, DbConnect dbconn)
        {
            string sqlstr = "DELETE USER_DEPARTMENT WHERE USERID =@USERID";
            sqlstr = sqlstr.Replace("@", dbconn.ParamSyntax);
            DataTable dt = new DataTable();

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "USERID" , UserID }
            };
            try
            {
                // The SELECT runs before the DELETE, on the same transaction and with the same
                // parameter map, so the table captures the rows about to be removed; swapping the
                // two calls would return an empty table.
                dbconn.FillTable("SELECT * FROM USER_DEPARTMENT WHERE USERID =@USERID".Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, dt, param);
                dbconn.ExecuteNonQuery(sqlstr, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the user's REPORTID only while ACCESS_QUERY is 'Y'. A user whose access query is
        /// off, or who has no profile row, gives an empty table.
        /// </summary>
        public DataTable LoadReportIDbyUser(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT REPORTID FROM USER_ACCESS_PROFILE WHERE USERID = @USERID AND ACCESS_QUERY= 'Y';";


            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the user's USER_ID_MAPCODE, a column that Insert and Update write only for the
        /// CustomizeCompany value that adds it.
        /// </summary>
        public DataTable LoadUserIDMapcodeByUser(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sqlstr = "SELECT USER_ID_MAPCODE FROM USER_ACCESS_PROFILE WHERE USERID = @USERID";


            try
            {

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID" , UserID }
                };

                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
