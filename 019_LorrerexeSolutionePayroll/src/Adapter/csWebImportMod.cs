using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Adapter of the data import page (AddOn/WebImportModOS): the import templates (IMPORTTRXHD with
    /// their columns in IMPORTTRXDT), the uploaded files (IMPFLLOG, each loaded into its own table) and
    /// the lists the page fills. Written from the page's calls; the imports that csWebExportMod holds
    /// are run from there.
    /// </summary>
    public class csWebImportMod
    {
        private static string Sql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        private static string Period()
        {
            return ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper().TrimEnd();
        }

        private static string Cycle()
        {
            return ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToUpper().TrimEnd();
        }

        #region "SQL of the page's lists and grids"
        /// <summary>
        /// The files not yet processed of a template (IMPFileName, TempTable); with no template, the
        /// documents imported into TABLE_REF (DOCNAME).
        /// </summary>
        public string GetSQLDDLImportFile(string tempid)
        {
            if (string.IsNullOrEmpty(tempid))
                return "Select distinct RTRIM(DOCNAME) as DOCNAME from TABLE_REF Where DOCNAME is not null order by RTRIM(DOCNAME)";
            return "Select IMPFileName, TempTable from IMPFLLOG Where TEMPID='" + Sql(tempid) + "' and isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' order by IMPFileName";
        }

        /// <summary>The documents imported into TABLE_REFPERM (DOCNAME), of the cycle when one is given.</summary>
        public string GetSQLDDLImportFileAlw(string tempid, string cycle)
        {
            string where = "DOCNAME is not null";
            if (!string.IsNullOrEmpty(cycle))
                where += " and RTRIM(CYCLE)='" + Sql(cycle) + "'";
            return "Select distinct RTRIM(DOCNAME) as DOCNAME from TABLE_REFPERM Where " + where + " order by RTRIM(DOCNAME)";
        }

        /// <summary>The rows of an uploaded file, from the table it was loaded into.</summary>
        public string GetSQLGridImportFile(string tempTable)
        {
            return "Select * from [" + (tempTable ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>Rows pstart..pend of a document's TABLE_REF rows, with the page's filter.</summary>
        public string GetSQLGridImportRef2(string docname, string filter, string pstart, string pend)
        {
            return "Select * from (Select ROW_NUMBER() OVER (ORDER BY EMP_NO, FIELD) as ROWNUM, * from TABLE_REF Where RTRIM(DOCNAME)='" + Sql(docname) + "' " + filter + ") T Where ROWNUM between " + Convert.ToInt32(pstart) + " and " + Convert.ToInt32(pend) + " order by ROWNUM";
        }

        /// <summary>Rows pstart..pend of a document's TABLE_REFPERM rows, with the page's filter.</summary>
        public string GetSQLGridImportRefPerm2(string docname, string filter, string pstart, string pend)
        {
            return "Select * from (Select ROW_NUMBER() OVER (ORDER BY EMP_NO, FIELD) as ROWNUM, * from TABLE_REFPERM Where RTRIM(DOCNAME)='" + Sql(docname) + "' " + filter + ") T Where ROWNUM between " + Convert.ToInt32(pstart) + " and " + Convert.ToInt32(pend) + " order by ROWNUM";
        }

        /// <summary>
        /// The statements that load a csv/txt file into tempTable: one text column per
        /// column of the file's first line, one row per further line.
        /// </summary>
        public string GetSQLCSVTXT(int iWorksheet, string tempTable, string path, string filename, string tempid, string compCode)
        {
            // The page hands over the saved file's full path, or its folder.
            string file = File.Exists(path) ? path : Path.Combine(path, Path.GetFileName(filename));
            string[] lines = File.ReadAllLines(file);
            if (lines.Length == 0)
                throw new InvalidDataException("The file " + filename + " is empty.");
            char sep = filename.ToUpper().EndsWith(".TXT") && lines[0].Contains("\t") ? '\t' : ',';
            string[] head = lines[0].Split(sep);
            StringBuilder sql = new StringBuilder("CREATE TABLE [" + tempTable + "] (");
            for (int i = 0; i < head.Length; i++)
                sql.Append((i > 0 ? ", " : "") + "[" + head[i].Trim().Trim('"').Replace("]", "]]") + "] NVARCHAR(255) NULL");
            sql.Append(")");
            for (int l = 1; l < lines.Length; l++)
            {
                if (lines[l].Trim() == "") continue;
                string[] cells = lines[l].Split(sep);
                sql.Append("; INSERT INTO [" + tempTable + "] VALUES (");
                for (int i = 0; i < head.Length; i++)
                    sql.Append((i > 0 ? ", " : "") + (i < cells.Length ? "'" + Sql(cells[i].Trim().Trim('"')) + "'" : "NULL"));
                sql.Append(")");
            }
            return sql.ToString();
        }

        /// <summary>Records the uploaded file of a template in IMPFLLOG, not yet processed.</summary>
        public string GetSQLFileStatus(string tempTable, string orifilename, string tempid, string compCode)
        {
            return "Insert into IMPFLLOG (TEMPID, IMPFILENAME, TempTable, UserID, UploadDate, IsProcess, StatusImport, StatusFile) Values ('" + Sql(tempid) + "', '" + Sql(orifilename) + "', '" + Sql(tempTable) + "', '" + Sql(compCode) + "', GetDate(), 'F', 'UPLOADED', 'UPLOADED')";
        }
        #endregion

        #region "Templates"
        public bool InsertHeaderData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sql = DbConn.PrepareInsertStatement("IMPORTTRXHD", param, false);
            return DbConn.ExecuteNonQuery(sql, bWithTrans, DbConn.GetParamDictionary(param));
        }

        public bool UpdateHeaderData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sql = DbConn.PrepareUpdateStatement("IMPORTTRXHD", param, condition);
            return DbConn.ExecuteNonQuery(sql, bWithTrans, DbConn.GetParamDictionary(param, condition, DbConn.ConditionText));
        }

        public bool InsertDetailData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sql = DbConn.PrepareInsertStatement("IMPORTTRXDT", param, false);
            return DbConn.ExecuteNonQuery(sql, bWithTrans, DbConn.GetParamDictionary(param));
        }

        public bool UpdateDetailData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sql = DbConn.PrepareUpdateStatement("IMPORTTRXDT", param, condition);
            return DbConn.ExecuteNonQuery(sql, bWithTrans, DbConn.GetParamDictionary(param, condition, DbConn.ConditionText));
        }

        /// <summary>Adds to PSMAPCODE the time-sheet codes of the category that it does not map yet.</summary>
        public bool InsertPSMAPCode(ref DbConnect DbConn, string category)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("CATEGORYCODE", category);
            return DbConn.ExecuteNonQuery("Insert into PSMAPCODE (CategoryCode, TSCODE) Select distinct " + DbConn.GetParamSyntax() + "CATEGORYCODE, PAYCODE from IMPORTTRXDT Where isnull(PAYCODE,space(0)) <> space(0) and PAYCODE not in (Select TSCODE from PSMAPCODE Where CategoryCode=" + DbConn.GetParamSyntax() + "CATEGORYCODE)", false, DbConn.GetParamDictionary(param));
        }
        #endregion

        #region "Uploaded files and imported data"
        /// <summary>Drops the table an uploaded file was loaded into and marks the file deleted.</summary>
        public bool DeleteImportFile(ref DbConnect DbConn, string tempid, string tempTable)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempid);
            param.Add("TEMPTABLE", tempTable);
            DbConn.ExecuteNonQuery("Drop table [" + (tempTable ?? "").Replace("]", "]]") + "]", false);
            return DbConn.ExecuteNonQuery("Update IMPFLLOG Set StatusFile='DELETED' Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID and TempTable=" + DbConn.GetParamSyntax() + "TEMPTABLE", false, DbConn.GetParamDictionary(param));
        }

        /// <summary>Removes a document's rows from TABLE_REF.</summary>
        public bool DeleteTableRefData(ref DbConnect DbConn, string docname)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOCNAME", docname);
            return DbConn.ExecuteNonQuery("Delete from TABLE_REF Where RTRIM(DOCNAME)=" + DbConn.GetParamSyntax() + "DOCNAME", false, DbConn.GetParamDictionary(param));
        }

        /// <summary>isClose = 1 when the login period is locked (COMPANIES_COUNTRIES_LOCK).</summary>
        public void GetCheckPeriod(ref DbConnect DbConn, ref int isClose)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PERIOD", Period());
            int count = 0;
            DbConn.RecordCount("Select * from COMPANIES_COUNTRIES_LOCK Where LOCKPERIOD=" + DbConn.GetParamSyntax() + "PERIOD and LOCK=1", ref count, DbConn.GetParamDictionary(param));
            isClose = count > 0 ? 1 : 0;
        }

        /// <summary>
        /// The workbook of a template (TEMPLATE: its columns), a document's TABLE_REF, TABLE_REFPERM or
        /// TIMECARD rows, or a file's rows (RESIGN), filled into the template file as table "Data".
        /// </summary>
        public ExcelFile CreateReport(ref DbConnect DbConn, string templatePath, string docName, string importType)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOC", docName);
            string p = DbConn.GetParamSyntax() + "DOC";
            string sql;
            switch (importType)
            {
                case "TEMPLATE": sql = "Select * from IMPORTTRXDT Where TEMPID=" + p + " order by COLUMNSEQ"; break;
                case "TABLEREF": sql = "Select * from TABLE_REF Where RTRIM(DOCNAME)=" + p + " order by EMP_NO"; break;
                case "TABLEREFPERM": sql = "Select * from TABLE_REFPERM Where RTRIM(DOCNAME)=" + p + " order by EMP_NO"; break;
                case "TIMECARD": sql = "Select * from TIMECARD Where RTRIM(DOC_NAME)=" + p + " order by EMP_NO"; break;
                default: sql = "Select * from [" + (docName ?? "").Replace("]", "]]") + "]"; param = null; break;
            }
            DataTable dt = new DataTable("Data");
            if (!DbConn.FillTable(sql, false, ref dt, param == null ? null : DbConn.GetParamDictionary(param)))
                return null;
            dt.TableName = "Data";
            XlsFile xls = new XlsFile(true);
            xls.Open(templatePath);
            using (FlexCelReport report = new FlexCelReport(true))
            {
                report.AddTable("Data", dt);
                report.SetValue("DocName", docName);
                report.Run(xls);
            }
            return xls;
        }
        #endregion

        #region "Lists"
        private static void Fill(DropDownList ddl, DataTable dt, string textField, string valueField, bool blank)
        {
            ddl.Items.Clear();
            if (blank) ddl.Items.Add(new ListItem("", ""));
            foreach (DataRow r in dt.Rows)
                ddl.Items.Add(new ListItem(r[textField].ToString().TrimEnd(), r[valueField].ToString().TrimEnd()));
        }

        private static DataTable Table(ref DbConnect DbConn, string sql, string tableName)
        {
            DataTable dt = new DataTable(tableName);
            DbConn.FillTable(sql, false, ref dt);
            return dt;
        }

        public void FillDDLCategoryCode(ref DbConnect DbConn, DropDownList ddl, string tableName)
        {
            Fill(ddl, Table(ref DbConn, "Select distinct CategoryCode from PSMAPCODE order by CategoryCode", tableName), "CategoryCode", "CategoryCode", false);
        }

        /// <summary>The rate types the imported rows carry: daily rate and allowance table.</summary>
        public void FillInDDLRateType(ref DbConnect DbConn, DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            ddl.Items.Add(new ListItem("DAILY RATE", "DR"));
            ddl.Items.Add(new ListItem("ALLOWANCE TABLE", "AT"));
        }

        public void FillDDLAllowanceList(ref DbConnect DbConn, bool blank, string tableName, DropDownList ddl)
        {
            Fill(ddl, Table(ref DbConn, "Select distinct ALLOW_CODE, RTRIM(ALLOW_CODE) + ' - ' + RTRIM(isnull([DESC],space(0))) as ALLOWDESC from ALLOWNCE Where RTRIM(YEAR)='" + Sql(Period().Substring(0, 4)) + "' order by ALLOW_CODE", tableName), "ALLOWDESC", "ALLOW_CODE", blank);
        }

        public void FillDDLEmployeeList(ref DbConnect DbConn, bool blank, string tableName, DropDownList ddl)
        {
            Fill(ddl, Table(ref DbConn, "Select EMP_NO, RTRIM(EMP_NO) + ' - ' + RTRIM(isnull(EMP_NAME,space(0))) as EMPDESC from EMPLOYEE order by EMP_NO", tableName), "EMPDESC", "EMP_NO", blank);
        }

        public void FillDDLAllowance(ref DbConnect DbConn, DropDownList ddl)
        {
            FillDDLAllowanceList(ref DbConn, true, "TBLALLOWANCE", ddl);
        }

        /// <summary>The time-card hour columns an OT column maps to.</summary>
        public void FillDDLOT(ref DbConnect DbConn, DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            foreach (string code in new string[] { "T10_HR", "T15_HR", "T20_HR", "TPH_HR" })
                ddl.Items.Add(new ListItem(code, code));
        }

        public void FillDDLRestDay(DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            ddl.Items.Add(new ListItem("REST DAY", "RESTDAY"));
        }

        public void FillDDLLeave(DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            ddl.Items.Add(new ListItem("ANNUAL LEAVE", "AL"));
            ddl.Items.Add(new ListItem("NO PAY LEAVE", "NPL"));
            ddl.Items.Add(new ListItem("SICK LEAVE", "SL"));
        }

        public void FillDDLShift(ref DbConnect DbConn, DropDownList ddl)
        {
            Fill(ddl, Table(ref DbConn, "Select distinct RTRIM(SHIFT_CODE) as SHIFT_CODE from SHIFTMASTER order by 1", "TBLSHIFT"), "SHIFT_CODE", "SHIFT_CODE", true);
        }
        #endregion

        #region "Imports"
        /// <summary>The allowance import stands in csWebExportMod; it opens its own connection.</summary>
        public string ProcessFileImportAllowance(ref DbConnect DbConn, string tempid, Label lblProgress)
        {
            return csWebExportMod.ProcessFileImportAllowance(tempid, lblProgress);
        }

        /// <summary>The career import stands in csWebExportMod; it opens its own connection.</summary>
        public string ProcessFileImportCareer(ref DbConnect DbConn, string tempid, Label lblProgress, EO.Web.ProgressBar pbImportStatus, EO.Web.ProgressTaskEventArgs e, ref List<string> listprocessimport)
        {
            return csWebExportMod.ProcessFileImportCareer(tempid, lblProgress);
        }

        /// <summary>The employee import stands in csWebExportMod (ProcessFileImportEmployee).</summary>
        public string ProcessFileImportEmployeeNew(ref DbConnect DbConn, string tempid, Label lblProgress, EO.Web.ProgressBar pbImportStatus, EO.Web.ProgressTaskEventArgs e, HiddenField hfProcess, ref List<string> listprocessimport)
        {
            return csWebExportMod.ProcessFileImportEmployee(tempid, lblProgress);
        }
        /// <summary>The time-card transfer stands in ImportModule's TableTimeCardAdapter.</summary>
        public string ProcessTCToPayroll(ref DbConnect DbConn, string docname, string period)
        {
            return new Lorrerex.eSolution.ePayroll.ImportModule.Adapter.TableTimeCardAdapter().ProcessTCToPayroll(ref DbConn, docname, period);
        }
        #endregion

        #region "Runs written from the page's calls"
        /// <summary>
        /// Before a resignee template's (RESIGNEE/RESIGN/RESIGNED) files are imported into EMPLOYEE: true when a row
        /// of an unprocessed file of the template gives a termination date (the column mapped to TERMINATION_DATE)
        /// earlier than the employee's hire date (the file's HIRED_DATE column, else EMPLOYEE.HIRED_DATE); the page
        /// then refuses the import ("invalid resignee date"). A file's columns map to the template's columns
        /// (IMPORTTRXDT) in COLUMNSEQ order, as the employee and career imports read them.
        /// </summary>
        public bool CheckResigneeHiredBefore(ref DbConnect DbConn, string tempid, string userid)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempid);
            DataTable dtCols = new DataTable("TBLCOLS");
            DbConn.FillTable("Select FIELDCODE from IMPORTTRXDT Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID order by COLUMNSEQ", false, ref dtCols, DbConn.GetParamDictionary(param));
            int idxEmp = -1, idxTerm = -1, idxHired = -1;
            for (int i = 0; i < dtCols.Rows.Count; i++)
            {
                string field = dtCols.Rows[i]["FIELDCODE"].ToString().Trim().ToUpper();
                if (field == "EMP_NO") idxEmp = i;
                else if (field == "TERMINATION_DATE") idxTerm = i;
                else if (field == "HIRED_DATE") idxHired = i;
            }
            if (idxEmp < 0 || idxTerm < 0)
                return false;

            DataTable dtEmp = new DataTable("TBLEMPHIRED");
            DbConn.FillTable("Select EMP_NO, HIRED_DATE from EMPLOYEE", false, ref dtEmp);
            Dictionary<string, DateTime> hired = new Dictionary<string, DateTime>();
            foreach (DataRow r in dtEmp.Rows)
                if (r["HIRED_DATE"] != DBNull.Value)
                    hired[r["EMP_NO"].ToString().Trim().ToUpper()] = Convert.ToDateTime(r["HIRED_DATE"]);

            DataTable dtFiles = new DataTable("TBLFILES");
            DbConn.FillTable("Select TempTable from IMPFLLOG Where isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED' and TempID=" + DbConn.GetParamSyntax() + "TEMPID", false, ref dtFiles, DbConn.GetParamDictionary(param));
            foreach (DataRow f in dtFiles.Rows)
            {
                DataTable dtData = new DataTable("TBLRESIGNEE");
                if (!DbConn.FillTable(GetSQLGridImportFile(f["TempTable"].ToString().TrimEnd()), false, ref dtData))
                    continue;
                if (dtData.Columns.Count <= Math.Max(idxEmp, Math.Max(idxTerm, idxHired)))
                    continue;
                foreach (DataRow r in dtData.Rows)
                {
                    DateTime term, hire;
                    if (r[idxTerm] == DBNull.Value || !DateTime.TryParse(r[idxTerm].ToString(), out term))
                        continue;
                    if (idxHired >= 0 && r[idxHired] != DBNull.Value && DateTime.TryParse(r[idxHired].ToString(), out hire)) { }
                    else if (!hired.TryGetValue(r[idxEmp].ToString().Trim().ToUpper(), out hire))
                        continue;
                    if (term.Date < hire.Date)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The terminated-staff run (the page's terminate button, after resignees are imported into EMPLOYEE): each
        /// employee with a termination date and no TERMINATION record gets one, and his service records (EMPSERV)
        /// take his status from the termination's period, as the exit record page does (EMSGlobal.GenerateTerReJoinRecord).
        /// </summary>
        public string ProcessTerminateStaff(ref DbConnect DbConn)
        {
            DataTable dt = new DataTable("TBLTERMINATE");
            if (!DbConn.FillTable("Select EMP_NO, TERMINATION_DATE from EMPLOYEE Where TERMINATION_DATE is not null and EMP_NO not in (Select EMP_NO from TERMINATION Where EMP_NO is not null)", false, ref dt))
                return DbConn.ErrMsg;
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal ems = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            foreach (DataRow r in dt.Rows)
            {
                string empno = r["EMP_NO"].ToString().TrimEnd();
                DateTime term = Convert.ToDateTime(r["TERMINATION_DATE"]);
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("EMP_NO", empno);
                if (!DbConn.ExecuteNonQuery("Insert into TERMINATION (EMP_NO) Values (" + DbConn.GetParamSyntax() + "EMP_NO)", false, DbConn.GetParamDictionary(param)))
                    return DbConn.ErrMsg;
                if (!ems.GenerateTerReJoinRecord(ref DbConn, empno, term.ToString("yyyyMM"), term.ToString("yyyy-MM-dd")))
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }

        /// <summary>
        /// The page's EMPSERV button ("EMPSERV has been generated."): every employee's monthly service records
        /// (EMPSERV) from January of the login period's year up to its month, from his career records, by the
        /// procedure the career and employee pages use for one employee (EmployeeAdapter.CreateEmpServ, EmployeeServer_C).
        /// </summary>
        public string ProcessEmpServ(ref DbConnect DbConn)
        {
            string period = Period();
            DataTable dt = new DataTable("TBLEMPSERV");
            if (!DbConn.FillTable("Select EMP_NO, PAY_GROUP from EMPLOYEE order by EMP_NO", false, ref dt))
                return DbConn.ErrMsg;
            EmployeeAdapter adtEmp = new EmployeeAdapter();
            foreach (DataRow r in dt.Rows)
            {
                if (!adtEmp.CreateEmpServ(ref DbConn, r["EMP_NO"].ToString().TrimEnd(), period.Substring(0, 4), r["PAY_GROUP"].ToString().TrimEnd(), Convert.ToInt32(period.Substring(4, 2)), DateTime.Now))
                    return adtEmp.ErrMsg;
            }
            return "PASSED";
        }

        /// <summary>
        /// The time card page's allocate button: each employee of the document's time cards gets his cost centre split
        /// (COSTCTR) of the time cards' period from them: one row per working store (the cost centre the GL reads from a
        /// time card), its share of his hours as D_PERCENT and its days as MAN_DAYS; his earlier split of that period is
        /// replaced. A time card with no period takes the login period.
        /// </summary>
        public string ProcessDDLAllocCost(ref DbConnect DbConn, string docname)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOC", docname);
            DataTable dt = new DataTable("TBLALLOCCOST");
            if (!DbConn.FillTable("Select EMP_NO, Period, RTRIM(WORKING_STORE) as WORKING_STORE, SUM(isnull(TOT_HR,0)) as HRS, COUNT(distinct TRANS_DATE) as DAYS from TIMECARD Where RTRIM(DOC_NAME)=" + DbConn.GetParamSyntax() + "DOC and isnull(WORKING_STORE,space(0)) <> space(0) group by EMP_NO, Period, RTRIM(WORKING_STORE)", false, ref dt, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            if (dt.Rows.Count == 0)
                return "There is no time card with a working store in " + docname + ".";
            Dictionary<string, double> total = new Dictionary<string, double>();
            foreach (DataRow r in dt.Rows)
            {
                string key = r["EMP_NO"].ToString().TrimEnd() + "|" + (r["Period"] == DBNull.Value || r["Period"].ToString().Trim() == "" ? Period() : r["Period"].ToString().Trim());
                total[key] = (total.ContainsKey(key) ? total[key] : 0) + Convert.ToDouble(r["HRS"]);
            }
            foreach (string key in total.Keys)
            {
                Dictionary<string, object> del = new Dictionary<string, object>();
                del.Add("EMPCODE", key.Split('|')[0]);
                del.Add("PERIOD", key.Split('|')[1]);
                if (!DbConn.ExecuteNonQuery("Delete from COSTCTR Where EMPCODE=" + DbConn.GetParamSyntax() + "EMPCODE and PERIOD=" + DbConn.GetParamSyntax() + "PERIOD", false, DbConn.GetParamDictionary(del)))
                    return DbConn.ErrMsg;
            }
            foreach (DataRow r in dt.Rows)
            {
                string key = r["EMP_NO"].ToString().TrimEnd() + "|" + (r["Period"] == DBNull.Value || r["Period"].ToString().Trim() == "" ? Period() : r["Period"].ToString().Trim());
                if (total[key] == 0)
                    continue;
                Dictionary<string, object> ins = new Dictionary<string, object>();
                ins.Add("EMPCODE", key.Split('|')[0]);
                ins.Add("PERIOD", key.Split('|')[1]);
                ins.Add("COST_CENTRE", r["WORKING_STORE"].ToString());
                ins.Add("D_PERCENT", Math.Round(Convert.ToDouble(r["HRS"]) * 100 / total[key], 2));
                ins.Add("MAN_DAYS", Convert.ToDouble(r["DAYS"]));
                if (!DbConn.ExecuteNonQuery(DbConn.PrepareInsertStatement("COSTCTR", ins, false), false, DbConn.GetParamDictionary(ins)))
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }

        /// <summary>
        /// Process to payroll of a permanent allowance document: its TABLE_REFPERM rows replace the document's
        /// TABLE_REF rows (TableRefPermAdapter.ProcessToPayrollAllowance).
        /// </summary>
        public void ReProcessTableRefAlw(ref DbConnect DbConn, string docname)
        {
            new Lorrerex.eSolution.ePayroll.ImportModule.Adapter.TableRefPermAdapter().ProcessToPayrollAllowance(ref DbConn, false, docname);
        }
        #endregion

        #region "Imports into TABLE_REF, TABLE_REFPERM and TIMECARD"
        private static string UserId()
        {
            return ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
        }

        private static double Num(object value)
        {
            double d;
            return double.TryParse(Convert.ToString(value).Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        private static object Text(DataRow r, int i)
        {
            return i < 0 || r[i] == DBNull.Value || r[i].ToString().Trim() == "" ? DBNull.Value : (object)r[i].ToString().Trim();
        }

        private static object Date(DataRow r, int i)
        {
            DateTime d;
            return i >= 0 && DateTime.TryParse(Convert.ToString(r[i]), out d) ? (object)d : DBNull.Value;
        }

        /// <summary>The position of a field code among the template's columns (COLUMNSEQ order), -1 where none.</summary>
        private static int Column(DataTable cols, params string[] fields)
        {
            for (int i = 0; i < cols.Rows.Count; i++)
                if (Array.IndexOf(fields, cols.Rows[i]["FIELDCODE"].ToString().Trim().ToUpper()) >= 0)
                    return i;
            return -1;
        }

        private static bool Insert(ref DbConnect DbConn, string table, Dictionary<string, object> values)
        {
            return DbConn.ExecuteNonQuery(DbConn.PrepareInsertStatement(table, values, false), false, DbConn.GetParamDictionary(values));
        }

        /// <summary>
        /// An uploaded file's rows and its template's columns (detailTable, in COLUMNSEQ order; a file's columns
        /// map to them by position, as the other imports read them). Rows of employees not in EMPLOYEE go to the
        /// run's error log (IMPERRLOG{template}{user}, which the page lists); the answer is "PASSED" or the error.
        /// </summary>
        private static string Load(ref DbConnect DbConn, string detailTable, string tempid, string logTempid, string filename, string tempTable, ref DataTable cols, ref DataTable data, ref int iEmp)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempid);
            cols = new DataTable("TBLIMPCOLS");
            if (!DbConn.FillTable("Select * from " + detailTable + " Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID order by COLUMNSEQ", false, ref cols, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            data = new DataTable("TBLIMPDATA");
            if (!DbConn.FillTable("Select * from [" + tempTable.Replace("]", "]]") + "]", false, ref data))
                return DbConn.ErrMsg;
            if (data.Columns.Count != cols.Rows.Count)
                return "Column count in file " + filename + " [" + data.Columns.Count + "] does not match template " + logTempid + " [" + cols.Rows.Count + "].";
            iEmp = Column(cols, "EMPCODE", "EMP_NO");
            if (iEmp < 0)
                return "Employee Code column was not defined in template " + logTempid + ".";
            DataTable emp = new DataTable("TBLIMPEMP");
            DbConn.FillTable("Select RTRIM(EMP_NO) as EMP_NO from EMPLOYEE", false, ref emp);
            HashSet<string> known = new HashSet<string>();
            foreach (DataRow r in emp.Rows)
                known.Add(r["EMP_NO"].ToString().ToUpper());
            string log = "IMPERRLOG" + (logTempid + UserId()).Replace(" ", "");
            bool bad = false;
            foreach (DataRow r in data.Rows)
            {
                string empno = r[iEmp].ToString().Trim();
                if (empno == "" || known.Contains(empno.ToUpper()))
                    continue;
                if (!bad)
                    DbConn.ExecuteNonQuery("Select * into " + log + " from IMPERRLOG Where 1=0", false);
                bad = true;
                Dictionary<string, object> err = new Dictionary<string, object>();
                err.Add("FILEIMPNAME", filename);
                err.Add("TEMPTBLNAME", tempTable);
                err.Add("USERID", UserId());
                err.Add("ERRORMSG", "Employee " + empno + " not found.");
                Insert(ref DbConn, log, err);
            }
            return bad ? "Data error found in file import." : "PASSED";
        }

        /// <summary>Marks an uploaded file processed (IMPFLLOG), so the same file is not uploaded and imported again.</summary>
        private static bool MarkProcessed(ref DbConnect DbConn, string tempTable)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("USERIDIMP", UserId());
            param.Add("TEMPTABLE", tempTable);
            return DbConn.ExecuteNonQuery("Update IMPFLLOG Set IsProcess='T', ProcessDate=GetDate(), UserIDImp=" + DbConn.GetParamSyntax() + "USERIDIMP, StatusImport='PROCESSED' Where TempTable=" + DbConn.GetParamSyntax() + "TEMPTABLE", false, DbConn.GetParamDictionary(param));
        }

        /// <summary>
        /// The OT, payroll and dynamic payroll import of one uploaded file (filename, of template tempname; tempid
        /// names its columns in detailTable): the file's earlier rows go, then each pay column (a PAYCODE with field
        /// EMPLOYEE AMOUNT or FREQUENCY) of each row gives a TABLE_REF row (P_HTRX) of the employee, pay code and
        /// value, with its table type, rate type and time-card map, in the login period and cycle, as the time-card
        /// transfer writes them; rows with no time-card map are kept in TABLE_REFPERM too, from which the page's
        /// process to payroll replaces them. With timecard, columns mapped to a time-card hour (T10_HR ...) go
        /// into the row's TIMECARD line instead, for the page's time-card transfer.
        /// </summary>
        public string ProcessFileImportOT(ref DbConnect DbConn, string tempid, string filename, string tempname, bool process, bool timecard, string headTable, string detailTable, Label lblProgress, EO.Web.ProgressBar pbImportStatus, EO.Web.ProgressTaskEventArgs e, ref List<string> listprocessimport)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempname);
            param.Add("FILE", filename);
            DataTable dtFile = new DataTable("TBLIMPFILE");
            if (!DbConn.FillTable("Select TempTable from IMPFLLOG Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID and IMPFILENAME=" + DbConn.GetParamSyntax() + "FILE and isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED'", false, ref dtFile, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            if (dtFile.Rows.Count == 0)
                return "The file " + filename + " is not uploaded for template " + tempname + ".";
            string tempTable = dtFile.Rows[0]["TempTable"].ToString().TrimEnd();
            DataTable cols = null, data = null;
            int iEmp = -1;
            string result = Load(ref DbConn, detailTable, tempid, tempname, filename, tempTable, ref cols, ref data, ref iEmp);
            if (result != "PASSED")
                return result;
            int iStore = Column(cols, "WORKING STORE"), iDate = Column(cols, "TRANSACTION DATE"), iArea = Column(cols, "AREA");
            int iHour = Column(cols, "TOTAL HOUR"), iAttd = Column(cols, "NO_GD_ATTD");

            Dictionary<string, object> doc = new Dictionary<string, object>();
            doc.Add("DOC", filename);
            string p = DbConn.GetParamSyntax() + "DOC";
            if (!DbConn.ExecuteNonQuery("Delete from TABLE_REF Where RTRIM(DOCNAME)=" + p + "; Delete from TABLE_REFPERM Where RTRIM(DOCNAME)=" + p + "; Delete from TIMECARD Where RTRIM(DOC_NAME)=" + p, false, DbConn.GetParamDictionary(doc)))
                return DbConn.ErrMsg;

            string period = Period();
            string cycle = Cycle();
            int seq = 0;
            foreach (DataRow r in data.Rows)
            {
                string empno = r[iEmp].ToString().Trim();
                if (empno == "")
                    continue;
                Dictionary<string, object> hours = new Dictionary<string, object>();
                for (int i = 0; i < cols.Rows.Count; i++)
                {
                    DataRow c = cols.Rows[i];
                    string field = c["FIELDCODE"].ToString().Trim().ToUpper(), paycode = c["PAYCODE"].ToString().Trim(), tcmap = c["TIMECARDMAP"].ToString().Trim();
                    double value = Num(r[i]);
                    if (paycode == "" || (field != "EMPLOYEE AMOUNT" && field != "FREQUENCY") || value == 0)
                        continue;
                    if (timecard && tcmap != "")
                    {
                        hours[tcmap] = (hours.ContainsKey(tcmap) ? (double)hours[tcmap] : 0) + value;
                        continue;
                    }
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row.Add("USERID", UserId());
                    row.Add("TABLE_NAME", "P_HTRX");
                    row.Add("FIELD", paycode);
                    row.Add("EMP_NO", empno);
                    row.Add("VALUE_EE", field == "EMPLOYEE AMOUNT" ? (object)value : DBNull.Value);
                    row.Add("FREQUENCY", field == "FREQUENCY" ? (object)value : DBNull.Value);
                    row.Add("RATE", 1);
                    row.Add("CURR_CODE", "SGD");
                    row.Add("DOCNAME", filename);
                    row.Add("WORKING_STORE", Text(r, iStore));
                    row.Add("TEMPTYPE", c["TABLETYPE"].ToString().Trim());
                    row.Add("RATETYPE", c["RATETYPE"].ToString().Trim());
                    row.Add("TCMAP", tcmap);
                    row.Add("PERIOD", period);
                    row.Add("CYCLE", cycle);
                    if (tcmap == "" && !Insert(ref DbConn, "TABLE_REFPERM", row))
                        return DbConn.ErrMsg;
                    row.Add("TRANS_DATE", Date(r, iDate));
                    if (!Insert(ref DbConn, "TABLE_REF", row))
                        return DbConn.ErrMsg;
                }
                if (!timecard)
                    continue;
                Dictionary<string, object> tc = new Dictionary<string, object>();
                tc.Add("RUNSEQ", ++seq);
                tc.Add("WORKING_STORE", Text(r, iStore));
                tc.Add("EMP_NO", empno);
                tc.Add("TRANS_DATE", Date(r, iDate));
                tc.Add("TOT_HR", iHour >= 0 ? (object)Num(r[iHour]) : DBNull.Value);
                foreach (string map in new string[] { "T10_HR", "T15_HR", "T20_HR", "TPH_HR" })
                    tc.Add(map, hours.ContainsKey(map) ? hours[map] : DBNull.Value);
                tc.Add("TNO_GD_ATTD", Text(r, iAttd));
                tc.Add("DOC_NAME", filename);
                tc.Add("PERIOD", period);
                tc.Add("CYCLE", cycle);
                tc.Add("AREA", Text(r, iArea));
                tc.Add("TEMPID", tempname);
                if (!Insert(ref DbConn, "TIMECARD", tc))
                    return DbConn.ErrMsg;
            }
            listprocessimport.Add(filename);
            return MarkProcessed(ref DbConn, tempTable) ? "PASSED" : DbConn.ErrMsg;
        }

        /// <summary>
        /// The incentive import: each unprocessed file of the template gives, for each row, a TABLE_REF row (P_HTRX,
        /// table type INCENTIVES) of the employee with the row's incentive code as pay code, its employee amount as
        /// VALUE_EE and its factor as RATE (1 where none), its working store and date, in the login period and cycle;
        /// the file's earlier rows go. A trial run only checks the files.
        /// </summary>
        public string ProcessFileImportIncentive(ref DbConnect DbConn, string tempid, bool trial, Label lblProgress, EO.Web.ProgressBar pbImportStatus, EO.Web.ProgressTaskEventArgs e, ref List<string> listprocessimport)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempid);
            DataTable dtFiles = new DataTable("TBLIMPFILES");
            if (!DbConn.FillTable("Select IMPFILENAME, TempTable from IMPFLLOG Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID and isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED'", false, ref dtFiles, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            string period = Period();
            string cycle = Cycle();
            foreach (DataRow f in dtFiles.Rows)
            {
                string filename = f["IMPFILENAME"].ToString().TrimEnd(), tempTable = f["TempTable"].ToString().TrimEnd();
                DataTable cols = null, data = null;
                int iEmp = -1;
                string result = Load(ref DbConn, "IMPORTTRXDT", tempid, tempid, filename, tempTable, ref cols, ref data, ref iEmp);
                if (result != "PASSED")
                    return result;
                int iCode = Column(cols, "INCENTIVE CODE"), iAmount = Column(cols, "EMPLOYEE AMOUNT"), iFactor = Column(cols, "FACTOR");
                int iStore = Column(cols, "WORKING STORE"), iDate = Column(cols, "TRANSACTION DATE");
                if (iCode < 0 || iAmount < 0)
                    return "Incentive Code and Employee Amount columns must be defined in template " + tempid + ".";
                if (trial)
                    continue;
                if (!DeleteTableRefData(ref DbConn, filename))
                    return DbConn.ErrMsg;
                foreach (DataRow r in data.Rows)
                {
                    if (r[iEmp].ToString().Trim() == "" || r[iCode].ToString().Trim() == "")
                        continue;
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row.Add("USERID", UserId());
                    row.Add("TABLE_NAME", "P_HTRX");
                    row.Add("FIELD", r[iCode].ToString().Trim());
                    row.Add("EMP_NO", r[iEmp].ToString().Trim());
                    row.Add("VALUE_EE", Num(r[iAmount]));
                    row.Add("RATE", iFactor >= 0 && Num(r[iFactor]) != 0 ? Num(r[iFactor]) : 1);
                    row.Add("FREQUENCY", 1);
                    row.Add("CURR_CODE", "SGD");
                    row.Add("DOCNAME", filename);
                    row.Add("WORKING_STORE", Text(r, iStore));
                    row.Add("TRANS_DATE", Date(r, iDate));
                    row.Add("TEMPTYPE", "INCENTIVES");
                    row.Add("PERIOD", period);
                    row.Add("CYCLE", cycle);
                    if (!Insert(ref DbConn, "TABLE_REF", row))
                        return DbConn.ErrMsg;
                }
                listprocessimport.Add(filename);
                if (!MarkProcessed(ref DbConn, tempTable))
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }

        /// <summary>
        /// The address button ("Addresses has been updated."): each employee whose imported address (EMPLOYEE ADDR1-3,
        /// POSTAL_CODE) is set gets it as his local residential address (ADDRESSES type 1, which the employee address
        /// tab shows): his type 1 addresses take it, or one is added as his default where he has none.
        /// </summary>
        public string ProcessAddress(ref DbConnect DbConn)
        {
            DataTable dt = new DataTable("TBLIMPADDR");
            if (!DbConn.FillTable("Select EMP_NO, ADDR1, ADDR2, ADDR3, POSTAL_CODE from EMPLOYEE Where isnull(ADDR1,space(0)) <> space(0) or isnull(POSTAL_CODE,space(0)) <> space(0)", false, ref dt))
                return DbConn.ErrMsg;
            foreach (DataRow r in dt.Rows)
            {
                Dictionary<string, object> addr = new Dictionary<string, object>();
                addr.Add("ADDRESS1", r["ADDR1"]);
                addr.Add("ADDRESS2", r["ADDR2"]);
                addr.Add("ADDRESS3", r["ADDR3"]);
                addr.Add("POSTAL", r["POSTAL_CODE"]);
                Dictionary<string, object> cond = new Dictionary<string, object>();
                cond.Add("EMP_NO", r["EMP_NO"]);
                cond.Add("ADDRESSTYPE", "1");
                int count = 0;
                DbConn.RecordCount("Select EMP_NO from ADDRESSES Where EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO and ADDRESSTYPE='1'", ref count, DbConn.GetParamDictionary(cond));
                bool ok;
                if (count > 0)
                    ok = DbConn.ExecuteNonQuery(DbConn.PrepareUpdateStatement("ADDRESSES", addr, cond), false, DbConn.GetParamDictionary(addr, cond, DbConn.ConditionText));
                else
                {
                    foreach (KeyValuePair<string, object> c in cond)
                        addr.Add(c.Key, c.Value);
                    addr.Add("ISDEFAULT", "T");
                    ok = Insert(ref DbConn, "ADDRESSES", addr);
                }
                if (!ok)
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }
        #endregion

        #region "Dynamic payroll templates"
        /// <summary>
        /// The generate button of a dynamic payroll template: its master columns (IMPORTTRXDT), an EMPCODE column and an
        /// EMPLOYEE AMOUNT column (table type ALLOWANCE) for each allowance code of the login period's year, each named by
        /// its code; columns the template has already stay.
        /// </summary>
        public string GenerateDynamicMasterTemplate(ref DbConnect DbConn, string tempname)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempname);
            param.Add("YEAR", Period().Substring(0, 4));
            DataTable cols = new DataTable("TBLDYNCOLS"), codes = new DataTable("TBLDYNCODES");
            if (!DbConn.FillTable("Select FIELDCODE, PAYCODE, COLUMNSEQ from IMPORTTRXDT Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID", false, ref cols, DbConn.GetParamDictionary(param))
                || !DbConn.FillTable("Select distinct RTRIM(ALLOW_CODE) as ALLOW_CODE from ALLOWNCE Where RTRIM(YEAR)=" + DbConn.GetParamSyntax() + "YEAR order by 1", false, ref codes, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            HashSet<string> have = new HashSet<string>();
            int seq = -1;
            foreach (DataRow c in cols.Rows)
            {
                have.Add(c["FIELDCODE"].ToString().Trim() == "EMPCODE" ? "EMPCODE" : c["PAYCODE"].ToString().Trim());
                if (c["COLUMNSEQ"] != DBNull.Value)
                    seq = Math.Max(seq, Convert.ToInt32(c["COLUMNSEQ"]));
            }
            List<string> add = new List<string>();
            if (!have.Contains("EMPCODE"))
                add.Add("EMPCODE");
            foreach (DataRow r in codes.Rows)
                if (!have.Contains(r["ALLOW_CODE"].ToString()))
                    add.Add(r["ALLOW_CODE"].ToString());
            foreach (string code in add)
            {
                Dictionary<string, object> col = new Dictionary<string, object>();
                col.Add("TEMPID", tempname);
                col.Add("COLUMNSEQ", ++seq);
                col.Add("COLUMNDESC", code);
                col.Add("FIELDCODE", code == "EMPCODE" ? "EMPCODE" : "EMPLOYEE AMOUNT");
                col.Add("PAYCODE", code == "EMPCODE" ? "" : code);
                col.Add("TABLETYPE", code == "EMPCODE" ? "" : "ALLOWANCE");
                col.Add("RATETYPE", "");
                col.Add("TIMECARDMAP", "");
                if (!Insert(ref DbConn, "IMPORTTRXDT", col))
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }

        /// <summary>
        /// Before a dynamic payroll file is imported: the template of the file as uploaded, under the name dynTemp, in the
        /// connection's tables headTable (the template's header) and detailTable (its columns): each column of the
        /// template's unprocessed file is the master column whose name (COLUMNDESC) is the file's heading there, at
        /// the file's position; a heading no master column has is refused.
        /// </summary>
        public string CreateDynamicMasterTempalte(ref DbConnect DbConn, string tempid, string dynTemp, string headTable, string detailTable)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", tempid);
            string t = DbConn.GetParamSyntax() + "TEMPID";
            DataTable dtFile = new DataTable("TBLDYNFILE"), head = new DataTable("TBLDYNHEAD"), master = new DataTable("TBLDYNMASTER");
            if (!DbConn.FillTable("Select IMPFILENAME, TempTable from IMPFLLOG Where TEMPID=" + t + " and isnull(IsProcess,'F')='F' and isnull(StatusFile,space(0)) <> 'DELETED'", false, ref dtFile, DbConn.GetParamDictionary(param))
                || !DbConn.FillTable("Select * from IMPORTTRXHD Where TEMPID=" + t, false, ref head, DbConn.GetParamDictionary(param))
                || !DbConn.FillTable("Select * from IMPORTTRXDT Where TEMPID=" + t, false, ref master, DbConn.GetParamDictionary(param)))
                return DbConn.ErrMsg;
            if (dtFile.Rows.Count == 0)
                return "There is no uploaded file for template " + tempid + ".";
            DataTable data = new DataTable("TBLDYNDATA");
            if (!DbConn.FillTable("Select top 1 * from [" + dtFile.Rows[0]["TempTable"].ToString().TrimEnd().Replace("]", "]]") + "]", false, ref data))
                return DbConn.ErrMsg;
            // made with no parameters: a #table made by a parameterized statement goes when it ends
            if (!DbConn.ExecuteNonQuery("Select * into " + headTable + " from IMPORTTRXHD Where 1=0; Select * into " + detailTable + " from IMPORTTRXDT Where 1=0", false))
                return DbConn.ErrMsg;
            foreach (DataRow h in head.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn c in head.Columns)
                    row.Add(c.ColumnName, h[c]);
                row["TEMPID"] = dynTemp;
                if (!Insert(ref DbConn, headTable, row))
                    return DbConn.ErrMsg;
            }
            for (int i = 0; i < data.Columns.Count; i++)
            {
                DataRow col = null;
                foreach (DataRow m in master.Rows)
                    if (string.Equals(m["COLUMNDESC"].ToString().Trim(), data.Columns[i].ColumnName.Trim(), StringComparison.OrdinalIgnoreCase))
                        col = m;
                if (col == null)
                    return "Column " + data.Columns[i].ColumnName + " of file " + dtFile.Rows[0]["IMPFILENAME"].ToString().TrimEnd() + " is not in template " + tempid + ".";
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn c in master.Columns)
                    row.Add(c.ColumnName, col[c]);
                row["TEMPID"] = dynTemp;
                row["COLUMNSEQ"] = i;
                if (!Insert(ref DbConn, detailTable, row))
                    return DbConn.ErrMsg;
            }
            return "PASSED";
        }
        #endregion

        #region "Runs whose code came with no part"
        // The EMPSERV button calls this first and drops its answer; nothing shows what it computes or fills.
        public string ProcessMVC(ref DbConnect DbConn) { return "The MVC run is not available in this build."; }
        #endregion
    }
}
