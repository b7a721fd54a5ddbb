/*
 * Builds the multi-currency bank payment report. The constructor opens a database connection.
 * CreateReport opens the template chosen by SortBy, queries the period's bank transactions summed
 * per employee bank account, adds them as "dtMulti" and sets header values before running FlexCel.
 * Each CreateReport call closes the connection when it ends and reopens it at the start of the
 * next call. CreateReport returns null when the query succeeds but finds no rows, and throws when
 * the query fails. The CYCLE property is a display label, while CreateReport's cycle argument is
 * SQL text.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using FlexCel.XlsAdapter;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Adapters.MultiCurrencyReport
{
    public class MultiCurrencyAdapter
    {
        /// <summary>
        /// Labels produced by CYCLE; FullMonth exists here but not in BankExportModal.Cycle.
        /// </summary>
        public enum Cycle
        {
            MidMonth,
            EndMonth,
            MidandEndMonth,
            SpecialPeriod,
            BonusPeriod,
            FullMonth,
            Week1,
            Week2,
            Week3,
            Week4,
            Week5
        }

        /// <summary>
        /// Picks both the template file and the ROW# ordering in the query.
        /// </summary>
        public enum Sorting
        {
            CURRENCY_AND_EMPNAME,
            EMP_NAME
        }

        public DataSet ds { get; set; }
        public string COMPANY { get; set; }
        public string TITLE { get; set; }
        public string QUERY { get; set; }
        public string USERID { get; set; }
        public bool Decimal { get; set; }
        /// <summary>
        /// Builds the label as BankExportModal.CYCLE does, plus FullMonth, then appends suffixes.
        /// For example, EndMonth with IncludeBonus and IncludeSpecial gives "End Month /Bonus
        /// Period /Special Period".
        /// </summary>
        public string CYCLE
        {
            get
            {
                string renew = CycleType.ToString();
                switch (CycleType)
                {
                    case Cycle.MidMonth:
                    case Cycle.EndMonth:
                    case Cycle.FullMonth:
                        renew = renew.Insert(renew.IndexOf("Month"), " ");
                        break;
                    case Cycle.BonusPeriod:
                        renew = "Bonus Period";
                        break;
                    case Cycle.MidandEndMonth:
                        renew = "Mid and End Month";
                        break;
                    case Cycle.SpecialPeriod:
                        renew = "Special Period";
                        break;
                    case Cycle.Week1:
                    case Cycle.Week2:
                    case Cycle.Week3:
                    case Cycle.Week4:
                    case Cycle.Week5:
                        renew = CycleType.ToString().Insert(4, " ");
                        break;
                    default:
                        throw new Exception("Cycle is not defined.");
                }

                if (IncludeBonus) renew += " /Bonus Period";
                if (IncludeSpecial) renew += " /Special Period";

                return renew;
            }
        }
        public Cycle CycleType { get; set; }
        public bool IncludeBonus { get; set; }
        public bool IncludeSpecial { get; set; }
        public FlexcelUtility.Country Country { get; set; }
        public Sorting SortBy { get; set; }
        public string SortingDescription { get; set; }

        /// <summary>
        /// Currency sorting selects MulticurrencyReport_Currency.xls; otherwise
        /// MulticurrencyReport.xls is used. Inside a web request the name is mapped under
        /// MultiCurrency on the server; otherwise it sits beside the source file named in this
        /// frame's debug information.
        /// </summary>
        public string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return SortBy == Sorting.CURRENCY_AND_EMPNAME ?
                HttpContext.Current.Server.MapPath("MultiCurrency\\MulticurrencyReport_Currency.xls") :
                HttpContext.Current.Server.MapPath("MultiCurrency\\MulticurrencyReport.xls");
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + (SortBy == Sorting.CURRENCY_AND_EMPNAME ?
                        "\\MulticurrencyReport_Currency.xls" : "\\MulticurrencyReport.xls");
                }
            }
        }

        string tablename = "P_HTRX";
        /// <summary>
        /// DbConnect.SetDbVar is called on the type rather than the new instance, and before
        /// OpenConnection, so the token's settings are in place when the connection opens. With a
        /// null token, OpenConnection runs without that call. The open connection is kept in
        /// CONNECTIONS for CreateReport.
        /// </summary>
        public MultiCurrencyAdapter(DbToken dbToken)
        {
            dbconn = new DbConnect();
            if (dbToken != null)
            {
                DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id, dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }
            dbconn.OpenConnection();
            CONNECTIONS = dbconn.dbConn;
        }

        /// <summary>
        /// dtBankMaster is reset to null and set only when the result table exists and has rows.
        /// The return value is OpenTable's success flag, so true with a null table means an empty
        /// result.
        /// </summary>
        private bool LoadMultiCurrencyReportData(ref DataTable dtBankMaster, string period, string cycle, Query query)
        {
            dtBankMaster = null;

            string strSQL = string.Empty;

            Dictionary<string, object> sqlParam = new Dictionary<string, object>(); ;
            // The period is passed as a bound parameter prefixed with the connection's parameter
            // syntax, while the query fragments and the cycle text are inserted into the SQL as
            // plain text.
            sqlParam.Add(dbconn.ParamSyntax + "PERIOD", period);

            // EMP_DATA appends UQuery, XQuery and WQuery after "WHERE EMP_NO <> ''", so each must
            // be empty or a valid continuation of that condition. EMPBANK_DATA keeps bank rows
            // with a non-blank currency, beneficiary name and account number. BANKTRX_DATA joins
            // transactions on employee, account and bank id, and sums BANK_AMT as DECIMAL(10,2)
            // per account row. It filters by period and by "BANKTRX." followed by cycle, so cycle
            // must begin with a BANKTRX column. ROW# numbers rows by currency then name, or by
            // name alone.
            strSQL = $@"
                --employee
                WITH EMP_DATA AS (
                    SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE EMP_NO <> '' {query.UQuery}{query.XQuery}{query.WQuery} 
                ),
                --empbnk
                EMPBANK_DATA AS (
                        select EMP_BNK.EMP_NO, EMP_DATA.EMP_NAME, CURR_CODE,BEN_BANK_AC_NAME,BANK_AC_NO,B_BANK_SWIFTCODE,RECEIVER_BANK_NAME,B_BANK_ADDR1,B_BANK_ADDR2,B_BANK_ADDR3,B_COUNTRY,B_BANK_COUNTRY,B_PARTY_IDENTIFIER,INTER_BANK_SWIFTCODE,INTER_BANK_NAME,INTER_BANK_ADDR1,INTER_BANK_ADDR2,INTER_BANK_ADDR3,INTER_BANK_CTRY,INTER_BANK_PARTY_ID,DESCR4,CYCLE,ROUTE_MTD,INTER_BANK_ROUTE_MTD, BANK_ID 
                        from EMP_BNK INNER JOIN EMP_DATA ON EMP_BNK.EMP_NO = EMP_DATA.EMP_NO WHERE CURR_CODE <> '' AND CURR_CODE IS NOT NULL AND (BEN_BANK_AC_NAME IS NOT NULL AND BEN_BANK_AC_NAME <> '') AND (BANK_AC_NO IS NOT NULL AND BANK_AC_NO <> '')
                ),
                --banktrx
                BANKTRX_DATA AS (
                    SELECT CONVERT(DECIMAL(10,2), SUM(BANK_AMT)) AS BANK_AMT, EMPBANK_DATA.* FROM BANKTRX INNER JOIN EMPBANK_DATA ON 
                    BANKTRX.EMP_NO = EMPBANK_DATA.EMP_NO AND BANKTRX.BANK_AC_NO = EMPBANK_DATA.[BANK_AC_NO] AND BANKTRX.BANK_ID = EMPBANK_DATA.BANK_ID
                    WHERE [PERIOD] = {dbconn.ParamSyntax}PERIOD AND BANKTRX.{cycle}
                    GROUP BY EMPBANK_DATA.EMP_NO, EMP_NAME, EMPBANK_DATA.CURR_CODE,BEN_BANK_AC_NAME,
                    EMPBANK_DATA.BANK_AC_NO,B_BANK_SWIFTCODE,RECEIVER_BANK_NAME,B_BANK_ADDR1,
                    B_BANK_ADDR2,B_BANK_ADDR3,B_COUNTRY,B_BANK_COUNTRY,B_PARTY_IDENTIFIER,
                    INTER_BANK_SWIFTCODE,INTER_BANK_NAME,INTER_BANK_ADDR1,INTER_BANK_ADDR2,
                    INTER_BANK_ADDR3,INTER_BANK_CTRY,INTER_BANK_PARTY_ID,DESCR4,EMPBANK_DATA.CYCLE,ROUTE_MTD,
                    INTER_BANK_ROUTE_MTD, EMPBANK_DATA.BANK_ID
                )
                SELECT ROW_NUMBER() OVER (ORDER BY 
                {(SortBy == Sorting.CURRENCY_AND_EMPNAME ? "CURR_CODE, EMP_NAME" : "EMP_NAME")}) AS ROW#, * 
                FROM BANKTRX_DATA ";


            bool bOK = dbconn.OpenTable(strSQL, "tblTempMultiCurr", sqlParam);

            if (!bOK)
            {
                return bOK;
            }

            if (dbconn.dbDataSet.Tables["tblTempMultiCurr"] != null && dbconn.dbDataSet.Tables["tblTempMultiCurr"].Rows.Count > 0)
            {
                dtBankMaster = dbconn.dbDataSet.Tables["tblTempMultiCurr"];
            }

            return bOK;
        }

        private string GetTemplateFilePath()
        {
            return ReportTemplateFilePath;
        }

        /// <summary>
        /// Returns an empty string when the company profile cannot be opened. Otherwise it reads
        /// the first row, so an empty company table makes Rows[0] throw.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter companyname = new CompanynameAdapter();
            string strCompany = string.Empty;
            bool bOK = companyname.OpenTableCompanyProfile(ref dbconn, false, "CompanyTable");
            if (!bOK)
            {
                return "";
            }
            DataRow FObject = dbconn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompany = FObject["COMPANY"].ToString().Trim();
            return strCompany;
        }

        private DataTable dtDropCent;
        private string _FCURR_CODE;
        private DbConnect dbconn;
        private IDbConnection CONNECTIONS;
        public XlsFile CreateReport(string period, string cycle, Query query)
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(GetTemplateFilePath());

            // When Decimal is set, the currency template's cell at row 33, column 6 gets a grouped
            // two-decimal format. Its visible format is read and changed, then added to the
            // workbook, and the new format index is assigned to the cell.
            if (Decimal && SortBy == Sorting.CURRENCY_AND_EMPNAME)
            {
                FlexCel.Core.TFlxFormat format = Result.GetCellVisibleFormatDef(33, 6);
                format.Format = "#,##0.00";
                Result.SetCellFormat(33, 6, Result.AddFormat(format));
            }

            // Reopens the connection because the finally block below closes it after every call.
            if (CONNECTIONS.State == ConnectionState.Closed) CONNECTIONS.Open();
            try
            {
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    DataTable dtBankMaster = new DataTable();
                    if (LoadMultiCurrencyReportData(ref dtBankMaster, period, cycle, query))
                    {
                        // Returns null for an empty result; the finally block still closes the
                        // connection.
                        if (dtBankMaster == null) return null;
                        fr.AddTable("dtMulti", dtBankMaster);
                    }
                    else throw new Exception("Something wrong on the database : " + dbconn.ErrMsg);

                    fr.SetValue("COMPANY", GetCompanyName());
                    fr.SetValue("QUERY", QUERY);
                    fr.SetValue("USERID", USERID);
                    fr.SetValue("CYCLE", CYCLE);
                    // The timestamp starts with a space and uses 12-hour time with AM/PM.
                    fr.SetValue("Date", DateTime.Now.ToString(" dd/MM/yyyy hh:mm:ss tt"));
                    fr.SetValue("Decimal", FlexcelUtility.BooleanToString(Decimal));

                    fr.Run(Result);

                    return Result;
                }
            }
            finally
            {
                CONNECTIONS.Close();
            }
        }
    }
}
