/*
 * Builds the output columns of a general-ledger export row from a transaction row, an employee row
 * and a GL settings object, and maintains GL output mappings in the database. Each row carries an
 * INDICATOR of "H" (header) or "I" (line item): header-only fields are blanked on "I" rows and
 * line fields on "H" rows, and removeExtraRow and renderFinalAmount then trim and total the
 * finished table. Several render steps read columns written by others (COMPANY, REF), so their
 * call order matters. The mapping CRUD methods share the dbConnection field, opening and closing
 * their own connection only when none is open. RenderGLParamData loads GL parameters into the GL
 * object and into instance fields that the render helpers and queries read later.
 */
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        # region Render Function
        /// <summary>
        /// MISCDES1 is cleared first and filled only for the FORMAT1 report type. Claim
        /// transactions on rows whose GLType is not "B" get NOTE and REMARK joined by a space. "B"
        /// rows get "PAYROLL/" plus the posting date as two-digit year and two-digit month. Any
        /// other case leaves the value empty.
        /// </summary>
        private void RenderMISCDES1(ref DataRow dr, GL glObj, DataRow drTransaction, Period period)
        {
            dr["MISCDES1"] = "";
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                    {
                        dr["MISCDES1"] = drTransaction["NOTE"].ToString().Trim() + " " + drTransaction["REMARK"].ToString().Trim();
                        // The length check and the cut both work on the trimmed text, so a blank
                        // NOTE leaves no leading space. The cut keeps the first 35 characters of
                        // anything longer.
                        if (dr["MISCDES1"].ToString().Trim().Length > 35) dr["MISCDES1"] = dr["MISCDES1"].ToString().Trim().Substring(0, 35);
                    }
                }
                else dr["MISCDES1"] = "PAYROLL/" + glObj.DateofPosting.ToString("yyMM").Trim();
            }
        }

        /// <summary>
        /// Line-item rows get an empty COMPANY and stop here. Other rows map the employee's company
        /// name to a code, and any other name, including an empty one, falls to the default code.
        /// </summary>
        private void RenderQuessCompany(ref DataRow dr, DataRow drEmployee)
        {
            if (dr["INDICATOR"].ToString().Trim() == "I") { dr["COMPANY"] = ""; return; 

            }

            switch (drEmployee["COMPANY"].ToString().Trim())
            {
                case "QUESS": dr["COMPANY"] = "2600"; break;
                case "QUESS SELECT": dr["COMPANY"] = "2610"; break;
                default: dr["COMPANY"] = "2110"; break;
            }
        }

        /// <summary>
        /// Document type, document date, reference number and header text all follow one rule:
        /// blank on "I" rows and set only on other rows.
        /// </summary>
        private void RenderDocumentType(ref DataRow dr)
        {
            if (dr["INDICATOR"].ToString().Trim() == "I") { dr["DOCUMENT_TYPE"] = ""; return; }

            dr["DOCUMENT_TYPE"] = "SA";
        }

        private void RenderDocumentDate(ref DataRow dr, GL globj)
        {
            if (dr["INDICATOR"].ToString().Trim() == "I") { dr["DOCUMENT_DATE"] = ""; return; }
            // PostingDate is copied as is, with no formatting applied here.
            dr["DOCUMENT_DATE"] = globj.PostingDate;
        }

        private void RenderQuessReferenceNo(ref DataRow dr, DataRow drTransaction)
        {
            if (dr["INDICATOR"].ToString().Trim() == "I") { dr["REFERENCE_NO"] = ""; return; }
            // The reference number comes from the transaction's QUERY column, trimmed.
            dr["REFERENCE_NO"] = drTransaction["QUERY"].ToString().Trim();
        }

        private void RenderQuessHeaderText(ref DataRow dr)
        {
            if (dr["INDICATOR"].ToString().Trim() == "I") { dr["HEADER_TEXT"] = ""; return; }
            // quessPeriodString is an instance field read as it stands at call time, so whatever
            // sets it has to run before this method.
            dr["HEADER_TEXT"] = quessPeriodString;
        }

        /// <summary>
        /// Posting key, line text, GL account, cost centre, profit centre and login number are line
        /// fields: "H" rows get them blank.
        /// </summary>
        private void RenderQuessPostingKey(ref DataRow dr)
        {
            if (dr["INDICATOR"].ToString().Trim() == "H") { dr["POSTING_KEY"] = ""; return; }

            // Only "D" gives key 40; "C", blank or any other value gives 50.
            if (dr["Debit_Credit"].ToString().Trim() == "D") dr["POSTING_KEY"] = "40"; else { dr["POSTING_KEY"] = "50"; }
        }

        private void RenderLineItemText(ref DataRow dr, DataRow drTransaction)
        {
            if (dr["INDICATOR"].ToString().Trim() == "H") { dr["LINE_ITEM_TEXT"] = ""; return; }
            // PERIOD is read as a yyyyMM integer. Dividing by 100 gives the year, and the
            // remainder gives the month, so a value ending in 03 yields month 3. A non-numeric
            // PERIOD makes int.Parse throw, and a month outside 1–12 makes the DateTime
            // constructor throw.
            int iPeriod = int.Parse(drTransaction["PERIOD"].ToString().Trim());
            int year = iPeriod / 100;
            int month = iPeriod % 100;
            DateTime dt = new DateTime(year, month, 1);
            // The abbreviated month name follows the current culture.
            dr["LINE_ITEM_TEXT"] = dt.ToString("MMM yyyy") + " SALARY";
        }

        private void RenderQuessGLAccount(ref DataRow dr)
        {
            if (dr["INDICATOR"].ToString().Trim() == "H") { dr["GLAccount"] = ""; return; }
            dr["GLAccount"] = dr["GlCode"].ToString().Trim();
        }

        private void RenderQuessCost_Centre(ref DataRow dr, GL glObj)
        {
            // Both cost-centre fields are cleared before the early return, so header rows and rows
            // whose GLType is not "P" end up empty.
            dr["Cost_Centre"] = "";
            dr["COST_CENTRE_DESC"] = "";
            if (dr["INDICATOR"].ToString().Trim() == "H") { return; }

            if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
            }
        }

        private void RenderPROFIT_CENTRE(ref DataRow dr, GL glObj)
        {
            dr["PROFIT_CENTRE"] = "";

            if (dr["INDICATOR"].ToString().Trim() == "H") { return; }

            if (dr["GLType"].ToString().Trim() == "B")
            {
                // For "B" rows the profit centre takes the cost-centre description, not the
                // cost-centre code.
                dr["PROFIT_CENTRE"] = glObj.Cost_Centre_Desc;
            }
        }

        private void RenderLOGIN_EMPLOYEE_NO(ref DataRow dr)
        {
            if (dr["INDICATOR"].ToString().Trim() == "H") { dr["LOGIN_EMPLOYEE_NO"] = ""; return; }
            // userEmpNo is an instance field. Its value is written as it stands when the call is
            // made.
            dr["LOGIN_EMPLOYEE_NO"] = userEmpNo;
        }

        /// <summary>
        /// Builds the header text for a payroll period range. Both periods are compared as whole
        /// integers and put in order, so dt holds the earlier month and dtTo the later one. Equal
        /// periods take the else branch, which makes dt equal to dtTo. The month comes from the
        /// last two characters and the year from the first four.
        /// </summary>
        private string renderQuessPeriodString(ReportUtility reportUtil)
        {
            DateTime dt = default(DateTime);
            DateTime dtTo = dt;
            if (int.Parse(reportUtil.PeriodFrom) < int.Parse(reportUtil.PeriodTo))
            {
                dt = new DateTime(int.Parse(reportUtil.PeriodFrom.Substring(0, 4)), int.Parse(reportUtil.PeriodFrom.Substring(reportUtil.PeriodFrom.Length - 2)), 1);
                dtTo = new DateTime(int.Parse(reportUtil.PeriodTo.Substring(0, 4)), int.Parse(reportUtil.PeriodTo.Substring(reportUtil.PeriodFrom.Length - 2)), 1);
            }
            else
            {
                dtTo = new DateTime(int.Parse(reportUtil.PeriodFrom.Substring(0, 4)), int.Parse(reportUtil.PeriodFrom.Substring(reportUtil.PeriodFrom.Length - 2)), 1);
                dt = new DateTime(int.Parse(reportUtil.PeriodTo.Substring(0, 4)), int.Parse(reportUtil.PeriodTo.Substring(reportUtil.PeriodFrom.Length - 2)), 1);
            }
            DateTime dtTemp = dt;
            string periodSTR = "";
            // The loop emits at most two month names. On the first pass, i is bumped when start
            // equals end, so a single period gives "Mmm yyyy Salary". Otherwise the second pass
            // moves one month forward and appends " + " and the next month name. When that step
            // crosses into a new year, the start year is inserted first, giving "Dec yyyy + Jan
            // yyyy Salary" with the later year at the end.
            for (int i = 0; i < 2; i++)
            {
                if (dtTemp.ToString().Trim() == dtTo.ToString().Trim()) { i++; }
                if (periodSTR != "") { dtTemp = dtTemp.AddMonths(1); if (dtTemp.ToString("yyyy").Trim() != dt.ToString("yyyy").Trim()) { periodSTR = periodSTR + " " + dt.ToString("yyyy").Trim(); } periodSTR += " + "; }
                periodSTR += dtTemp.ToString("MMM").Trim();
            }
            // The trailing year is taken from the last month emitted, not from dtTo.
            return periodSTR + " " + dtTemp.ToString("yyyy").Trim() + " Salary";
        }

        /// <summary>
        /// Removes header rows from the table. For the "text" report type only credit headers are
        /// dropped and debit headers stay. For any other type every header row is dropped.
        /// </summary>
        private void removeExtraRow(ref DataTable dtTransaction, GL glObj)
        {
            // Select returns an array snapshot, so removing rows from the table inside the loop
            // does not disturb the enumeration.
            DataRow[] rows = dtTransaction.Select("INDICATOR='H'");
            foreach (DataRow dr in rows)
            {
                if (glObj.GLProcessReportType == "text") { if (dr["Debit_Credit"].ToString().Trim() == "C") dtTransaction.Rows.Remove(dr); }
                else
                {
                    dtTransaction.Rows.Remove(dr);
                }
            }
            // AcceptChanges commits the removals so that later reads of the table see only the
            // remaining rows.
            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// Writes the final Amount column. Header rows get an empty string. Debit rows take the
        /// absolute value of ShowDebit, and all other rows take the absolute value of ShowCredit.
        /// For example, a ShowCredit of -150.25 becomes 150.25.
        /// </summary>
        private void renderFinalAmount(ref DataTable dtTransaction)
        {
            foreach (DataRow dr in dtTransaction.Rows)
            {
                if (dr["INDICATOR"].ToString().Trim() == "H") { dr["Amount"] = ""; continue; }

                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    // decimal.Parse throws when the source column is empty or not numeric, which
                    // stops the whole pass.
                    dr["Amount"] = Math.Abs(decimal.Parse(dr["ShowDebit"].ToString().Trim()));
                }
                else
                {
                    dr["Amount"] = Math.Abs(decimal.Parse(dr["ShowCredit"].ToString().Trim()));
                }
            }
            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// For "P" rows the cost centre is appended with no separator, so GLCode "500100" and cost
        /// centre "CC01" give "500100CC01". Other rows use the bare GLCode.
        /// </summary>
        private void RenderAccount(ref DataRow dr, GL glObj)
        {
            if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["ACCOUNT"] = dr["GLCode"].ToString().Trim() + glObj.Cost_Centre;
            }
            else
            {
                dr["ACCOUNT"] = dr["GLCode"].ToString().Trim();
            }
        }

        /// <summary>
        /// When FREEFIELD2 is set, DESCRIPTION is written only if the cost centre is in
        /// freeField2CSTMapList; otherwise the column is left as it was. Employees without
        /// FREEFIELD2 always get the "FT" prefix. BONUAWS uses the period-end year and BONU uses
        /// the year before it, so a period ending in year 25 gives "Yr25" and "Yr24". Any other
        /// paycode uses the month and year, as in "FT-Jan25-" followed by LineDesc.
        /// </summary>
        private void RenderDescription(ref DataRow dr, DataRow drEmployee, GL glObj, Period period)
        {
            if (!string.IsNullOrEmpty(drEmployee["FREEFIELD2"].ToString().Trim()))
            {
                if (freeField2CSTMapList.Contains(glObj.Cost_Centre))
                {
                    if (dr["PAYCODE"].ToString().Trim() == "BONUAWS") dr["DESCRIPTION"] = drEmployee["FREEFIELD2"].ToString().Trim() + "-Yr" + period.EndDate.ToString("yy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
                    else if (dr["PAYCODE"].ToString().Trim() == "BONU") dr["DESCRIPTION"] = drEmployee["FREEFIELD2"].ToString().Trim() + "-Yr" + period.EndDate.AddYears(-1).ToString("yy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
                    else dr["DESCRIPTION"] = drEmployee["FREEFIELD2"].ToString().Trim() + "-" + period.EndDate.ToString("MMMyy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
                }
            }
            else
            {
                if (dr["PAYCODE"].ToString().Trim() == "BONUAWS") dr["DESCRIPTION"] = "FT-Yr" + period.EndDate.ToString("yy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
                else if (dr["PAYCODE"].ToString().Trim() == "BONU") dr["DESCRIPTION"] = "FT-Yr" + period.EndDate.AddYears(-1).ToString("yy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
                else dr["DESCRIPTION"] = "FT-" + period.EndDate.ToString("MMMyy").Trim() + "-" + dr["LineDesc"].ToString().Trim();
            }
        }

        private void RenderHeaderText(ref DataRow dr, Period period)
        {
            // Header text is "Payroll-" followed by the period value.
            dr["HEADER_TEXT"] = "Payroll-" + period.Value.ToString().Trim();
        }

        /// <summary>
        /// Each COMMAPList entry is read as "from:to". The loop does not stop at the first hit, so
        /// the last matching entry wins, and a company with no match keeps its own name. An entry
        /// without ':' throws when its first part matches, because index 1 does not exist.
        /// </summary>
        private void RenderRssCompany(ref DataRow dr, DataRow drEmployee)
        {
            string company = drEmployee["COMPANY"].ToString().Trim();
            foreach (string s in COMMAPList)
            {
                List<string> keyValuePair = s.Split(':').ToList<string>();
                if (drEmployee["COMPANY"].ToString().Trim() == keyValuePair[0].ToString().Trim()) company = keyValuePair[1].ToString().Trim();
            }

            dr["COMPANY"] = company;
        }

        private void RenderRef(ref DataRow dr, Period period)
        {
            // REF is built from COMPANY, so the company column has to be rendered before this
            // call. It joins the company code, the period start as yyyyMM and periodRunningNo.
            dr["REF"] = dr["COMPANY"].ToString().Trim() + period.StartDate.ToString("yyyyMM").ToUpper().Trim() + periodRunningNo;
        }

        private void RenderDepartment(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            // "P" rows take the GL object's department. Other rows build it from COMPANY plus a
            // suffix, so COMPANY must already be set.
            if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["DEPARTMENT"] = glObj.Department;
            }
            else
            {
                // GL code 144030 is the only code that gets suffix "0021"; every other code gets
                // "0001".
                string subDepartment = dr["GLCode"].ToString().Trim() == "144030" ? "0021" : "0001";
                dr["DEPARTMENT"] = dr["COMPANY"].ToString().Trim() + subDepartment;
            }
        }

        private void RenderCostCenter(ref DataRow dr, GL glObj)
        {
            // Only "P" rows carry a cost centre; all other GLTypes get an empty string.
            if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["COST_CENTER"] = glObj.Cost_Centre;
            }
            else
            {
                dr["COST_CENTER"] = "";
            }
        }

        private void RenderText(ref DataRow dr, DataRow drEmployee)
        {
            // Joins REF and the trimmed LineDesc with an underscore, so REF must be rendered
            // first.
            dr["TEXT"] = string.Format("{0}_{1}", dr["REF"], dr["LineDesc"].ToString().Trim());
        }

        /// <summary>
        /// A null claim returns false. When the claim has rows, their EMPLOYER_AMOUNT values are
        /// summed, with DBNull counted as 0, and the sum must equal amtEe exactly. A null or empty
        /// result counts as valid and returns true.
        /// </summary>
        public bool ValidateReimbursementClaimAmount(Claim claim, decimal amtEe, AccessToken accessToken)
        {
            ClaimBAL claimBal = new ClaimBAL();
            if (claim == null) return false;

            DataTable claimTable = claimBal.Load(claim, accessToken);
            if (claimTable != null && claimTable.Rows.Count > 0)
            {
                decimal totalAmt;
                totalAmt = 0;
                foreach (DataRow dr in claimTable.Rows) totalAmt += dr["EMPLOYER_AMOUNT"] is DBNull ? 0 : Convert.ToDecimal(dr["EMPLOYER_AMOUNT"].ToString());
                return (totalAmt == amtEe);
            }
            else return true;
        }

        private void SwapPostingKey(ref DataRow dr)
        {
            // Flips "D" to "C" and "C" to "D". A null row or any other value is left alone.
            if (dr != null && dr["Debit_Credit"].ToString().Trim() == "D") dr["Debit_Credit"] = "C";
            else if ((dr != null && dr["Debit_Credit"].ToString().Trim() == "C")) dr["Debit_Credit"] = "D";
        }

        /// <summary>
        /// Looks up the row's paycode in dtAllowanceForSwap. A swap is needed when the allowance's
        /// GL_IDENTIFIER sign disagrees with Amount1: "+" with a negative amount, or "-" with a
        /// positive one. A zero amount, a missing allowance or a blank identifier returns false.
        /// </summary>
        private bool IsSwapPostKeyRequired(DataRow dr, Period period, AccessToken accessToken)
        {
            if (dr != null && dr["Paycode"].ToString() != string.Empty && dr["Amount1"].ToString() != string.Empty)
            {
                DataRow[] drAllowance = dtAllowanceForSwap.Select("ALLOW_CODE='" + dr["PayCode"].ToString().Trim() + "'");
                object glIdentifier = string.Empty;
                if (drAllowance.Count() > 0) glIdentifier = drAllowance[0]["GL_IDENTIFIER"].ToString().Trim();
                if (glIdentifier != null && glIdentifier.ToString().Trim() != string.Empty)
                {
                    string gl = glIdentifier.ToString().Trim();
                    // The cast requires Amount1 to hold a boxed decimal; any other stored type
                    // throws InvalidCastException.
                    if (gl == "+" && (decimal)dr["Amount1"] < 0) return true;
                    else if (gl == "-" && (decimal)dr["Amount1"] > 0) return true;
                }
            }
            return false;
        }
        # endregion

        #region GLOutputMapping
        /// <summary>
        /// When the shared dbConnection is null, the method opens its own connection and closes and
        /// clears it in finally. Otherwise it reuses the caller's open connection and leaves it
        /// open. The result is a DataSet holding the single loaded table.
        /// </summary>
        public DataSet Load(GLOutputMapping glOutputMapping, AccessToken accesstoken)
        {
            DbToken DatabaseToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DataTable dtGLOutputMapping = new DataTable();

            GLOutputMappingDAL glOutputMappingDAL = new GLOutputMappingDAL();
            bool localTrans = false;
            try
            {
                if (dbConnection == null)
                {
                    localTrans = true;
                    dbConnection = new Lorrerex.DbUtil.DbConnect();
                    dbConnection.OpenConnection(DatabaseToken);
                }
                dtGLOutputMapping = glOutputMappingDAL.Load(glOutputMapping, dbConnection);
                ds.Tables.Add(dtGLOutputMapping);
            }
            catch (Exception) { throw; }
            finally
            {
                if (localTrans)
                {
                    dbConnection.CloseConnection();
                    dbConnection = null;
                }
                glOutputMappingDAL = null;
            }
            return ds;
        }

        /// <summary>
        /// Uses the same connection pattern as Load. It runs without a transaction and returns the
        /// DAL's result.
        /// </summary>
        public bool Update(GLOutputMapping glOutputMapping, AccessToken accesstoken)
        {
            DbToken DatabaseToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GLOutputMappingDAL dao = new GLOutputMappingDAL();
            bool localTrans = false;
            try
            {
                if (dbConnection == null)
                {
                    localTrans = true;
                    dbConnection = new Lorrerex.DbUtil.DbConnect();
                    dbConnection.OpenConnection(DatabaseToken);
                }
                return dao.Update(glOutputMapping, dbConnection);
            }
            catch (Exception) { throw; }
            finally
            {
                if (localTrans)
                {
                    dbConnection.CloseConnection();
                    dbConnection = null;
                }
            }
        }

        /// <summary>
        /// A transaction is begun only when this method opens its own connection. It is committed
        /// only when the DAL reports success, and rolled back before the rethrow when an exception
        /// occurs. A false result returns false without a commit, and the connection is then
        /// closed.
        /// </summary>
        public bool Insert(GLOutputMapping glOutputMapping, AccessToken accesstoken)
        {
            DataTable dtGLOutputMapping = new DataTable();
            DbToken DatabaseToken = MiscBAL.initsqlserverDbToken(accesstoken);
            GLOutputMappingDAL dao = new GLOutputMappingDAL();
            bool localTrans = false;
            try
            {
                if (dbConnection == null)
                {
                    localTrans = true;
                    dbConnection = new Lorrerex.DbUtil.DbConnect();
                    dbConnection.OpenConnection(DatabaseToken);
                    dbConnection.TransBegin();
                }

                bool retVal = dao.Insert(glOutputMapping, dbConnection);

                if (retVal && localTrans) dbConnection.TransCommit();

                return retVal;
            }
            catch (Exception)
            {
                if (localTrans)
                {
                    dbConnection.TransRollback();
                }
                throw;
            }
            finally
            {
                dao = null;
                if (localTrans)
                {
                    dbConnection.CloseConnection();
                    dbConnection = null;
                }
            }
        }

        /// <summary>
        /// Uses the same connection pattern as Update and returns the DAL's result.
        /// </summary>
        public bool Delete(GLOutputMapping glOutputMapping, AccessToken accessToken)
        {
            DbToken DatabaseToken = MiscBAL.initsqlserverDbToken(accessToken);
            bool localTrans = false;

            GLOutputMappingDAL dao = new GLOutputMappingDAL();
            DataSet ds = new DataSet();
            try
            {
                if (dbConnection == null)
                {
                    localTrans = true;
                    dbConnection = new Lorrerex.DbUtil.DbConnect();
                    dbConnection.OpenConnection(DatabaseToken);
                }
                return dao.Delete(glOutputMapping, dbConnection);
            }
            catch (Exception) { throw; }
            finally
            {
                if (localTrans)
                {
                    dbConnection.CloseConnection();
                    dbConnection = null;
                }
            }
        }
        #endregion

        #region GL By Payroll Database
        /// <summary>
        /// Returns one row per column of the table built by CreateTable, holding the original
        /// column name and its upper-case form. When CreateTable returns null, null is passed on.
        /// </summary>
        public DataTable GetResultDataTable(GL glObj)
        {
            DataTable dtTransaction = CreateTable(glObj);
            if (dtTransaction == null) return null;

            DataTable dtResultDataColumns = new DataTable("ResultDataColumns");
            dtResultDataColumns.Columns.Add("DataCol", typeof(System.String));
            dtResultDataColumns.Columns.Add("DataColName", typeof(System.String));

            foreach (DataColumn column in dtTransaction.Columns)
            {
                DataRow drTemp = dtResultDataColumns.NewRow();
                drTemp["DataCol"] = column.ColumnName;
                drTemp["DataColName"] = column.ColumnName.ToUpper();
                dtResultDataColumns.Rows.Add(drTemp);
            }
            return dtResultDataColumns;
        }

        private void renderWICAAccountType(ref DataRow dr, DataRow drGLHeaderNew)
        {
            // RENDER ACCOUNT TYPE
            dr["ACCOUNT_TYPE"] = "";
            // Debit rows take the header's DR_ACCOUNT_TYPE. Any other Debit_Credit value,
            // including blank, takes CR_ACCOUNT_TYPE.
            dr["ACCOUNT_TYPE"] = dr["Debit_Credit"].ToString().Trim() == "D" ? drGLHeaderNew["DR_ACCOUNT_TYPE"].ToString().Trim() : drGLHeaderNew["CR_ACCOUNT_TYPE"].ToString().Trim();
        }

        private void renderWICATransactionText(ref DataRow dr, Period period, string employeeAlias = "")
        {
            // RENDER TRANSACTION TEXT
            dr["TRANSACTION_TEXT"] = processWICATransactionText(dr["lineDesc"].ToString().Trim(), period, employeeAlias);
        }

        /// <summary>
        /// Builds "JE", the period end as "yy MM" (with a space), the fixed "03" and an underscore,
        /// then lineDesc and an underscore, then the alias and an underscore when one is given, and
        /// finally the end month as "MMM yy". For lineDesc "Salary" with no alias, the result has
        /// the form "JEyy MM03_Salary_MMM yy".
        /// </summary>
        private string processWICATransactionText(string lineDesc, Period period, string employeeAlias)
        {
            string DESCRIPTION_CORE = "JE" + period.EndDate.ToString("yy MM").Trim() + "03" + "_";
            string DESCRIPTION_OPTIONAL = lineDesc + "_";
            if (employeeAlias != "") DESCRIPTION_OPTIONAL += employeeAlias + "_"; // OPTIONAL
            string DESCRIPTION_END = period.EndDate.ToString("MMM yy").Trim() ?? "";

            return DESCRIPTION_CORE + DESCRIPTION_OPTIONAL + DESCRIPTION_END;
        }

        private void renderWICAReverseEntry(ref DataRow dr, DataRow drTransaction, GL glObj)
        {
            // Only the FWL paycode gets a reverse entry, taken from CUSTOM_FIELD; all others stay
            // empty.
            dr["REVERSE_ENTRY"] = "";
            if (drTransaction["PAYCODE"].ToString().Trim() == "FWL") dr["REVERSE_ENTRY"] = glObj.CUSTOM_FIELD.ToString().Trim();
        }

        private void renderWICAReverseDate(ref DataRow dr, DataRow drTransaction, GL glObj)
        {
            dr["REVERSE_DATE"] = "";
            // FWL rows get the posting date formatted day.month.year with dots; other paycodes
            // stay empty.
            if (drTransaction["PAYCODE"].ToString().Trim() == "FWL") dr["REVERSE_DATE"] = glObj.DateofPosting.ToString("dd.MM.yyyy").Trim();
        }

        public string DisplayEmployeeCompanyAsMsg(GL glObj)
        {
            // Only GL code BMWL gets a company prefix for messages; all other codes return an
            // empty string.
            if (glObj.CODE == "BMWL")
            {
                return "Company : " + glObj.COMPANY.Trim() + ", ";
            }
            return "";
        }

        /// <summary>
        /// glObj.KEY is overwritten before each lookup, so the object leaves holding the last key
        /// used, "BONUCPF". Some results go to instance fields (glCategory, SIN01, CST_BRAND,
        /// CST_BS, isSplitBonusCpfER, CST_GLPARA_CODE) that other methods read. This method only
        /// ever sets the boolean flags to true, so a flag that is already true stays true.
        /// </summary>
        public void RenderGLParamData(ref GL glObj, AccessToken accessToken)
        {
            glObj.KEY = "LUMP_SUM";
            glObj.GL_LUMP_SUM = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "GLLINE";
            glObj.GLDESC = GLPara_GetParameter(glObj, accessToken);
            // The GL line flag is set when the parameter's trimmed value equals its own key text,
            // "GLLINE".
            if (glObj.GLDESC.Trim() == "GLLINE") glObj.HasGLLine = true;

            glObj.KEY = "SUBCODE";
            string hasSubCode = GLPara_GetParameter(glObj, accessToken);
            // The SUBCODE value is compared untrimmed, so surrounding spaces prevent a match.
            if (hasSubCode == "SUBCODE") glObj.HasSubCode = true;

            glObj.KEY = "GL_SDF";
            glObj.SDFRounding = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "GL_TYPE";
            glObj.Category = GLPara_GetParameter(glObj, accessToken);
            glCategory = glObj.Category;
            if (!string.IsNullOrEmpty(glObj.Category.Trim())) glObj.HasGLHeaderCategory = true;

            glObj.KEY = "CPF";
            glObj.BONUPARA = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "NOCOSCTR";
            glObj.NOCOSTCTR = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "VB_CODE";
            glObj.BONUSV = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "SUM_ITEM";
            glObj.LUMP_SUM_PAYITEM = GLPara_GetParameter(glObj, accessToken);
            
            glObj.KEY = "GL_DRACC";
            glObj.DUMMY_DRACC = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "CST_MAP";
            glObj.CST_MAPPING = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "BLANKCST";
            glObj.BlankCostCentreGLCode = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "SIN01";
            SIN01 = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "BRAND";
            CST_BRAND = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "CST_BS";
            CST_BS = GLPara_GetParameter(glObj, accessToken);

            glObj.KEY = "BONUCPF";
            string isCpfSplitNeeded = GLPara_GetParameter(glObj, accessToken);
            // Bonus CPF splitting is switched on only by the exact value "T".
            if (isCpfSplitNeeded == "T") isSplitBonusCpfER = true;

            CST_GLPARA_CODE = glObj.CODE;
        }

        /// <summary>
        /// No logged errors means the result is valid. Errors without GL_BPFV set to "T" mean it is
        /// invalid. With "T", each non-null error description must contain one of three tolerated
        /// messages, and any other description makes the result invalid. Rows with a null
        /// description are skipped.
        /// </summary>
        public bool IsValidResult(AccessToken accessToken)
        {
            GL glObj = new GL
            {
                CODE = GetCODE(accessToken),
                KEY = "GL_BPFV",
            };
            string isSubmitted = GLPara_GetParameter(glObj, accessToken);
            DataTable dtError = GLErrorLog_GetAll(accessToken).Tables[0];
            if (dtError.Rows.Count == 0) return true;
            else if (dtError.Rows.Count > 0 && isSubmitted != "T") return false;
            else
            {
                foreach (DataRow dr in dtError.Rows)
                {
                    if (!(dr["ErrorDescription"] is DBNull) && (!dr["ErrorDescription"].ToString().Trim().Contains("Cost Centre is not assigned for Employee")
                            && !dr["ErrorDescription"].ToString().Trim().Contains("NOT MATCH WITH COST CENTER ALLOCATION COSTCENTER") && !dr["ErrorDescription"].ToString().Trim().Contains("claim amount is not tally with the payroll amount. Please check."))) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the line-2 free-field captions for NUM4 and NUM5, and loads the employee's
        /// NUMERIC4 and NUMERIC5 values only when glid is "SEA". Any other glid returns an empty
        /// table with no columns. The method uses dbConnection directly, so a connection must
        /// already be open.
        /// </summary>
        private DataTable SplitbyFreeFieldCompany(DataRow drTemp1, string glid, Period period)
        {
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            ReportUtility reportUtil = new ReportUtility();
            reportUtil.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
            GLCodeDAL GlDAL = new GLCodeDAL();

            DataTable dt = new DataTable();
            DataTable drEmp = null;
            DataTable dtTemp = new DataTable();
            string sqlfreeField = "SELECT * FROM FREEFIELD WHERE LINE=2 AND CTLFIELD in ('NUM4','NUM5') ";
            dbConnection.FillTable(sqlfreeField, false, ref dt);

            if (glid == "SEA")
            {
                drEmp = empMiscDAL.GetGL_FreeFieldByColumnName(reportUtil, "NUMERIC4,NUMERIC5", dbConnection);
            }

            if (drEmp != null && drEmp.Rows.Count > 0)
            {
                dtTemp.Columns.Add("EMP_CODE", typeof(string));
                dtTemp.Columns.Add("PERIOD", typeof(string));
                dtTemp.Columns.Add("COMPANY", typeof(string));
                dtTemp.Columns.Add("D_PERCENT", typeof(string));
                DataRow drNew;
                string numeric_1 = "NUMERIC";
                int num = 4;
                string numeric = "NUMERIC" + num.ToString();
                // Captions are paired with NUMERIC4, NUMERIC5 and so on in the order the query
                // returns them. A third caption row would ask for NUMERIC6, which the employee
                // query does not select, and the lookup would throw.
                foreach (DataRow drFF in dt.Rows)
                {
                    numeric = numeric_1 + num.ToString();
                    num++;
                    drNew = dtTemp.NewRow();
                    drNew["EMP_CODE"] = drTemp1["EMP_CODE"].ToString().Trim();
                    drNew["PERIOD"] = period.sPeriod;
                    drNew["COMPANY"] = drFF["CAPTION"].ToString().Trim();
                    // An empty percentage is stored as "0". The value is kept as a string.
                    drNew["D_PERCENT"] = (drEmp.Rows[0][numeric].ToString().Trim() == string.Empty ? "0" : drEmp.Rows[0][numeric].ToString().Trim());
                    dtTemp.Rows.Add(drNew);
                }
            }
            return dtTemp;
        }

        private DataTable SplitbyRPTRX2Table(DataRow drTemp1, GL glObj, Period period, Cycle cycle)
        {
            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            ReportUtility reportUtil = new ReportUtility();
            reportUtil.EmpNo = drTemp1["EMP_CODE"].ToString().Trim();
            GLCodeDAL GlDAL = new GLCodeDAL();

            DataTable dt = new DataTable();
            DataTable dtTemp = new DataTable();
            // Single quotes in the period, the employee code and the paycode are doubled before
            // being placed in the SQL text. A null paycode becomes an empty string, and only cycle
            // "E" rows are returned.
            string sqlRPTRX2 = "select EMPCODE,PERIOD,CYCLE,ALLW_DED_CODE,RATE,FREQ,AMOUNT,COST_CENTRE,DEPARTMENT from RPTRX2 where period='" + Convert.ToString(period.Value).Replace("'", "''") +
                "' and EMPCODE='" + drTemp1["EMP_CODE"].ToString().Trim().Replace("'", "''") + "' and ALLW_DED_CODE= '" + (glObj.PAYCODE ?? "").Replace("'", "''") + "' and CYCLE IN ('E') ";
            dbConnection.FillTable(sqlRPTRX2, false, ref dt);
            return dt;
        }
        /// <summary>
        /// When VALUE is not empty, it is cut to MAXCHAR characters and padded to the width COL_TO
        /// − COL_FROM + 1. Type "L" pads on the left with PADCHAR; any other type pads on the right
        /// with spaces. For example, columns 1–6 with "L", "0" and value "123" give "000123", while
        /// MAXCHAR 4 with right padding turns "ABCDEFG" into "ABCD  ". An empty VALUE is returned
        /// unpadded.
        /// </summary>
        private string FillZero(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            // Convert.ToChar requires PADCHAR to be exactly one character, and it is evaluated
            // only on the left-pad branch. When MAXCHAR is greater than the width, the result can
            // be longer than the width because padding never cuts.
            if (VALUE != "")
                VALUE = (PADTYPE == "L") ? VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadLeft((COL_TO - COL_FROM + 1), Convert.ToChar(PADCHAR)) : VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadRight((COL_TO - COL_FROM + 1));

            return VALUE;
        }

        //Get DataTable from COSTCTR_MAPPING_FACTOR table
        private DataTable GetCstCtrMappingFactor()
        {
            DataTable dtCMFactor = new DataTable();
            // Rows come back sorted by cost-centre code. The query runs on the shared
            // dbConnection, which must already be open.
            string sqlGLBrand = "SELECT [COSTCENTRE_CODE],[OU],[DEPT],[PROD],[CF2] FROM COSTCTR_MAPPING_FACTOR ORDER BY COSTCENTRE_CODE ";
            dbConnection.FillTable(sqlGLBrand, false, ref dtCMFactor);
            return dtCMFactor;
        }

        //Get DataTable from COMPANYCODE_MAPPING_FACTOR table
        private DataTable GetCOMPANYCODE_MAPPING_FACTOR()
        {
            DataTable dtCMFactor = new DataTable();
            // Rows come back sorted by company code. Like the cost-centre query, this one depends
            // on an already open dbConnection.
            string sqlGLBrand = "SELECT [COMPANY_CODE],[FINANCIAL_COMPANY],[BUSINESS_PARTNER],[BUSINESS_UNITS] FROM COMPANYCODE_MAPPING_FACTOR ORDER BY COMPANY_CODE ";
            dbConnection.FillTable(sqlGLBrand, false, ref dtCMFactor);
            return dtCMFactor;
        }

        #endregion
    }

}
