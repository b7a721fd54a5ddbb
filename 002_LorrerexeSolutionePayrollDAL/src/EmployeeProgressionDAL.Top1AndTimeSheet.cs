/*
 * Reads employee progression and timesheet data through DbConnect, each method building one SQL
 * string, filling a new DataTable with dbconn.FillTable inside the current dbconn.dbTrans, and
 * returning it. Failures reported through dbconn.ErrMsg are rethrown as exceptions. The two
 * progression queries rank EMP_PROS rows per employee by PAY_EFFECTIVE_DATE and CAREERID and keep
 * only the first, so each employee yields at most one row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeProgressionDAL
    {
        /// <summary>
        /// For PAF -To get Top1ByEmpNo from Employee Progression 
        /// </summary>
        /// <returns></returns>
        public DataTable GetTop1ByEmpNo(DataTable dtSource, DbConnect dbconn)
        {

            //Value of the list of model element  EMP_NO,  is extracted (converting to array) and separated with the desired delimiter 
            string listOfEmpNo = string.Join("','", dtSource.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

            // Ranking runs over all of EMP_PROS before the IN filter. RN = 1 is the row with the
            // latest PAY_EFFECTIVE_DATE, and CAREERID breaks ties between rows with the same date.
            string sqlCommand = ";WITH CTE AS \r\n"
                             + " ( \r\n"
                             + "    SELECT PAY_EFFECTIVE_DATE,CODE,RTRIM(EMP_NO)EMP_NO,PROGRESSION_DATE,CATEGORY,COST_CENTRE,CLASSIFICATION_CODE,JOBGRADE, \r\n"
                             + "          ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RN \r\n"
                             + "    FROM EMP_PROS \r\n"
                             + " ) \r\n"
                             + " SELECT * \r\n"
                             + " FROM CTE \r\n"
                             + " WHERE RN = 1 \r\n"
                             + " AND CTE.EMP_NO IN ('" + listOfEmpNo + "') ";

            DataTable dtb = new DataTable();

            try
            {

                dbconn.FillTable(sqlCommand, dbconn.dbTrans, dtb);

                // FillTable reports failure through ErrMsg, so a non-blank message is turned into
                // an exception here rather than returning the possibly empty table.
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

            return dtb;

        }

        public DataTable GetTop1ByDate(DbConnect dbconn, List<string> empNos)
        {
            // If empNos is null or empty, return an empty DataTable
            if (empNos == null || empNos.Count == 0)
            {
                // Returning early avoids building an IN () clause with no values.
                return new DataTable();
            }

            // Create a quoted, comma-separated list for the IN clause
            string inClause = string.Join(",", empNos.Select(x => "'" + (x ?? string.Empty).Replace("'", "''") + "'"));

            // HOURLY_RATE is the monthly salary times 12 divided by the yearly hours; for example,
            // 3000*12/2080 is about 17.31. Only employees who are still active are ranked: they
            // have a non-blank BATCH_NO, were hired by today, and have no termination date, the
            // 1900-01-01 placeholder, or a termination date of today or later. They must also have
            // an effective date no later than yesterday. ORDER BY 1 DESC lists the newest
            // effective dates first.
            string sqlCommand = ";WITH CTE AS( \r\n" +
                                "     SELECT \r\n" +
                                "         PAY_EFFECTIVE_DATE, \r\n" +
                                "         EMPLOYEE.EMP_NO, \r\n" +
                                "         DEPARTMENT, \r\n" +
                                "         OCCUPATION, \r\n" +
                                "         ((" + BO.Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + "*12)/EMPLOYEE.HRS_WORK_PERYEAR)AS HOURLY_RATE, \r\n" +
                                "         ROW_NUMBER() OVER( \r\n" +
                                "             PARTITION BY EMP_PROS.EMP_NO \r\n" +
                                "             ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC \r\n" +
                                "         ) AS rn \r\n" +
                                "     FROM EMP_PROS, EMPLOYEE \r\n" +
                                "     WHERE PAY_EFFECTIVE_DATE <= CAST(GETDATE() - 1 AS DATE) \r\n" +
                                "     AND EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO \r\n" +
                                "     AND(ISNULL(TRIM(BATCH_NO), '') <> '' AND HIRED_DATE <= CAST(GETDATE() AS DATE) \r\n" +
                                "     AND(TERMINATION_DATE IS NULL OR TERMINATION_DATE = '1900-01-01' OR TERMINATION_DATE >= CAST(GETDATE() AS DATE))) \r\n" +
                                "     AND EMPLOYEE.EMP_NO IN (" + inClause + ")\r\n" +
                                " ) \r\n" +
                                " SELECT PAY_EFFECTIVE_DATE, EMP_NO, DEPARTMENT, OCCUPATION, HOURLY_RATE \r\n" +
                                " FROM CTE \r\n" +
                                " WHERE rn = 1 \r\n" +
                                " ORDER BY 1 DESC";

            DataTable dtb = new DataTable();

            try
            {
                dbconn.FillTable(sqlCommand, dbconn.dbTrans, dtb);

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

            return dtb;

        }
        public DataTable GetTimeSheetData(int DateInterVal, DbConnect dbconn)
        {

            // The range runs from DateInterVal days ago through yesterday, so 7 gives the seven
            // previous days, 1 gives only yesterday, and 0 gives no rows. Kept rows have a status
            // starting with 'Approved', positive normal hours, and a leave code that is empty or
            // does not begin with a digit. A NULL in NM_HRS, _OT2 or _OT3 makes TOTAL_WORKED_HOURS
            // NULL.
            string sqlCommand = "SELECT EMP_NO,STATUS,DATE,NM_HRS,_OT2,_OT3,LV, \r\n" +
        " (NM_HRS + _OT2 + _OT3) AS TOTAL_WORKED_HOURS,NM_HRS,_OT2,_OT3 \r\n" +
        " FROM TMS_TRANS \r\n" +
        " WHERE DATE BETWEEN CAST(GETDATE()-" + DateInterVal.ToString() + " AS DATE) AND CAST(GETDATE()-1 AS DATE) \r\n" +
         " AND (LV IS NULL OR TRIM(LV) = '' OR LV NOT LIKE '[0-9]%')\r\n" +
        " AND STATUS LIKE 'Approved%' AND NM_HRS >0 ";

            DataTable dtb = new DataTable();

            try
            {

                dbconn.FillTable(sqlCommand, dbconn.dbTrans, dtb);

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

            return dtb;

        }
    }
}
