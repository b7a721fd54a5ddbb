/*
 * Runs read-only SQL queries that report one user's access rights under a profile: account flags
 * and dates, menu permissions, and the users grouped under a profile. Each method writes its SQL
 * into the shared sSQL field and binds USERID and PROFILE_ID through DbConn.ParamSyntax and a
 * parameter dictionary. It then calls DbConn.OpenTable with a result table name. On failure it
 * copies the connection's error text into ErrMsg and returns false.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class AccessRightReportAdapter
    {
        /// <summary>
        /// Overwritten at the start of every query method, so it only holds the SQL text of the
        /// last call.
        /// </summary>
        protected string sSQL = string.Empty;
        /// <summary>
        /// Written only when a query fails, so after a later success it still holds the earlier
        /// message.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Nothing but the success flag is returned. The rows go into the DbConn DataSet under
        /// dtUserRight_ followed by the user ID, e.g. dtUserRight_U01. The join runs through group
        /// membership, so a user in two groups under the profile yields two rows.
        /// </summary>
        public bool GetUserRight(ref DbConnect DbConn, string sUserId, string sProfileID)
        {
            // The keys must match the names written after ParamSyntax in the SQL text.
            Dictionary<string, object> htPara = new Dictionary<string, object>();
            htPara.Add("USERID", sUserId);
            htPara.Add("PROFILE_ID", sProfileID);

            sSQL = "SELECT UP.USERID, UP.[USER_NAME], ";
            // Y gives YES and N gives NO; any other value, NULL included, gives QUERY.
            sSQL += " CASE WHEN UAP.WAGE_QUERY = 'Y' THEN 'YES' WHEN UAP.WAGE_QUERY='N' THEN 'NO' ELSE 'QUERY' END WAGE_QUERY,";
            sSQL += " CASE WHEN UAP.ACCESS_QUERY ='Y' THEN 'YES' ELSE 'NO' END ACCESS_QUERY,";
            sSQL += " CASE WHEN UAP.IS_AUDIT_TRAIL='Y' THEN 'YES' ELSE 'NO' END IS_AUDIT_TRAIL,";
            sSQL += " CASE WHEN UAP.IS_RESTRICT_USRE='Y' THEN 'YES' ELSE 'NO' END IS_RESTRICT_USER, ";
            sSQL += " CASE WHEN UAP.DISABLE_UPDATE_SALARY='Y' THEN 'YES' ELSE 'NO' END DISABLE_UPDATE_SALARY,";
            // LOCK_BASIC and IS_LEAVE_ADMIN show NO only for '0', and ISLOCK only for 'F'; any
            // other value, NULL included, shows YES.
            sSQL += " CASE WHEN UAP.LOCK_BASIC='0' THEN 'NO' ELSE 'YES' END LOCK_BASIC,";
            sSQL += " CASE WHEN UAP.IS_AUTOPROMT_RPT='Y' THEN 'YES' ELSE 'NO' END IS_AUTOPROMT_RPT,";
            sSQL += " CASE WHEN UAP.IS_LEAVE_ADMIN='0' THEN 'NO' ELSE 'YES' END IS_LEAVE_ADMIN,";
            sSQL += " CASE WHEN UP.ISLOCK='F' THEN 'NO' ELSE 'YES' END ISLOCK,";
            sSQL += " CASE WHEN UAP.EMP_NO='' THEN 'NIL' ELSE UAP.EMP_NO END EMP_NO,";
            // Style 103 turns each date into dd/mm/yyyy text.
            sSQL += " CONVERT(VARCHAR(20),UP.USER_CREATE_DATE,103)AS USER_CREATE_DATE,CONVERT(VARCHAR(20),UP.ACCESS_DATE,103)AS ACCESS_DATE,";
            sSQL += " CONVERT(VARCHAR(20),UP.PW_EFF_DATE,103)AS PW_EFF_DATE,CONVERT(VARCHAR(20),UP.PW_EXPIRY_DATE,103)AS PW_EXPIRY_DATE,CONVERT(VARCHAR(20),UP.PW_LAST_CHANGE,103)AS PW_LAST_CHANGE,";
            sSQL += " GPM.[DESCRIPTION] AS USER_ROLE,UP.PW_RENEW_COUNT AS VALIDITY_MONTH,";
            // SUBSTRING from 0 with length 4 yields only the first three characters. A stored
            // filter such as 'AND EMP_NO=1' is therefore shown from its fourth character on, as '
            // EMP_NO=1'.
            sSQL += " CASE WHEN UPPER(SUBSTRING(UAP.ACCESS_QUERY_TEXT,0,4))='AND' THEN SUBSTRING(UAP.ACCESS_QUERY_TEXT,4,DATALENGTH(UAP.ACCESS_QUERY_TEXT))ELSE UAP.ACCESS_QUERY_TEXT END ACCESS_QUERY_TEXT,";
            sSQL += " CASE WHEN UPPER(SUBSTRING(UAP.WAGE_QUERY_TEXT,0,4))='AND' THEN SUBSTRING(UAP.WAGE_QUERY_TEXT,4,DATALENGTH(UAP.WAGE_QUERY_TEXT)) ELSE UAP.WAGE_QUERY_TEXT END WAGE_QUERY_TEXT";

            sSQL += " FROM USER_ACCESS_PROFILE UAP,USER_PROFILE UP,GROUP_USER_PROFILE GUP,GROUP_PROFILE_MASTER GPM";
            sSQL += " WHERE UP.USERID=UAP.USERID AND GUP.USERID=UP.USERID AND GUP.GROUP_ID=GPM.GROUP_ID ";
            sSQL = sSQL + " AND UP.USERID=" + DbConn.ParamSyntax + "USERID";
            sSQL = sSQL + " AND GUP.PROFILE_ID=" + DbConn.ParamSyntax + "PROFILE_ID";
            bool ret = DbConn.OpenTable(sSQL, "dtUserRight_" + sUserId, htPara);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Lists each menu word granted to the user's groups under the profile, with T shown as Yes
        /// and anything else as No. The rows go into the DataSet table named dtMenuRight_ plus the
        /// user ID, and SrNo numbers them from 1.
        /// </summary>
        public bool GetMenuAccessRight(ref DbConnect DbConn, string sUserId, string sProfileID)
        {
            Dictionary<string, object> htPara = new Dictionary<string, object>();
            htPara.Add("USERID", sUserId);
            htPara.Add("PROFILE_ID", sProfileID);

            sSQL = " SELECT ROW_NUMBER() OVER(ORDER BY GUP.USERID) AS 'SrNo', GPD.WORD,";
            sSQL += " CASE WHEN GPD.ALLOW_ADD = 'T' THEN 'Yes' ELSE 'No' END ALLOW_ADD,";
            sSQL += " CASE WHEN GPD.ALLOW_EDIT = 'T' THEN 'Yes' ELSE 'No' END ALLOW_EDIT,";
            sSQL += " CASE WHEN GPD.ALLOW_VIEW = 'T' THEN 'Yes' ELSE 'No' END ALLOW_VIEW,";
            sSQL += " CASE WHEN GPD.ALLOW_DELETE = 'T' THEN 'Yes' ELSE 'No' END ALLOW_DELETE";
            sSQL += " FROM GROUP_PROFILE_DETAILS GPD, GROUP_USER_PROFILE GUP";
            sSQL = sSQL + " WHERE GUP.GROUP_ID=GPD.GROUP_ID AND GUP.USERID=" + DbConn.ParamSyntax + "USERID AND GUP.PROFILE_ID=" + DbConn.ParamSyntax + "PROFILE_ID";
            bool ret = DbConn.OpenTable(sSQL, "dtMenuRight_" + sUserId, htPara);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return ret;
            }
            return ret;
        }

        public bool GetGroupUserByProfileID(ref DbConnect DbConn, string sProfileID, ref DataTable dtGpUser)
        {
            // Cleared first, so the caller gets null both when the query fails and when no rows
            // match; the method still returns true in the second case.
            dtGpUser = null;
            Dictionary<string, object> htPara = new Dictionary<string, object>();
            htPara.Add("PROFILE_ID", sProfileID);
            sSQL = " SELECT GPM.[DESCRIPTION],GUP.USERID,UP.[USER_NAME] FROM GROUP_USER_PROFILE GUP, USER_PROFILE UP, GROUP_PROFILE_MASTER GPM";
            sSQL = sSQL + " WHERE GUP.USERID=UP.USERID AND GPM.GROUP_ID=GUP.GROUP_ID AND PROFILE_ID=" + DbConn.ParamSyntax + "PROFILE_ID AND GUP.GROUP_ID<>'NON'";
            bool ret = DbConn.OpenTable(sSQL, "dtGroupUser", htPara);
            
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return ret;
            }
            if (DbConn.dbDataSet.Tables["dtGroupUser"] != null && DbConn.dbDataSet.Tables["dtGroupUser"].Rows.Count > 0)
            {
                // The caller receives the DataTable object held in DbConn.dbDataSet itself, not a
                // copy.
                dtGpUser = DbConn.dbDataSet.Tables["dtGroupUser"];
            }
            return ret;
        }

    }
}
