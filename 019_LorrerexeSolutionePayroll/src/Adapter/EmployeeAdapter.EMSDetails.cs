using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The password check of the older employee master's delete (PayrollSetup/EMSDetails, EMS-Detail piece),
    /// written from its calls.
    /// </summary>
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// The stored password to check a delete against: with byProfile, the company profile's master password
        /// (PAYPARA1.MASTEREL of profileCode, as ADMIN signs in with); else the user's password (USER_PROFILE.USER_PW).
        /// </summary>
        public bool GetPassword(ref DbConnect DbConn, string userID, string profileCode, bool byProfile, ref string password)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sSql;
            if (byProfile)
            {
                param.Add(DbConn.ParamSyntax + "PROFILECODE", profileCode);
                sSql = "SELECT MASTEREL FROM PAYPARA1 WHERE PROFILECODE = " + DbConn.ParamSyntax + "PROFILECODE";
            }
            else
            {
                param.Add(DbConn.ParamSyntax + "USERID", userID);
                sSql = "SELECT USER_PW FROM USER_PROFILE WHERE USERID = " + DbConn.ParamSyntax + "USERID";
            }
            DataTable dt = new DataTable();
            bool fResult = DbConn.FillTable(sSql, false, ref dt, param);
            if (!fResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            password = dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0][0]) : "";
            return true;
        }
    }
}
