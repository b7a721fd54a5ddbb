using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The career progression (EMP_PROS) checks and lookups of the EMS career page (PayrollSetup/EMSCareer),
    /// written from its calls.
    /// </summary>
    public partial class EmployeeAdapter
    {
        private bool FillCareer(ref DbConnect DbConn, bool bWithTrans, string sql, Dictionary<string, object> param, ref DataTable dt)
        {
            dt = new DataTable();
            bool fResult = DbConn.FillTable(sql.Replace("@", DbConn.ParamSyntax), bWithTrans, ref dt, param);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        /// <summary>
        /// Whether a record with this pay effective date is the employee's latest one: no other row has a later
        /// pay effective date, or the same date and a higher CAREERID (the order the page lists them in).
        /// </summary>
        public bool IsLatestPayEffDateRecord(ref DbConnect DbConn, bool bWithTrans, DateTime payEffectiveDate, int careerID, string empNo, ref bool isLatest)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            param.Add(DbConn.ParamSyntax + "PAY_EFFECTIVE_DATE", payEffectiveDate);
            param.Add(DbConn.ParamSyntax + "CAREERID", careerID);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT COUNT(*) FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND (PAY_EFFECTIVE_DATE > @PAY_EFFECTIVE_DATE " +
                "OR (PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE AND CAREERID > @CAREERID))", param, ref dt))
                return false;
            isLatest = Convert.ToInt32(dt.Rows[0][0]) == 0;
            return true;
        }

        /// <summary>
        /// Whether the employee already has a career row with this progression code and progression date.
        /// </summary>
        public bool CheckDuplicateCareer(ref DbConnect DbConn, bool bWithTrans, string empNo, string code, DateTime progressionDate, ref bool recExist)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            param.Add(DbConn.ParamSyntax + "CODE", code);
            param.Add(DbConn.ParamSyntax + "PROGRESSION_DATE", progressionDate);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT COUNT(*) FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND CODE = @CODE AND PROGRESSION_DATE = @PROGRESSION_DATE", param, ref dt))
                return false;
            recExist = Convert.ToInt32(dt.Rows[0][0]) > 0;
            return true;
        }

        /// <summary>
        /// Before a record with this pay effective date and new salary is saved: the salary chain of the employee's
        /// later rows is rebuilt from it, each row's old salary being the previous row's new salary and its new
        /// salary that plus its own increment.
        /// </summary>
        public bool ReCalculateSalary(ref DbConnect DbConn, DateTime payEffectiveDate, string empNo, double newSalary, double oldSalary, double increment)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            param.Add(DbConn.ParamSyntax + "PAY_EFFECTIVE_DATE", payEffectiveDate);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, true, "SELECT CAREERID, INCREMENT_AMT FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND PAY_EFFECTIVE_DATE > @PAY_EFFECTIVE_DATE " +
                "ORDER BY PAY_EFFECTIVE_DATE ASC, CAREERID ASC", param, ref dt))
                return false;

            double previous = newSalary;
            foreach (DataRow dr in dt.Rows)
            {
                double rowIncrement = dr["INCREMENT_AMT"] == DBNull.Value ? 0 : Convert.ToDouble(dr["INCREMENT_AMT"]);
                Dictionary<string, object> update = new Dictionary<string, object>();
                update.Add(DbConn.ParamSyntax + "OLD_SALARY", previous);
                update.Add(DbConn.ParamSyntax + "NEW_SALARY", previous + rowIncrement);
                update.Add(DbConn.ParamSyntax + "CAREERID", dr["CAREERID"]);
                if (!DbConn.ExecuteNonQuery("UPDATE EMP_PROS SET OLD_SALARY = @OLD_SALARY, NEW_SALARY = @NEW_SALARY WHERE CAREERID = @CAREERID".Replace("@", DbConn.ParamSyntax), true, update))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                previous += rowIncrement;
            }
            return true;
        }

        /// <summary>
        /// Whether the employee's original hired date stands apart from his hired date (he was rehired), so that a
        /// join record's date no longer moves both.
        /// </summary>
        public bool IsChangeOriginalHiredDate(ref DbConnect DbConn, bool bWithTrans, ref bool flag, string empNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT COUNT(*) FROM EMPLOYEE WHERE EMP_NO = @EMP_NO AND ORI_HIRED_DATE IS NOT NULL AND HIRED_DATE IS NOT NULL " +
                "AND ORI_HIRED_DATE <> HIRED_DATE", param, ref dt))
                return false;
            flag = Convert.ToInt32(dt.Rows[0][0]) > 0;
            return true;
        }

        /// <summary>
        /// The pay group of the category code (CODE category CAT), or "" when it has none.
        /// </summary>
        public bool GetPayGroupByCategoryCode(ref DbConnect DbConn, bool bWithTrans, string category, ref string payGroup)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CODE", category);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT PAYGROUP FROM CODE WHERE CATEGORY = 'CAT' AND CODE = @CODE", param, ref dt))
                return false;
            payGroup = dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value ? dt.Rows[0][0].ToString().Trim() : string.Empty;
            return true;
        }

        /// <summary>
        /// The employee's newest career row (highest CAREERID), the one a save has just added; 0 when he has none.
        /// </summary>
        public bool GetTopCareerID(ref DbConnect DbConn, bool bWithTrans, string empNo, ref int careerID)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT MAX(CAREERID) FROM EMP_PROS WHERE EMP_NO = @EMP_NO", param, ref dt))
                return false;
            careerID = dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value ? Convert.ToInt32(dt.Rows[0][0]) : 0;
            return true;
        }

        /// <summary>
        /// The maximum and minimum salary of the salary scale code (CODE category SAL); 0 where it has none.
        /// </summary>
        public bool GetMinMaxSalaryRage(ref DbConnect DbConn, bool bWithTrans, string salaryScale, ref double maxSalary, ref double minSalary)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CODE", salaryScale);
            DataTable dt = null;
            if (!FillCareer(ref DbConn, bWithTrans, "SELECT MAXSAL, MINSAL FROM CODE WHERE CATEGORY = 'SAL' AND CODE = @CODE", param, ref dt))
                return false;
            maxSalary = dt.Rows.Count > 0 && dt.Rows[0]["MAXSAL"] != DBNull.Value ? Convert.ToDouble(dt.Rows[0]["MAXSAL"]) : 0;
            minSalary = dt.Rows.Count > 0 && dt.Rows[0]["MINSAL"] != DBNull.Value ? Convert.ToDouble(dt.Rows[0]["MINSAL"]) : 0;
            return true;
        }
    }
}
