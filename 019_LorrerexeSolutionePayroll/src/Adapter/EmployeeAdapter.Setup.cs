using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Loads the bank master rows (BANKMASTER) of a country into tableName.
        /// </summary>
        public bool GetBankMaster(ref DbConnect DbConn, string tableName, string country)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COUNTRY", country);
            string sSql = "SELECT * FROM BANKMASTER WHERE COUNTRY = " + DbConn.ParamSyntax + "COUNTRY ORDER BY BANK_ID, BANK_BRANCH";
            bool fResult = DbConn.OpenTable(sSql, tableName, param);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        public bool InsertBankMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            return Insert(ref DbConn, bWithTrans, "BANKMASTER", param);
        }

        public bool UpdateBankMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            return Update(ref DbConn, bWithTrans, "BANKMASTER", param, condition);
        }

        public bool DeleteBankMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareDeleteStatement("BANKMASTER", condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        /// <summary>
        /// The employee's miscellaneous details, as the older misc page (EMSMisc) shows and saves them: his EMPLOYEE
        /// row with NO_SDF of EMPMISC and UNION_JOIN/UNION_LEFT of EMPLOYMT; null when there is no such employee or
        /// the read fails.
        /// </summary>
        public DataRow GetOneMiscData(ref DbConnect DbConn, bool bWithTrans, string tableName, string empNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            string sSql = "SELECT E.*, M.NO_SDF, T.UNION_JOIN, T.UNION_LEFT FROM EMPLOYEE E"
                + " LEFT JOIN EMPMISC M ON M.EMP_NO = E.EMP_NO LEFT JOIN EMPLOYMT T ON T.EMP_NO = E.EMP_NO"
                + " WHERE E.EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            if (!DbConn.OpenTable(sSql, bWithTrans, tableName, param))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            DataTable dt = DbConn.dbDataSet.Tables[tableName];
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        public bool InsertEmpMisc(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            return Insert(ref DbConn, bWithTrans, "EMPMISC", param);
        }

        public bool UpdateEmpMisc(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            return Update(ref DbConn, bWithTrans, "EMPMISC", param, condition);
        }

        /// <summary>
        /// The employee's first bank row (EMP_BNK), written when the employee is created.
        /// </summary>
        public bool InsertDefaultBank(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            return Insert(ref DbConn, bWithTrans, "EMP_BNK", param);
        }

        public bool InsertCareerProgression(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            return Insert(ref DbConn, bWithTrans, "EMP_PROS", param);
        }

        /// <summary>
        /// Loads all the employee's career progression rows (EMP_PROS) into tableName, by pay effective
        /// date and career id in sortOrder (ASC or DESC).
        /// </summary>
        public bool GetAllProgressionData(ref DbConnect DbConn, bool bWithTrans, string tableName, string empNo, string sortOrder)
        {
            string order = sortOrder == "DESC" ? " DESC" : " ASC";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            string sSql = "SELECT * FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE" + order + ", CAREERID" + order;
            bool fResult = DbConn.OpenTable(sSql, bWithTrans, tableName, param);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        private bool Insert(ref DbConnect DbConn, bool bWithTrans, string tableName, Dictionary<string, object> param)
        {
            string sSql = DbConn.PrepareInsertStatement(tableName, param);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        private bool Update(ref DbConnect DbConn, bool bWithTrans, string tableName, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement(tableName, param, condition);
            Dictionary<string, object> param_sno = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool fResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, param_sno);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }
    }
}
