using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Updates the career progression rows (EMP_PROS) that match condition with the values in param.
        /// </summary>
        public bool UpdateCareerProgression(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("EMP_PROS", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, bWithTrans, sqlparam);

            if (!blnResult)
                ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Deletes the career progression rows (EMP_PROS) that match param (the exit record's withdrawal: EMP_NO,
        /// CODE RESIGNED and the PROGRESSION_DATE of the resignation).
        /// </summary>
        public bool DeleteCarrerProgression(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("EMP_PROS", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// The employee's current career row: the one of the latest pay effective date (the newest CAREERID among
        /// rows of that date); 0 when he has none. The older calendar page sets its PAY_GROUP when the pay group changes.
        /// </summary>
        public bool GetTopCareerIDWithPayEffDate(ref DbConnect DbConn, bool bWithTrans, string empNo, ref int careerID)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            string sSQL = "SELECT TOP 1 CAREERID FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            if (!DbConn.OpenTable(sSQL, bWithTrans, "sTopCareerID", param))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            DataTable dt = DbConn.dbDataSet.Tables["sTopCareerID"];
            careerID = dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value ? Convert.ToInt32(dt.Rows[0][0]) : 0;
            return true;
        }
    }
}
