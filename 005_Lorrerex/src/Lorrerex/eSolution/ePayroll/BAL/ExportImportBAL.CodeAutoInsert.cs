/*
 * Adds to the code and allowance masters any values from imported data that are not there yet.
 * Career imports map seven source columns to code categories and insert each new distinct value as
 * a code. Allowance imports insert each new allowance code for a year. Single codes and full
 * allowance definitions can also be inserted with looked-up or fixed default settings, plus audit
 * rows. Every method works on the caller's DbConnect, and the audit rows take their user and
 * timestamp from the inherited AuditUser and AuditDateTime members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.eSolution.ePayroll.DAL;

using Lorrerex.Misc;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {

        public void CareerCodeAutoInsert(DataTable dtCareer, string Period, string Cycle, DbConnect DbConn)
        {
            CodeDAL CodeDAL = new CodeDAL();
            // The seven categories are joined with ',' separators, giving
            // CAT','CST','JOB','CLS','DEP','OCU','COM; no outer quotes are added here.
            string category = "CAT" + "','"
                    + "CST" + "','"
                    + "JOB" + "','"
                    + "CLS" + "','"
                    + "DEP" + "','"
                    + "OCU" + "','"
                    + "COM" + "";
            // The existing codes are loaded once, before any insert. Codes inserted later in this
            // call are never added to this table.
            DataTable dtCodeBackup = CodeDAL.LoadAllCodeByCategory(category, DbConn);
            // If the import has no such column, an empty table is used, and CheckInCodeAndCreate
            // returns at once for it.
            DataTable dtCost = dtCareer.Columns.Contains("COST_CENTRE") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "COST_CENTRE" }) : new DataTable();
            DataTable dtCategory = dtCareer.Columns.Contains("CATEGORY") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "CATEGORY" }) : new DataTable();
            DataTable dtJobGrade = dtCareer.Columns.Contains("JOBGRADE") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "JOBGRADE" }) : new DataTable();
            DataTable dtClassification = dtCareer.Columns.Contains("CLASSIFICATION_CODE") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "CLASSIFICATION_CODE" }) : new DataTable();
            DataTable dtDepartment = dtCareer.Columns.Contains("DEPARTMENT") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "DEPARTMENT" }) : new DataTable();
            DataTable dtOccupation = dtCareer.Columns.Contains("OCCUPATION") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "OCCUPATION" }) : new DataTable();
            DataTable dtCompanyCode = dtCareer.Columns.Contains("COMPANYCODE") ? MiscBAL.DistinctColumns(dtCareer, new List<string> { "COMPANYCODE" }) : new DataTable();

            // Each call pairs a code category with its source column name. The column name is
            // stored as both CodeComplete fields of every code it creates.
            CheckInCodeAndCreate(dtCodeBackup, dtCategory, "CAT", "CATEGORY", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtCost, "CST", "COST_CENTRE", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtJobGrade, "JOB", "JOBGRADE", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtClassification, "CLS", "CLASSIFICATION_CODE", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtDepartment, "DEP", "DEPARTMENT", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtOccupation, "OCU", "OCCUPATION", Period, Cycle, DbConn);
            CheckInCodeAndCreate(dtCodeBackup, dtCompanyCode, "COM", "COMPANYCODE", Period,Cycle, DbConn);
        }
        private void CheckInCodeAndCreate(DataTable dtcode, DataTable dtDistinct, string Category,
            string CodeComplete, string Period, string Cycle, DbConnect db)
        {
            // An empty distinct table means the column was absent or had no rows, so nothing is
            // inserted.
            if (dtDistinct.Rows.Count == 0) return;
            foreach (DataRow dr in dtDistinct.Rows)
            {
                // Blank or whitespace-only values are never turned into codes.
                if (dr[0].ToString().Trim() == string.Empty)
                {
                    continue;
                }
                // Single quotes are doubled for the DataTable.Select filter, so O'NEIL is searched
                // as O''NEIL. The untrimmed value is compared here.
                DataRow[] drs = dtcode.Select("CATEGORY='" + Category + "' AND CODE='" + dr[0].ToString().Replace("'", "''") + "'");
                if (drs != null && drs.Length > 0)
                {
                    continue;
                }
                CodeDAL CodeDAL = new CodeDAL();
                Code CodeObj = new Code();
                // Both the code and its description are set to the raw imported value.
                CodeObj.CODE = dr[0].ToString();
                CodeObj.Category.Code = Category;
                CodeObj.DESC = dr[0].ToString();
                CodeObj.IsActive = 1;
                CodeObj.GroupCode = string.Empty;
                // For example, a new value from the DEPARTMENT column gets DEPARTMENT in both
                // CodeComplete1 and CodeComplete2.
                CodeObj.CodeComplete1 = CodeComplete;
                CodeObj.CodeComplete2 = CodeComplete;
                CodeDAL.Insert(CodeObj, db);
            }
        }

        /// <summary>
        /// Inserts each distinct, non-blank ALLOW_CODE of the import that has no entry yet for the
        /// given year.
        /// </summary>
        public void AllowanceCodeAndYearAutoInsert(DataTable dtEmpAlow, string Year, DbConnect dbconn)
        {
            AllowanceDAL AllowDAL = new AllowanceDAL();
            Allowance obj = new Allowance();
            obj.Period.Year = Year;
            // These are the allowance codes already set up for Year. They are loaded once and are
            // not refreshed as codes are inserted.
            DataTable dtAllowBackup = AllowDAL.LoadUniqueAllowanceCodeByYear(obj, dbconn);
            DataTable dtDistinct = dtEmpAlow.Columns.Contains("ALLOW_CODE") ? MiscBAL.DistinctColumns(dtEmpAlow,
                new List<string> { "ALLOW_CODE" }) : new DataTable();

            if (dtDistinct.Rows.Count == 0) return;
            foreach (DataRow dr in dtDistinct.Rows)
            {
                if (dr[0].ToString().Trim() == string.Empty)
                {
                    continue;
                }
                // Compares the trimmed import value, as the insert below trims it, so " A1 " is
                // matched to an existing "A1".
                DataRow[] drs = dtAllowBackup.Select("ALLOW_CODE='" + dr[0].ToString().Trim().Replace("'", "''") + "'");
                if (drs != null && drs.Length > 0)
                {
                    continue;
                }
                // A fresh Allowance is built for each insert, so no field from the lookup object
                // or an earlier row carries over.
                obj = new Allowance();
                obj.Code = dr[0].ToString().Trim();
                obj.Period.Year = Year;
                // The new allowance code is inserted as active, flagged "T".
                obj.Is_Active = "T";
                AllowDAL.InsertCodeAndYear(obj, dbconn);
            }
        }

        /// <summary>
        /// Collapses runs of spaces and trims the ends, so "  A   B " becomes "A B". Only the space
        /// character splits words; tabs are kept. A null input throws NullReferenceException.
        /// </summary>
        public static string SetSingleSpaceBetweenWords(string input)
        {
            return String.Join(" ", input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Inserts one code for a category and writes an audit row with the period and cycle from
        /// pheader.
        /// </summary>
        private void AutoInsertCode(string import_value, CATEGORY_OBJ obj, PHeader pheader, DbConnect DbConn)
        {
            CodeDAL CodeDAL = new CodeDAL();
            CategoryDAL CatDAL = new CategoryDAL();
            Code CodeObj = new Code();
            CodeObj.CODE = import_value;
            CodeObj.Category.Code = obj.CODE;
            CodeObj.IsActive = 1;
            // Copies GroupCode and the CodeComplete fields from the rows returned for this code
            // and category.
            DataTable dtCodeCom = CodeDAL.GetCodeCompleteByCodeAndCategory(CodeObj, DbConn);
            // When that lookup returns nothing, the settings are read from the category definition
            // instead.
            if (dtCodeCom == null || dtCodeCom.Rows.Count == 0)
            {
                Category category = new Category();
                category.Code = CodeObj.Category.Code;
                dtCodeCom = CatDAL.LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(category, DbConn);
            }
            // If neither lookup returns a row, GroupCode and the CodeComplete fields keep the Code
            // object's defaults. Only the first row is used.
            if (dtCodeCom != null && dtCodeCom.Rows.Count > 0)
            {
                CodeObj.GroupCode = dtCodeCom.Rows[0]["GROUPCODE"].ToString();
                CodeObj.CodeComplete1 = dtCodeCom.Rows[0]["CODE_COMPLETE1"].ToString();
                CodeObj.CodeComplete2 = dtCodeCom.Rows[0]["CODE_COMPLETE2"].ToString();
            }
            CodeDAL.Insert(CodeObj, DbConn);
            AuditDAL ADAL = new AuditDAL();
            Audit audit = new Audit();
            audit.NewValue = CodeObj.CODE;
            audit.Operation = "INSERT";
            audit.Description = "INSERT CODE";
            audit.TranStamp = AuditDateTime;
            audit.User.UserID = AuditUser;
            audit.TableName = "CODE";
            audit.Otherdesciption = "CATEGORY [ " + CodeObj.Category.Code + " ]";
            audit.FieldName = "CODE";
            audit.Period.Value = pheader.PERIOD;
            audit.Cycle.Code = pheader.CYCLE;
            ADAL.Insert(audit, DbConn);
        }

        /// <summary>
        /// Fills an allowance with fixed default settings and inserts it. Formula code and report
        /// code rows are inserted first when none exist for the code, then audit rows are written.
        /// </summary>
        private void AutoInsertAllowanceCode(Allowance obj, DbConnect DbConn)
        {
            bool chk = false;
            AllowanceDAL AllowDAL = new AllowanceDAL();
            ProrateAllowanceDAL ProAllowDAL = new ProrateAllowanceDAL();
            FormulaCodeDAL FormuDAL = new FormulaCodeDAL();
            ReportCodeMasterDAL RptDAL = new ReportCodeMasterDAL();
            ImportTrxdtDAL ImportTrxDAL = new ImportTrxdtDAL();
            try
            {
                // A non-empty message from this check is thrown as an exception, so nothing is
                // inserted.
                string stso = CheckCodeAcross_Allow_OT_SF_RD(obj.Code, obj.Period.Year, "A", DbConn);
                if (stso != string.Empty)
                {
                    throw new Exception(stso);
                }

                string strCountry = "SG";

                // Fixed defaults: no tax, fund "N", gross "S", absent "T", and every other flag
                // "F".
                obj.GLIdentifier = string.Empty;
                obj.GroupCode = string.Empty;
                obj.Tax = "0";
                obj.Fund = "N";
                obj.BField.Value = "NONE";
                obj.TaxAdjustment = 0;
                obj.GrossRatePay.Value = string.Empty;
                obj.Gross = "S";
                obj.BankAllow = string.Empty;
                obj.HourlyWage = "F";
                obj.Custom = "F";
                obj.Recurring = "F";
                obj.MSO = "F";
                obj.NSP = "F";
                obj.Shift = "F";
                obj.Union = "F";
                obj.VOL = "F";
                obj.GRP = "F";
                obj.NPItem = "F";
                obj.NPL = "F";
                obj.OT = "F";

                obj.Esetup0.LoginCountry = strCountry;
                obj.ImportTransaction.TempID = "DYNAMICPAY1";
                obj.ImportTransaction.TableType = "ALLOWANCE";
                obj.Profile.Code = "DEFAULT";
                obj.Absent = "T";
                obj.ReportCodeMaster.CodeType = "TRX";
                obj.ReportCodeMaster.Allowance.Country.Name = strCountry;
                obj.ReportCodeMaster.DataType = "FLOAT";
                obj.ReportCodeMaster.IsUsing = "1";
                // The formula code row is created only when none exists for this allowance code.
                // The result is kept in HasFormulaCode for the audit step.
                chk = FormuDAL.CountByAllowanceCode(obj, DbConn) > 0;
                obj.HasFormulaCode = chk;
                if (!chk)
                {
                    DataTable dt = FormuDAL.GetLatestVAIDFromForumlaCode(DbConn);
                    if (dt.Rows.Count > 0)
                    {
                        // The next VAID is the latest one parsed as an integer plus one, padded to
                        // three digits. For example, "41" gives "VA042" and "999" gives "VA1000".
                        // A value that does not parse throws FormatException.
                        obj.FormulaCodeObj.VAID = "VA" + (int.Parse(dt.Rows[0]["VAID"].ToString().Trim()) + 1).ToString().PadLeft(3, '0');
                        FormuDAL.Insert(obj.FormulaCodeObj, DbConn);
                    }
                }

                // The report code master row follows the same check-then-insert pattern as the
                // formula code.
                chk = RptDAL.CountByAllowanceCode(obj, DbConn) > 0;
                obj.HasReportCodeM = chk;
                if (!chk)
                {
                    DataTable dt = RptDAL.GetLatestReportIDFromReportCodeMaster(DbConn);
                    if (dt.Rows.Count > 0)
                    {
                        // The next report ID is the latest ID plus one, so "120" gives "121".
                        obj.ReportCodeMaster.ID = (int.Parse(dt.Rows[0]["ID"].ToString().Trim()) + 1).ToString();
                        RptDAL.Insert(obj.ReportCodeMaster, DbConn);
                    }
                }
                // The allowance itself is inserted after any formula code and report code rows.
                AllowDAL.Insert(obj, DbConn);
                AuditDAL ADAL = new AuditDAL();
                // One audit object is reused. Only TableName and FieldName change between the
                // inserts, so all entries share the same value, user and timestamp.
                Audit audit = new Audit();
                audit.NewValue = obj.Code;
                audit.Operation = "INSERT";
                audit.Description = "INSERT ALLOWANCE";
                audit.TranStamp = AuditDateTime;
                audit.User.UserID = AuditUser;
                // A FORMULACODE audit entry is written when no formula code existed before this
                // call.
                if (!obj.HasFormulaCode)
                {
                    audit.TableName = "FORMULACODE";
                    audit.FieldName = "CODE";
                    ADAL.Insert(audit, DbConn);
                }

                if (!obj.HasReportCodeM)
                {
                    audit.TableName = "REPORTCODE_M";
                    audit.FieldName = "CODE";
                    ADAL.Insert(audit, DbConn);
                }

                // The allowance audit entry is always written, using the table name "ALLOWNCE" as
                // it stands.
                audit.TableName = "ALLOWNCE";
                audit.FieldName = "ALLOW_CODE";
                ADAL.Insert(audit, DbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                AllowDAL = null;
            }
        }
    }
}
