/*
 * Reads the benefits a set of employees still held at termination. QuoteEmpList, also used by
 * AssetsDAL, turns a comma-separated value into a quoted SQL IN list.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class BenefitDAL
    {
        public const string tablename = @"BENEFIT";
        private Dictionary<string, object> param;
         public BenefitDAL() { }
        public DataTable LoadData_EmployeeBenefitResignation(Period period, List<Employee> emplst, ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt_Temp = new DataTable();
            // DESCRIPTION comes from the CODE row of category 'BFF' whose code equals the trimmed
            // BENEFIT_CODE. A row qualifies when RETURN_DATE is null or after TERMINATION_DATE,
            // and only the first entry of emplst supplies the employee list.
            string cmdstr = @"select EMPLOYEE.EMP_NO,BENEFIT_CODE,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(BENEFIT.BENEFIT_CODE) and CATEGORY='BFF') [DESCRIPTION],
QUANTITY,ISSUED_DATE,RETURN_DATE,AMOUNT from BENEFIT,EMPLOYEE 
where EMPLOYEE.EMP_NO=BENEFIT.EMP_CODE
and (RETURN_DATE>TERMINATION_DATE OR RETURN_DATE is null) 
AND EMPLOYEE.EMP_NO in (" + QuoteEmpList(emplst[0].Value) + ")";

            try
            {

                dbconn.FillTable(cmdstr, dbconn.dbTrans, ref dt_Temp);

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
            return dt_Temp;

        }

        /// <summary>
        /// Each comma-separated item is trimmed and, if already single-quoted, unwrapped with
        /// doubled quotes collapsed; it is then re-quoted with inner quotes doubled. Example: "E1,
        /// 'E2' ,AB'C" gives "'E1','E2','AB''C'", and null or empty input gives "''".
        /// </summary>
        public static string QuoteEmpList(string value)
        {
            List<string> items = new List<string>();
            foreach (string part in (value ?? string.Empty).Split(','))
            {
                string s = part.Trim();
                if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'"))
                    s = s.Substring(1, s.Length - 2).Replace("''", "'");
                items.Add("'" + s.Replace("'", "''") + "'");
            }
            return string.Join(",", items.ToArray());
        }
    }
}
