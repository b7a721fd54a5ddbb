using System.Collections.Generic;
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
    }
}
