/*
 * Reads and writes the per-group, per-profile permission rows of GROUP_PROFILE_DETAILS and the
 * audit page rows of AUDITPAGE. Reads return DataTables, and inserts and deletes return nothing.
 * Every method follows one pattern. It writes the SQL with '@' placeholders and swaps each '@' for
 * the connection's ParamSyntax. It fills the shared param dictionary with keys built from the same
 * prefix, runs the statement on dbconn with dbconn.dbTrans, and turns any non-blank dbconn.ErrMsg
 * into an Exception. The param field is set at the start of each call and cleared in finally, so
 * nothing carries from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no connection of its own; each method receives the DbConnect to use from its caller.
    /// </summary>
    public class GroupProfileDetailDAL
    {
        /// <summary>
        /// Maps parameter names to values for the statement being run. Each method rebuilds it and
        /// sets it back to null in its finally block.
        /// </summary>
        private Dictionary<string, Object> param;
        /// <summary>
        /// Names the main table this class works on. The SQL text below spells the table name out
        /// rather than reading this constant.
        /// </summary>
        public const string tablename = "GROUP_PROFILE_DETAILS";

        public GroupProfileDetailDAL()
        {
        }

        /// <summary>
        /// Method to Load Data Table from DB by User object
        /// </summary>
        /// <param name="user"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadbyUser(User user, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Joins the detail rows to GROUP_User_Profile on GROUP_ID, so the result holds the
            // permissions of every group linked to the user under the given profile. Each ALLOW_
            // flag becomes text: 'T' gives 'Yes', and any other value, NULL included, gives 'No'.
            // SrNo numbers the result rows from 1.
            string sql = " SELECT ROW_NUMBER() OVER(ORDER BY GUP.USERID) AS 'SrNo', GPD.WORD, CASE WHEN GPD.ALLOW_ADD = 'T' THEN 'Yes' ELSE 'No' END ALLOW_ADD, CASE WHEN GPD.ALLOW_EDIT = 'T' THEN 'Yes' ELSE 'No' END ALLOW_EDIT, CASE WHEN GPD.ALLOW_VIEW = 'T' THEN 'Yes' ELSE 'No' END ALLOW_VIEW,CASE WHEN GPD.ALLOW_DELETE = 'T' THEN 'Yes' ELSE 'No' END ALLOW_DELETE FROM GROUP_PROFILE_DETAILS GPD, GROUP_User_Profile GUP WHERE GUP.GROUP_ID=GPD.GROUP_ID AND GUP.USERID=@UserID AND GUP.PROFILE_ID=@Profile_ID";
            // Replaces every '@' in the text, so the SQL must hold no '@' other than its
            // placeholders. With a ParamSyntax of ':', for example, '@UserID' becomes ':UserID',
            // which matches the dictionary key built below.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "UserID", user.UserID);
            // The profile value comes from user.Profile.Code, so user.Profile must be set before
            // this call.
            param.Add(dbconn.ParamSyntax + "Profile_ID", user.Profile.Code);

            try
            {
                // Fills dttemp in place. The table takes its column names from the SELECT aliases,
                // such as SrNo and ALLOW_ADD.
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                // A failed statement shows up as text in dbconn.ErrMsg, which is checked after the
                // call and thrown as an Exception carrying that message.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            // When no rows match, the result is an empty table rather than null.
            return dttemp;
        }

        /// <summary>
        /// Method to Delete By profile code
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Delete(Code obj, DbConnect dbconn)
        {
            // Removes the detail rows of the profile in every group. The overload below that takes
            // a GroupProfileDetail narrows the delete to one group.
            string sql = @"DELETE FROM GROUP_PROFILE_DETAILS
WHERE
[PROFILE_ID] = @PROFILE_ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // The profile key is read from the CODE member of the Code object.
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.CODE);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Method to Load Data Table from DB by Profile ID and Group id objects
        /// </summary>
        /// <param name="GroupID"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadByGroupIDAndProfileID(string GroupID, string ProfileID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Returns the four ALLOW_ columns plus PARENT_ID, NODE_ID and WORD for one group
            // within one profile. Load below selects every column for the same filter.
            string sql = " SELECT ALLOW_ADD,ALLOW_EDIT,ALLOW_VIEW,ALLOW_DELETE,PARENT_ID,NODE_ID,WORD \r\n FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @GroupID AND PROFILE_ID = @ProfileID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GroupID", GroupID);
            param.Add(dbconn.ParamSyntax + "ProfileID", ProfileID);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dttemp;
        }

        /// <summary>
        /// Method to Load Data Table from DB by Group ID
        /// </summary>
        /// <param name="GroupID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadByGroupID(string GroupID,  DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Selects the same columns as LoadByGroupIDAndProfileID but does not filter by
            // profile, so the group's rows under every profile come back.
            string sql = " SELECT ALLOW_ADD,ALLOW_EDIT,ALLOW_VIEW,ALLOW_DELETE,PARENT_ID,NODE_ID,WORD \r\n FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @GroupID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GroupID", GroupID);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dttemp;
        } 

        /// <summary>
        /// Writes one detail row, taking every column value from the GroupProfileDetail; nothing is
        /// defaulted here.
        /// </summary>
        public void Insert(GroupProfileDetail obj, DbConnect dbconn)
        {
            // The ten columns map one-to-one to the dictionary entries built below, so adding a
            // column means adding both a placeholder here and a param entry.
            string sql = @" INSERT INTO GROUP_PROFILE_DETAILS
 ([ORDER_NO],[WORD],[PARENT_ID],[NODE_ID],[ALLOW_ADD],[ALLOW_EDIT],[ALLOW_VIEW],[ALLOW_DELETE],[PROFILE_ID],[GROUP_ID]) 
 VALUES (@ORDER_NO,@WORD,@PARENT_ID,@NODE_ID,@ALLOW_ADD,@ALLOW_EDIT,@ALLOW_VIEW,@ALLOW_DELETE,@PROFILE_ID,@GROUP_ID) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // ORDER_NO is stored with the row, but none of the reads in this class sort by it.
            param.Add(dbconn.ParamSyntax + "ORDER_NO", obj.ORDER_NO);
            param.Add(dbconn.ParamSyntax + "WORD", obj.WORD);
            param.Add(dbconn.ParamSyntax + "PARENT_ID", obj.PARENT_ID);
            param.Add(dbconn.ParamSyntax + "NODE_ID", obj.NODE_ID);
            // The ALLOW_ values are stored as given. LoadbyUser treats only 'T' as allowed.
            param.Add(dbconn.ParamSyntax + "ALLOW_ADD", obj.ALLOW_ADD);
            param.Add(dbconn.ParamSyntax + "ALLOW_EDIT", obj.ALLOW_EDIT);
            param.Add(dbconn.ParamSyntax + "ALLOW_VIEW", obj.ALLOW_VIEW);
            param.Add(dbconn.ParamSyntax + "ALLOW_DELETE", obj.ALLOW_DELETE);
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.PROFILE_ID);
            param.Add(dbconn.ParamSyntax + "GROUP_ID", obj.GROUP_ID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Method to Delete By Profile ID and Group ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Delete(GroupProfileDetail obj, DbConnect dbconn)
        {
            // Removes all rows matching both PROFILE_ID and GROUP_ID; rows of the same profile in
            // other groups stay.
            string sql = @"DELETE FROM GROUP_PROFILE_DETAILS
WHERE
[PROFILE_ID] = @PROFILE_ID AND GROUP_ID=@GROUP_ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.PROFILE_ID);
            param.Add(dbconn.ParamSyntax + "GROUP_ID", obj.GROUP_ID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Method to Load Data Table from DB by Profile ID and Group id objects
        /// </summary>
        /// <param name="GroupID"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable Load(string GroupID, string ProfileID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // SELECT * returns every column of the table, including ORDER_NO, PROFILE_ID and
            // GROUP_ID, which LoadByGroupIDAndProfileID leaves out.
            string sql = " SELECT * \r\n FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = @GroupID AND PROFILE_ID = @ProfileID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GroupID", GroupID);
            param.Add(dbconn.ParamSyntax + "ProfileID", ProfileID);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dttemp;
        } 

        /// <summary>
        /// Method to Delete audit page rows By Profile ID and Group ID
        /// </summary>
        /// <param name="ProfileID"></param>
        /// <param name="RoleID"></param>
        /// <param name="dbconn"></param>
        public void DeleteAuditPage(string ProfileID,string RoleID, DbConnect dbconn)
        {
            // Works on AUDITPAGE rather than GROUP_PROFILE_DETAILS. That table's columns are named
            // ProfileID and GroupID in mixed case.
            string sql = "DELETE FROM AUDITPAGE \r\nWHERE\r\n[ProfileID] = @ProfileID AND GroupID=@GroupID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // The RoleID argument is what fills the GroupID placeholder.
            param.Add(dbconn.ParamSyntax + "GroupID", RoleID);
            param.Add(dbconn.ParamSyntax + "ProfileID", ProfileID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Method to Load audit page Data Table from DB by Profile ID and Group id
        /// </summary>
        /// <param name="GroupID"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadAuditAccessPage(string GroupID, string ProfileID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Reads the AUDITPAGE rows that InsertAuditPage writes, for one group and one profile.
            string sql = " SELECT * \r\n FROM AUDITPAGE WHERE GroupID = @GroupID AND ProfileID = @ProfileID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GroupID", GroupID);
            param.Add(dbconn.ParamSyntax + "ProfileID", ProfileID);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dttemp;
        }

        /// <summary>
        /// Adds one AUDITPAGE row from an AuditPageAccess object. DeleteAuditPage and
        /// LoadAuditAccessPage address the same rows by GroupID and ProfileID.
        /// </summary>
        public void InsertAuditPage(AuditPageAccess obj, DbConnect dbconn)
        {
            string sql = @" INSERT INTO AUDITPAGE 
 ([PageName],[IsAuditForApproval],[NodeID],[GroupID],[ProfileID]) 
 VALUES (@PageName,@IsAuditForApproval,@NodeID,@GroupID,@ProfileID) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PageName", obj.PageName);
            param.Add(dbconn.ParamSyntax + "IsAuditForApproval", obj.IsAuditForApproval);
            param.Add(dbconn.ParamSyntax + "NodeID", obj.NodeID);
            // The object's RoleID is written to the GroupID column, just as DeleteAuditPage binds
            // its RoleID argument to GroupID.
            param.Add(dbconn.ParamSyntax + "GroupID", obj.RoleID);
            param.Add(dbconn.ParamSyntax + "ProfileID", obj.ProfileID);
          
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
    }
}
