using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for SALARY_INC, the generated annual increments: per career record (CAREERID)
    /// and period, the old, computed and new salary, the increment and its dates, and the career
    /// record the increment produced (INCR_ID).
    /// </summary>
    public class AnnualIncrementDAL
    {
        public const string tablename = "SALARY_INC";
        public AnnualIncrementDAL() { }

        private const string SelectIncrement = "SELECT S.AUTOID, S.CAREERID, E.EMP_NO, E.EMP_NAME, P.EMPLOYMENT_TYPE, P.DEPARTMENT, P.OCCUPATION, " +
            " S.OLD_SALARY, S.WAGE_INC_AMT, S.COMPUTED_SALARY, S.NEW_SALARY, S.P_BONUS, S.PB_RATING, S.NOWPR, S.ANNU_INC_DATE, S.EFFECTIVE_DATE, " +
            " S.SALARY_WAGE_MAX, S.PERIOD, S.INCR_ID, S.IS_PAYMENT FROM SALARY_INC S INNER JOIN EMP_PROS P ON P.CAREERID = S.CAREERID " +
            " INNER JOIN EMPLOYEE E ON E.EMP_NO = P.EMP_NO ";

        /// <summary>
        /// The increments of the periods filter.FromPeriod to filter.ToPeriod for the employment
        /// type, in employee order.
        /// </summary>
        public DataTable LoadByAllByEmploymentType(FilterBy filter, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = SelectIncrement + " WHERE S.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD AND P.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE ORDER BY E.EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "FROMPERIOD", filter.FromPeriod}
                        ,{dbconn.ParamSyntax + "TOPERIOD", filter.ToPeriod}
                        ,{dbconn.ParamSyntax + "EMPLOYMENT_TYPE", filter.EmploymentType}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// As LoadByAllByEmploymentType, for one department.
        /// </summary>
        public DataTable LoadAllbyEmploymentTypeAndDepartment(FilterBy filter, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = SelectIncrement + " WHERE S.PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD AND P.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE " +
                " AND P.DEPARTMENT = @DEPARTMENT ORDER BY E.EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "FROMPERIOD", filter.FromPeriod}
                        ,{dbconn.ParamSyntax + "TOPERIOD", filter.ToPeriod}
                        ,{dbconn.ParamSyntax + "EMPLOYMENT_TYPE", filter.EmploymentType}
                        ,{dbconn.ParamSyntax + "DEPARTMENT", filter.Department}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadbyID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = SelectIncrement + " WHERE S.AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "AUTOID", ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadSalaryIncByPeriod(string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM SALARY_INC WHERE PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", Period}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(AnnualIncrement obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO SALARY_INC (CAREERID, NEW_SALARY, OLD_SALARY, WAGE_INC_AMT, COMPUTED_SALARY, ANNU_INC_DATE, SALARY_WAGE_MAX, " +
                " P_BONUS, PERIOD, EFFECTIVE_DATE, PB_RATING) VALUES (@CAREERID, @NEW_SALARY, @OLD_SALARY, @WAGE_INC_AMT, @COMPUTED_SALARY, " +
                " @ANNU_INC_DATE, @SALARY_WAGE_MAX, @P_BONUS, @PERIOD, @EFFECTIVE_DATE, @PB_RATING)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CAREERID", obj.CAREERID}
                        ,{dbconn.ParamSyntax + "NEW_SALARY", obj.NEW_SALARY}
                        ,{dbconn.ParamSyntax + "OLD_SALARY", obj.OLD_SALARY}
                        ,{dbconn.ParamSyntax + "WAGE_INC_AMT", obj.WAGE_INC_AMT}
                        ,{dbconn.ParamSyntax + "COMPUTED_SALARY", obj.COMPUTED_SALARY}
                        ,{dbconn.ParamSyntax + "ANNU_INC_DATE", obj.ANNU_INC_DATE == DateTime.MinValue ? (object)DBNull.Value : obj.ANNU_INC_DATE}
                        ,{dbconn.ParamSyntax + "SALARY_WAGE_MAX", obj.SALARY_WAGE_MAX}
                        ,{dbconn.ParamSyntax + "P_BONUS", obj.P_BONUS}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.PERIOD}
                        ,{dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.EFFECTIVE_DATE == DateTime.MinValue ? (object)DBNull.Value : obj.EFFECTIVE_DATE}
                        ,{dbconn.ParamSyntax + "PB_RATING", obj.PB_RATING}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateNewSalary(AnnualIncrement obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE SALARY_INC SET NEW_SALARY = @NEW_SALARY WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "NEW_SALARY", obj.NEW_SALARY}
                        ,{dbconn.ParamSyntax + "AUTOID", obj.AUTOID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Links the increment ID to the career record IncrementID it produced.
        /// </summary>
        public void UpdateIncrementID(int ID, int IncrementID, DbConnect dbconn)
        {
            string strSQL = "UPDATE SALARY_INC SET INCR_ID = @INCR_ID WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "INCR_ID", IncrementID}
                        ,{dbconn.ParamSyntax + "AUTOID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Records the no-performance-rating count of the increment ID and the career record
        /// CareerID it produced.
        /// </summary>
        public void UpdateNoWPRCount(int ID, int NOWPR, int CareerID, DbConnect dbconn)
        {
            string strSQL = "UPDATE SALARY_INC SET NOWPR = @NOWPR, INCR_ID = @INCR_ID WHERE AUTOID = @AUTOID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "NOWPR", NOWPR}
                        ,{dbconn.ParamSyntax + "INCR_ID", CareerID}
                        ,{dbconn.ParamSyntax + "AUTOID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the increments that produced the career record IncrementID.
        /// </summary>
        public void DeleteByIncrementID(int IncrementID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM SALARY_INC WHERE INCR_ID = @INCR_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "INCR_ID", IncrementID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the increments of the career record CareerID.
        /// </summary>
        public void DeleteByIncrementCareerID(int CareerID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM SALARY_INC WHERE CAREERID = @CAREERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CAREERID", CareerID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the increments of the period filter.Period.Value for the career records listed
        /// in filter.Idstring (comma-separated CAREERIDs).
        /// </summary>
        public void DeleteIDAndPeriod(FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PERIOD", filter.Period.Value}
            };
            List<string> names = new List<string>();
            string[] ids = (filter.Idstring ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "CAREERID" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CAREERID" + i.ToString(), ids[i].Trim());
            }
            if (names.Count == 0) return;
            string strSQL = "DELETE FROM SALARY_INC WHERE PERIOD = " + dbconn.ParamSyntax + "PERIOD AND CAREERID IN (" + string.Join(",", names) + ")";
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
