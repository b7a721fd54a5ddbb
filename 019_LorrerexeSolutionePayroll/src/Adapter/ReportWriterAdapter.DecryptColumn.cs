/*
 * Decides whether a report column expression goes through BO.Query.Decrypt, based on its table
 * name and on substrings of its column name. It also counts matching REPORTCODE_M rows through a
 * DbConnect and classifies DataColumn types as numeric or string. The private fields at the end
 * hold report-writer settings; none of the methods shown reads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// The table name is compared case-insensitively through ToUpper, but column keys are
        /// matched as case-sensitive substrings, so "t.AMT_EE" on P_HTRX also matches. A match is
        /// wrapped by BO.Query.Decrypt using the session's IsEncrypt flag, and any other column
        /// comes back unchanged. A null Table or Column throws before any check runs.
        /// </summary>
        public string DecryptColumn(string Column, string Table)
        {
            // Because matching is by substring, the bare "RATE" key already covers HOURLYRATE,
            // DAILYRATE and any other column containing RATE.
            if ((Table.ToUpper() == "P_HTRX") && (Column.Contains("AMT_EE") || Column.Contains("AMT_ER") || Column.Contains("HOURLYRATE") || Column.Contains("DAILYRATE") || Column.Contains("RATE") || Column.Contains("RATE") || Column.Contains("FAMOUNT_EE") || Column.Contains("FAMOUNT_ER") || Column.Contains("BANKAMT") || Column.Contains("CHEQAMT") || Column.Contains("CASHAMT") || Column.Contains("TRAN_AMT") || Column.Contains("BANK_AMT")
                       || Column.Contains("CPFOWWAGE") || Column.Contains("ECPFOWWAGE") || Column.Contains("CPFAWWAGE") || Column.Contains("ECPFAWWAGE") || Column.Contains("OWCPFEMPEE") || Column.Contains("OWCPFEMPER") || Column.Contains("AWCPFEMPEE") || Column.Contains("AWCPFEMPER") || Column.Contains("EIS_EE") || Column.Contains("EIS_ER") || Column.Contains("EIS_WAGE")
                       || Column.Contains("HOURLYAMT") || Column.Contains("DAILYAMT") || Column.Contains("CV_AMT_EE") || Column.Contains("CV_AMT_ER")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "EMPSERV") && (Column.Contains("NEW_SALARY") || Column.Contains("INCREMENT_SALARY") || Column.Contains("OLD_SALARY")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            // "EXTRA_SALARY1" also matches EXTRA_SALARY10 to EXTRA_SALARY12. Every EMP_PROS branch
            // returns the same decrypt call, so the order of these checks does not change the
            // result.
            if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("NEW_SALARY") || Column.Contains("EXTRA_SALARY10") || Column.Contains("EXTRA_SALARY11") || Column.Contains("EXTRA_SALARY12") || Column.Contains("EXTRA_SALARY1") || Column.Contains("EXTRA_SALARY2") || Column.Contains("EXTRA_SALARY3") || Column.Contains("EXTRA_SALARY4") || Column.Contains("EXTRA_SALARY5") || Column.Contains("EXTRA_SALARY6") || Column.Contains("EXTRA_SALARY7") || Column.Contains("EXTRA_SALARY8") || Column.Contains("EXTRA_SALARY9")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("GROSS_PAY") || Column.Contains("OLD_SALARY") || Column.Contains("INCREMENT_AMT") || Column.Contains("INCREMENT_AMT")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("SALARY_SCALE") || Column.Contains("NVCPERCENT") || Column.Contains("NVCACCUM") || Column.Contains("AIPERCENT") || Column.Contains("NVCMAX") || Column.Contains("ANNUALINC") || Column.Contains("NVC")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            // The "AMT" key covers TAMT and any EMP_ALW column whose name contains AMT.
            if ((Table.ToUpper() == "EMP_ALW") && (Column.Contains("TAMT") || Column.Contains("AMT") || Column.Contains("INCREMENTAL")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "BANKTRX") && (Column.Contains("BANK_AMT") || Column.Contains("TRAN_AMT")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "YTDEMPL") && (Column.Contains("CPFOWWAGE") || Column.Contains("ECPFOWWAGE") || Column.Contains("CPFAWWAGE") || Column.Contains("ECPFAWWAGE") || Column.Contains("OWCPFEMPEE") || Column.Contains("OWCPFEMPER") || Column.Contains("AWCPFEMPEE") || Column.Contains("AWCPFEMPER") || Column.Contains("EIS_EE") || Column.Contains("EIS_ER") || Column.Contains("EIS_WAGE")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);
            if ((Table.ToUpper() == "EMPLOYEE") && (Column.Contains("BASE_WAGE")))
                return BO.Query.Decrypt(Column, EPayrollSession.IsEncrypt);

            // Unlisted table and column pairs are returned as given, so they are read as stored.
            return Column;
        }

        public int GetReportCode_M_By_Code_Desc_Header_CodeType(ref DbConnect dbConn, string tableName, Dictionary<string, object> conditions)
        {
            // With a single parameter, IN (@CodeType) compares CodeType against that one bound
            // value.
            string sqlCmd = "SELECT * FROM REPORTCODE_M WHERE CodeType IN (@CodeType) AND CODE = @Code AND [DESCRIPTION] = @CodeDesc AND HEADER = @Header ";

            if (!dbConn.OpenTable(sqlCmd, tableName, conditions))
            {
                ErrMsg = dbConn.ErrMsg;
                return -1;
            }
            else
            {
                if (dbConn.dbDataSet.Tables[tableName] != null && dbConn.dbDataSet.Tables[tableName].Rows.Count > 0)
                    return dbConn.dbDataSet.Tables[tableName].Rows.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// A null column gives false. Only the listed built-in integral and floating types, plus
        /// Decimal, count as numeric.
        /// </summary>
        public static bool IsNumeric(DataColumn col)
        {
            if (col == null)
                return false;
            var numericTypes = new[] { typeof(Byte), typeof(Decimal), typeof(Double), typeof(Int16), typeof(Int32), typeof(Int64), typeof(SByte), typeof(Single), typeof(UInt16), typeof(UInt32), typeof(UInt64) };
            return numericTypes.Contains(col.DataType);
        }
        /// <summary>
        /// Only string and char columns count as text; a null column gives false.
        /// </summary>
        public static bool IsString(DataColumn col)
        {
            if (col == null)
                return false;
            var numericTypes = new[] { typeof(string), typeof(char) };
            return numericTypes.Contains(col.DataType);
        }

        /// <summary>
        /// MSSQL is 1, so OLEDB is 2 and Advantage is 3.
        /// </summary>
        public enum DbSourceType { MSSQL = 1, OLEDB, Advantage }
        private int iTrxFlag = 0;
        private bool IsP_HTRXInclude = false;
        private string sqlBackPAY = string.Empty;
        /// <summary>
        /// The source type is stored as its int value and starts as MSSQL.
        /// </summary>
        private int iDbSource = (int)DbSourceType.MSSQL;
        private string sParamSyntax = string.Empty;
    }
}
