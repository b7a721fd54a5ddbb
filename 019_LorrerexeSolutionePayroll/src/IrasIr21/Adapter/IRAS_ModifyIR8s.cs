/*
 * Reads and deletes IR8S and IRREFUND rows, reads employee names, and sums year-to-date CPF
 * amounts from YTDEMPL for a period range. Each method builds SQL text and runs it through the
 * caller's DbConnect. On failure a method copies DbConn.ErrMsg into ErrMsg and returns false; a
 * later success does not clear ErrMsg. Quoted values pass through SqlText, and Query.Decrypt wraps
 * amount columns according to EPayrollSession.IsEncrypt. The sSQL and bResult fields are
 * overwritten by each call, so they describe only the latest statement.
 */
#region NameSpace

using System;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class IRAS_ModifyIR8s
    {
        #region "Local"

        /// <summary>
        /// Holds the last failure message from DbConn. No method resets it, so check the return
        /// value before reading it.
        /// </summary>
        private string sErrMsg;
        private bool _bResult;
        private string _sSQL;

        #endregion

        #region "PublicVariable"

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Protected, so derived classes can see the outcome and text of the latest statement run
        /// by this instance.
        /// </summary>
        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }

        #endregion

        #region "Public Function"

        /// <summary>
        /// Loads the trimmed number and name of one employee into the table named sTableName on
        /// DbConn. SearchBy and SortBy are appended verbatim after the EMP_NO test, so when given
        /// they must continue the WHERE clause or form an ORDER BY clause, each with its own
        /// leading space.
        /// </summary>
        public bool GetEmployeeByEmpCode(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            string sSql = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME " +
                          "FROM EMPLOYEE WHERE EMP_NO = '" + SqlText(EMP_NO) + "' " + SearchBy + SortBy;

            if (!(DbConn.OpenTable(sSql, sTableName)))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool GetIR8S(ref DbConnect DbConn, ref DataTable dt, CommonClass item)
        {
            // Each amount column is wrapped by Query.Decrypt and aliased back to its own name, so
            // result column names stay the same whether or not IsEncrypt is set. BETWEEN includes
            // both period ends.
            sSQL = "SELECT EMPCODE,PERIOD,EMPLOYEECPF,EMPLOYERCPF,APPROW,APPRAW,ID," + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE," + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + " OWCPFEMPER," + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + " OWCPFEMPEE," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE," + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + " AWCPFEMPER," + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + " AWCPFEMPEE " +
                   " FROM IR8S WHERE PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + "' AND EMPCODE='" + SqlText(item.sEmpNo) + "' ORDER BY EMPCODE DESC";
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }

        public bool DeleteIR8S(ref DbConnect DbConn, CommonClass item)
        {
            // Uses the same period and employee filter as GetIR8S, so it removes exactly the rows
            // that method returns.
            sSQL = "DELETE FROM IR8S WHERE PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + "' AND EMPCODE='" + SqlText(item.sEmpNo) + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }

        public bool DeleteIRRefund(ref DbConnect DbConn, CommonClass item)
        {
            // Filters on employee and YEAR1 exactly as GetIRRefund does.
            sSQL = "DELETE FROM IRREFUND WHERE EMPCODE='" + SqlText(item.sEmpNo) + "' AND YEAR1='" + SqlText(item.sYear) + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }
        public bool GetYTDEMPByEmpNo(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            // Starts from a new empty table, so a query with no rows leaves dt empty instead of
            // holding the caller's earlier table.
            dt = new DataTable();

            // OWCPFEMPER is the absolute EMPLOYERCPF total minus the absolute AWCPFEMPER total:
            // 1000 and -200 give 1000 - 200 = 800. CPFAWWAGE takes the larger of the summed
            // ACTUAL_AW_PAID and CPFAWWAGE, so 5000 against 3000 gives 5000. COALESCE turns an
            // all-null sum into 0, and EMP_CODE is aliased EMPCODE to match the IR8S columns.
            sSQL = @"
 SELECT PERIOD,EMP_CODE EMPCODE,
 COALESCE((SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @")),0)CPFOWWAGE,
 ABS(COALESCE((SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + @")),0)) - ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + @")),0)) OWCPFEMPER,
 ABS(COALESCE((SUM(" + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + @")),0)) - ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + @")),0)) OWCPFEMPEE,
 'CPFAWWAGE' = CASE WHEN COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @")),0)> COALESCE((SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @" )),0)
               THEN COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @")),0)
               ELSE COALESCE((SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @")),0) END,
 ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + @")),0))AWCPFEMPER,
 ABS(COALESCE((SUM(" + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + @")),0))AWCPFEMPEE,
 COALESCE((SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @")),0)AW_USED
 FROM YTDEMPL WHERE EMP_CODE = '" + SqlText(item.sEmpNo) + @"' AND PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + "' AND '" + SqlText(item.sToPeriod) + @"'
 GROUP BY PERIOD,EMP_CODE";
            // The bWithTrans flag is passed through unchanged. Rows land in the DataSet table
            // named temp, and dt then references that table.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "temp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["temp"] != null && DbConn.dbDataSet.Tables["temp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["temp"];
                }
                return bResult;
            }
        }

        public bool GetIRRefund(ref DbConnect DbConn, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            sSQL = "SELECT * FROM IRREFUND WHERE EMPCODE='" + SqlText(item.sEmpNo) + "' AND YEAR1='" + SqlText(item.sYear) + "'";
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }


        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal, for example
        /// A'B becomes A''B. Null becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
