/*
 * Loads training-bond rows for terminated employees using one of two queries, chosen by the
 * report's Company value. Both return EMP_NO, DESCRIPTION, BOND_STARTDATE, BOND_ENDDATE and
 * SPONSER. The query runs inside dbconn.dbTrans, and a non-empty ErrMsg becomes an exception.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TranningDAL
    {
        #region Initialize
        Dictionary<string, object> param;
        public const string tablename = "TRAINING";
        #endregion

        #region Default Constructor
        public TranningDAL()
        { }
        #endregion

        #region POCO

        /// <summary>
        /// When the second query is chosen, emplst must not be empty, because emplst[0].Value goes
        /// to BenefitDAL.QuoteEmpList to build the EMP_NO IN list. Only the first entry is read.
        /// </summary>
        public DataTable LoadData_EmployeeTranningResignation(Period period,
                                            List<Employee> emplst,
                                            ReportUtility reportUtil,
                                            DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string query = string.Empty;

            // A trimmed Company equal to the literal below reads LRN_TRANS with its bonds, reports
            // COURSE_CODE as DESCRIPTION and COURSE_FEE as SPONSER, and keeps terminated employees
            // whose bond ends after termination or has no end. The START_DATE test drops
            // transactions without a bond row despite the LEFT JOIN. The other query returns
            // distinct TRAINING rows whose END_DATE is after TERMINATION_DATE or NULL, with
            // DESCRIPTION looked up in CODE under category 'ED'.
            if (reportUtil.Company.ToString().Trim()== "ZENNETOR") query ="SELECT E.EMP_NO, LT.COURSE_CODE AS [DESCRIPTION],\r\n"+
" LTB.[START_DATE] AS BOND_STARTDATE, LTB.END_DATE AS BOND_ENDDATE,\r\n"+
" LT.COURSE_FEE AS SPONSER\r\n"+
" FROM LRN_TRANS LT\r\n"+
" LEFT JOIN LRN_TRANS_BOND LTB ON LT.ID = LTB.LINK_ID\r\n"+
" LEFT JOIN EMPLOYEE E ON E.EMP_NO = LT.EMP_NO\r\n"+
" WHERE TERMINATION_DATE IS NOT NULL AND ((LTB.END_DATE > TERMINATION_DATE) OR \r\n"+
" (LTB.END_DATE IS NULL) OR LTB.END_DATE IS NULL) AND LTB.[START_DATE] IS NOT NULL";
            else query = "select distinct EMPLOYEE.EMP_NO,COURSE_CODE,\r\n"+
"(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(TRAINING.COURSE_CODE) and CATEGORY='ED') [DESCRIPTION],\r\n"+
"BOND_STARTDATE,BOND_ENDDATE,SPONSER from TRAINING,EMPLOYEE \r\n"+
"where EMPLOYEE.EMP_NO=TRAINING.EMP_CODE\r\n"+
"and (END_DATE>TERMINATION_DATE OR END_DATE is null)\r\n"+
"AND EMPLOYEE.EMP_NO in ("+BenefitDAL.QuoteEmpList(emplst[0].Value)+")";
            // Any exception, including one raised from a non-empty ErrMsg, reaches the caller.
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion
    }
}
