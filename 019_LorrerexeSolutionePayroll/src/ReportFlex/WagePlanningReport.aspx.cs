/*
 * Builds a monthly wage and headcount plan for each department and occupation, lets users edit the
 * planned figures, and exports plan rows as a downloadable report. On first load it fills the
 * department and occupation dropdowns from the CODE table and builds a period list for the
 * signed-in year. Choosing a department works out the actual monthly wage totals and headcounts
 * from each employee's latest progression record. It upserts those totals into EMPLAN, then shows
 * that department's rows in the grid with variance columns. Save writes the typed plan figures
 * back to EMPLAN. Preview fills a FlexCel template from EMPLAN rows within the filter ranges and
 * streams the workbook; the handlers shown open the shared DbConn before these helpers run and
 * close it afterwards.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class WagePlanningReport : EPayrollBasePage
    {
        /// <summary>
        /// Output formats for ExportReport; the preview button only asks for Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            /// <summary>
            /// Takes the value 2, following Excel = 1.
            /// </summary>
            PDF
        }

        #region Event Handler
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read from the session token on every request, postbacks included, so the wage-hidden
            // setting blocks the page at any point.
            string sIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (sIsWageHIde.Equals("Y") || sIsWageHIde.Equals("Q"))
            {
                // Redirect with no endResponse argument ends the response, so the rest of
                // Page_Load does not run for these two flag values.
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            if (!IsPostBack)
            {
                // The dropdowns are filled only on the first request; on postbacks their items and
                // selections come back from view state.
                this.OpenDB();

                // Every period in this page is built from the signed-in year, so the period lists
                // only ever hold the twelve months of that one year.
                int iyear = SignInToken.Year.ToInt();

                FillDepartments(ref ddlDepartment);
                FillDepartments(ref ddlFromDept);
                FillDepartments(ref ddltoDept);

                FillOccupations(ref ddlFromOcu);
                FillOccupations(ref ddlToOcu);

                FillPeriod(ref ddlFromPeriod, iyear);
                FillPeriod(ref ddlToPeriod, iyear);
                this.CloseDB();
            }
        }

        /// <summary>
        /// An empty selection skips recomputing the actuals, and BindData then leaves the grid as
        /// it was.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            string deptCode = ddlDepartment.SelectedValue.Trim();
            int year = SignInToken.Year.ToInt();
            if (!string.IsNullOrEmpty(deptCode))
            {
                // Runs before BindData so the grid shows the actual figures just recomputed and
                // saved for this department and year.
                this.InitTempData(deptCode, year);

            }
            this.BindData();

            this.CloseDB();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            // Always the detail layout as Excel; ExportReport ends the response after writing the
            // file, so CloseDB is reached only when no file was produced.
            this.ExportReport(ReportFormat.Excel);
            this.CloseDB();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            // Each grid row maps to one EMPLAN key of department, occupation and period; the key
            // values come from the hidden fields and label bound in the grid template.
            foreach (GridViewRow row in gvInfo.Rows)
            {
                Label lblPeriod = (Label)row.FindControl("valPeriod");
                HiddenField hidOcu = (HiddenField)row.FindControl("hidOcuCode");
                HiddenField hidDept = (HiddenField)row.FindControl("hidDeptCode");

                Label lblActWage = (Label)row.FindControl("valActWage");
                Label lblActEmp = (Label)row.FindControl("valActEmp");

                TextBox txtPlanWage = (TextBox)row.FindControl("txtPlanWage");
                TextBox txtPlanEmp = (TextBox)row.FindControl("txtPlanEmp");

                // Plan values are taken as typed, one row at a time, with no check that they are
                // numbers before the conversion.
                double iplanwage = txtPlanWage.Text.ToDouble();
                int iplanemp = txtPlanEmp.Text.ToInt();
                string period = lblPeriod.Text.Trim();
                string occu = hidOcu.Value.Trim();
                string deptcode = hidDept.Value.Trim();

                this.UpdatePlan(deptcode, occu, period, iplanwage, iplanemp);
            }
            // Rebinding reloads the saved plan values so the variance columns reflect the new
            // figures.
            this.BindData();
            this.CloseDB();
        }

        /// <summary>
        /// Returns an empty string when the company profile table cannot be opened; otherwise it
        /// takes COMPANY from the first row.
        /// </summary>
        private string GetCompanyName()
        {
            string companyName = string.Empty;
            CompanynameAdapter companynameAdapter = new CompanynameAdapter();
            bool ok = companynameAdapter.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable");
            if (ok == false)
                return "";
            DataRow dr = base.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            companyName = dr["COMPANY"].ToString().Trim();
            return companyName;
        }

        /// <summary>
        /// The report path passes null department and year, so only the From/To dropdown ranges
        /// filter EMPLAN; an empty dropdown leaves that end open.
        /// </summary>
        private DataTable LoadData(int reportId)
        {
            string deptFrom = ddlFromDept.SelectedValue.Trim();
            string deptTo = ddltoDept.SelectedValue.Trim();
            string occuFrom = ddlFromOcu.SelectedValue.Trim();
            string occuTo = ddlToOcu.SelectedValue.Trim();
            string fromPeriod = ddlFromPeriod.SelectedValue.Trim();
            string toPeriod = ddlToPeriod.SelectedValue.Trim();

            DataTable dtResult = this.OpenEmpPlan(null, null, fromPeriod, toPeriod, occuFrom, occuTo, deptFrom, deptTo);
            if (dtResult != null)
            {
                // MONTH is added as a string column for the template. For example, PERIOD "202403"
                // gives "03", while any value not six characters long is copied unchanged.
                dtResult.Columns.Add("MONTH");
                foreach (DataRow dr in dtResult.Rows)
                {
                    string period = dr["PERIOD"].ToTrim();
                    if (period.Length == 6)
                        dr["MONTH"] = period.Substring(period.Length - 2);
                    else
                        dr["MONTH"] = period;
                }
            }

            // The table is named DATA before it is copied into the report's DataSet, where the
            // FlexCel template finds it by that name.
            dtResult.TableName = "DATA";
            return dtResult;
        }

        /// <summary>
        /// Id 2 opens the summary template; any other id opens the detail template. Errors are
        /// shown in a message box and give null, which makes ExportReport do nothing.
        /// </summary>
        private ExcelFile CreateReport(int reportId = 1)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string reportFileName = "../upload/reportflex/PlanWageDetailReport.xls";

                if (reportId == 2)
                {
                    reportFileName = "../upload/reportflex/PlanWageSummaryReport.xls";
                }

                if (!string.IsNullOrEmpty(reportFileName))
                {
                    xls.Open(MapPath(reportFileName));

                    using (var fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        DataTable dt = LoadData(reportId);
                        // A copy is added because a DataTable can belong to only one DataSet.
                        ds.Tables.Add(dt.Copy());
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            // COMPANY_NAME and TIMESTAMP are report variables the template can
                            // show beside the DATA rows.
                            fr.SetValue("COMPANY_NAME", GetCompanyName());
                            fr.SetValue("TIMESTAMP", DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss"));
                            // Run fills the opened template in place, so the same xls object is
                            // returned holding the finished report.
                            fr.Run(xls);
                            return xls;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

                return null;
            }
            catch (Exception exception)
            {
                if (exception.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    //If the exception is because out of memory, launch GC, then we
                    //may be able to show the exception message
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, exception.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes the workbook straight into the HTTP response as an attachment and ends the
        /// response, so nothing from the page is rendered after it.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile xls = this.CreateReport(1);
            if (xls != null)
            {
                string fileName = "PlanWageDetailReport";
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Exports only sheet 1 on A4, with standard fonts replaced, into
                                // the memory stream.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                // Sends the hidden TokenValue field's value back as a
                                // fileDownloadToken cookie with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            // Saved as xlsx into memory first so Content-Length can be set from
                            // the stream length before the bytes are written.
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the selected department's EMPLAN rows for the signed-in year and adds computed
        /// variance columns before binding the grid.
        /// </summary>
        private void BindData()
        {
            string deptCode = ddlDepartment.SelectedValue.Trim();
            int year = SignInToken.Year.ToInt();

            if (!string.IsNullOrEmpty(deptCode))
            {
                DataTable dt = this.OpenEmpPlan(deptCode, year);
                if (dt != null)
                {
                    dt.Columns.Add(new DataColumn
                    {
                        ColumnName = "VARIANCE_WAGE",
                        DataType = typeof(double)
                    });
                    dt.Columns.Add(new DataColumn
                    {
                        ColumnName = "VARIANCE_EMP",
                        DataType = typeof(double)
                    });
                    foreach (DataRow dr in dt.Rows)
                    {
                        double actWage = dr["ACTWAGE"].ToDouble();
                        double actEmp = dr["ACTEMP"].ToDouble();
                        double planWage = dr["PLAN_WAGE"].ToDouble();
                        double planEmp = dr["PLAN_EMP"].ToDouble();

                        // Variance is actual minus plan. For example, actual wage 5000 against
                        // plan 4500 gives 500, and 3 actual employees against 4 planned gives -1.
                        double varWage = actWage - planWage;
                        double varEmp = actEmp - planEmp;
                        dr["VARIANCE_WAGE"] = varWage;
                        dr["VARIANCE_EMP"] = varEmp;
                    }
                }
                // Binds even when dt is null, which leaves the grid empty.
                gvInfo.DataSource = dt;
                gvInfo.DataBind();
            }
        }

        /// <summary>
        /// Rebuilds the actual wage and headcount for each occupation in a department, for each
        /// month of the year, and saves them through SaveInitData. Each employee covers a month
        /// range in the year, and a month counts every employee whose range includes it.
        /// </summary>
        private void InitTempData(string deptCode, int year)
        {
            DataTable dt = new DataTable("DATA");
            Dictionary<string, object> conds = new Dictionary<string, object>
            {
                { "Year", year },
                { "DepartmentCode", deptCode }
            };

            StringBuilder updateQuery = new StringBuilder();
            // The inner query numbers each employee's progression rows by PROGRESSION_DATE
            // descending. Keeping ROW_NUM = 1 leaves only the latest record, which supplies
            // salary, department and occupation.
            updateQuery.Append(@"SELECT EMP_NO, EMP_NAME, HIRED_DATE, TERMINATION_DATE, NEW_SALARY, PROGRESSION_DATE, DEPARTMENT, OCCUPATION FROM ( 
 ");
            updateQuery.Append(@"	SELECT	E.EMP_NO, E.EMP_NAME, E.HIRED_DATE, E.TERMINATION_DATE, P.NEW_SALARY, P.PROGRESSION_DATE, P.DEPARTMENT, P.OCCUPATION, 
 ");
            updateQuery.Append(@"			ROW_NUMBER() OVER (PARTITION BY E.EMP_NO, E.EMP_NAME, E.HIRED_DATE, E.TERMINATION_DATE ORDER BY E.EMP_NO, P.PROGRESSION_DATE DESC) as ROW_NUM 
 ");
            updateQuery.Append(@"	FROM EMP_PROS P INNER JOIN EMPLOYEE E ON P.EMP_CODE = E.EMP_NO 
 ");
            // Takes employees still active or terminated in or after the selected year. Employees
            // terminated in earlier years are left out.
            updateQuery.Append(@"	WHERE (E.TERMINATION_DATE IS NULL OR YEAR(E.TERMINATION_DATE) >= " + DbConn.ParamSyntax + "Year) " +
                @" AND E.DEPARTMENT_CODE = " + DbConn.ParamSyntax + "DepartmentCode " + @"
 ");
            updateQuery.Append(@") AS TBL WHERE TBL.ROW_NUM = 1 
 ");
            // Runs on the shared DbConn transaction. A database error surfaces through ErrMsg and
            // is turned into an exception below.
            DbConn.FillTable(updateQuery.ToString(), DbConn.dbTrans, ref dt, conds);

            if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                throw new Exception(DbConn.ErrMsg.Trim());

            if (dt != null)
                dt.Columns.Add("RANGE");

            if (dt != null && dt.Rows.Count > 0)
            {
                // The distinct DEPARTMENT and OCCUPATION pairs come from the progression records,
                // not from the employee DEPARTMENT_CODE used in the filter; results are saved
                // under these pairs.
                DataTable dtCate = dt.DefaultView.ToTable(true, "DEPARTMENT", "OCCUPATION");

                foreach (DataRow dr in dt.Rows)
                {
                    string empno = dr["EMP_NO"].ToTrim();
                    DateTime? hireDate = dr["HIRED_DATE"].ToDateTimeNull();
                    DateTime? termDate = dr["TERMINATION_DATE"].ToDateTimeNull();
                    double newSalary = dr["NEW_SALARY"].ToDouble();
                    string dept = dr["DEPARTMENT"].ToTrim();
                    string occu = dr["OCCUPATION"].ToTrim();
                    // A hire or termination date only narrows the range when it falls in the
                    // selected year; dates in other years leave that end at January or December.
                    bool hasHireDate = hireDate.HasValue && hireDate.Value.Year == year;
                    bool hasTermDate = termDate.HasValue && termDate.Value.Year == year;
                    if (hasHireDate && !hasTermDate)
                    {
                        // Hired in April of the year and still active gives "4-12".
                        dr["RANGE"] = hireDate.Value.Month + "-12";
                    }
                    else if (!hasHireDate && hasTermDate)
                    {
                        // Hired earlier and terminated in September of the year gives "1-9".
                        dr["RANGE"] = "1-" + termDate.Value.Month;
                    }
                    else if (hasHireDate && hasTermDate)
                    {
                        // Hired in April and terminated in September of the same year gives "4-9".
                        dr["RANGE"] = hireDate.Value.Month + "-" + termDate.Value.Month;
                    }
                    else
                    {
                        // Neither date falls in the year, so the employee counts for all twelve
                        // months.
                        dr["RANGE"] = "1-12";
                    }
                }

                foreach (DataRow dr in dtCate.Rows)
                {
                    string dept = dr["DEPARTMENT"].ToTrim();
                    string occu = dr["OCCUPATION"].ToTrim();

                    // The department and occupation codes are placed inside quotes in the filter
                    // expression without escaping.
                    DataRow[] detailRows = dt.Select("DEPARTMENT = '" + dept + "' AND OCCUPATION = '" + occu + "' ");
                    for (int i = 1; i <= 12; i++)
                    {
                        double accWage = 0;
                        int numOfEmps = 0;
                        foreach (DataRow row in detailRows)
                        {
                            string[] arrms = row["RANGE"].ToString().Trim().Split('-');
                            double salary = row["NEW_SALARY"].ToDouble();
                            int mmFrom = arrms[0].ToInt();
                            int mmTo = arrms[1].ToInt();

                            // Both ends are inclusive. For example, with employees on "1-12" at
                            // 3000 and "4-9" at 2000, month 3 gives 3000 for 1 employee and month
                            // 5 gives 5000 for 2.
                            if (mmFrom <= i && i <= mmTo)
                            {
                                accWage += salary;
                                numOfEmps++;
                            }
                        }

                        // Month is zero-padded to two digits, so year 2024 and month 3 give
                        // "202403". This matches the period format in FillPeriod and the EMPLAN
                        // lookups.
                        string periodStr = year.ToString() + (i.ToString().Length == 1 ? "0" + i.ToString() : i.ToString());
                        // Called for all twelve months, even when no employee covers a month, so
                        // those months are saved with 0 wage and 0 employees.
                        this.SaveInitData(dept, occu, periodStr, accWage, numOfEmps);
                    }
                }

            }

        }

        /// <summary>
        /// Serves both callers. The grid passes a department code and year, while the report passes
        /// null for both and uses the From/To range filters. The descriptions come from CODE, with
        /// category OCU for the job code and DEP for the department code.
        /// </summary>
        private DataTable OpenEmpPlan(string deptCode, int? year, string fromPeriod = "", string toPeriod = "", string fromOcu = "", string toOcu = "", string fromDept = "", string toDept = "")
        {
            Dictionary<string, object> conds = new Dictionary<string, object>();
            // WHERE 1 = 1 lets every optional filter below be appended with a plain AND.
            string stringSQL = @"SELECT P.*, (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY = 'OCU' AND C.CODE = P.JOBCODE) AS OCCUPATION_DESC, (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY = 'DEP' AND C.CODE = P.DEPTCODE) AS DEPARTMENT_DESC FROM EMPLAN P WHERE 1 = 1 ";

            if (!string.IsNullOrEmpty(deptCode))
            {
                stringSQL += @" AND DEPTCODE = " + DbConn.ParamSyntax + "DEPTCODE ";
                conds.Add("DEPTCODE", deptCode);
            }

            // Each end of a range filter is added only when it is set. An empty end leaves that
            // side of the range open.
            if (!string.IsNullOrEmpty(fromDept))
            {
                stringSQL += @" AND [DEPTCODE] >= " + DbConn.ParamSyntax + "FD ";
                conds.Add("FD", fromDept);
            }
            if (!string.IsNullOrEmpty(toDept))
            {
                stringSQL += @" AND [DEPTCODE] <= " + DbConn.ParamSyntax + "TD ";
                conds.Add("TD", toDept);
            }

            if (!string.IsNullOrEmpty(fromOcu))
            {
                stringSQL += @" AND [JOBCODE] >= " + DbConn.ParamSyntax + "FO ";
                conds.Add("FO", fromOcu);
            }
            if (!string.IsNullOrEmpty(toOcu))
            {
                stringSQL += @" AND [JOBCODE] <= " + DbConn.ParamSyntax + "TO ";
                conds.Add("TO", toOcu);
            }

            if (year.HasValue)
                stringSQL += @" AND [PERIOD] LIKE '" + year.ToString() + "%' ";

            // Period ends are compared as strings, which orders correctly because every period
            // built here is six digits, year then two-digit month.
            if (!string.IsNullOrEmpty(fromPeriod.ToTrim()))
            {
                stringSQL += @" AND [PERIOD] >= " + DbConn.ParamSyntax + "FP ";
                conds.Add("FP", fromPeriod);
            }
            if (!string.IsNullOrEmpty(toPeriod.ToTrim()))
            {
                stringSQL += @" AND [PERIOD] <= " + DbConn.ParamSyntax + "TP ";
                conds.Add("TP", toPeriod);
            }

            DataTable dt = new DataTable();
            DbConn.FillTable(stringSQL, DbConn.dbTrans, ref dt, conds);
            if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                throw new Exception(DbConn.ErrMsg.Trim());
            return dt;
        }

        /// <summary>
        /// Despite the parameter names, the values are stored as ACTWAGE and ACTEMP. The update
        /// branch leaves PLAN_WAGE and PLAN_EMP as they are, so typed plans survive a recompute.
        /// </summary>
        private void SaveInitData(string deptCode, string occu, string period, double planWage, int planEmp)
        {
            Dictionary<string, object> conds = new Dictionary<string, object>();
            StringBuilder updateQuery = new StringBuilder();

            conds.Add("DEPTCODE", deptCode);
            conds.Add("JOBCODE", occu);
            conds.Add("PPERIOD", period);
            conds.Add("ACTWAGE", planWage);
            conds.Add("ACTEMP", planEmp);

            // The upsert text below uses @-prefixed parameter names directly rather than
            // DbConn.ParamSyntax, unlike the other queries on this page.
            Dictionary<string, object> pars = DbConn.GetParamDictionary(conds, new Dictionary<string, object>(), DbConn.ConditionText);

            // IF EXISTS keeps a single EMPLAN row per department, job code and period: an existing
            // row is updated, otherwise one is inserted.
            updateQuery.Append(" IF EXISTS (SELECT * FROM EMPLAN WHERE DEPTCODE = @DEPTCODE AND JOBCODE = @JOBCODE AND [PERIOD] = @PPERIOD) ");
            updateQuery.Append(" BEGIN ");
            updateQuery.Append(" 	 UPDATE EMPLAN SET ACTWAGE = @ACTWAGE, ACTEMP = @ACTEMP WHERE DEPTCODE = @DEPTCODE AND JOBCODE = @JOBCODE AND [PERIOD] = @PPERIOD; ");
            updateQuery.Append(" END  ");
            updateQuery.Append(" ELSE  ");
            updateQuery.Append(" BEGIN  ");
            updateQuery.Append(" 	 INSERT INTO EMPLAN (DEPTCODE, JOBCODE, [PERIOD], ACTWAGE, ACTEMP) VALUES (@DEPTCODE, @JOBCODE, @PPERIOD, @ACTWAGE, @ACTEMP); ");
            updateQuery.Append(" END  ");
            bool isOk = DbConn.ExecuteNonQuery(updateQuery.ToString(), true, pars);
        }

        /// <summary>
        /// Writes only PLAN_WAGE and PLAN_EMP. The statement text is built by DbConn from the set
        /// values and the department, job code and period conditions.
        /// </summary>
        private void UpdatePlan(string deptCode, string occu, string period, double planWage, int planEmp)
        {
            Dictionary<string, object> conds = new Dictionary<string, object>();
            Dictionary<string, object> paras = new Dictionary<string, object>();
            conds.Add("DEPTCODE", deptCode);
            conds.Add("JOBCODE", occu);
            conds.Add("PERIOD", period);
            paras.Add("PLAN_WAGE", planWage);
            paras.Add("PLAN_EMP", planEmp);
            string updateQuery = DbConn.PrepareUpdateStatement("EMPLAN", paras, conds);
            Dictionary<string, object> stringDataParams = DbConn.GetParamDictionary(paras, conds, DbConn.ConditionText);
            bool isOk = DbConn.ExecuteNonQuery(updateQuery, true, stringDataParams);
        }

        /// <summary>
        /// The first item is blank so that no department is chosen by default. Each item shows
        /// "DESC[CODE]" and uses the trimmed CODE as its value.
        /// </summary>
        private void FillDepartments(ref DropDownList ddl)
        {
            string stringSQL = @"SELECT * FROM CODE WHERE CATEGORY = 'DEP' ORDER BY CODE ";
            DataTable dt = new DataTable();
            DbConn.FillTable(stringSQL, DbConn.dbTrans, ref dt, new Dictionary<string, object>());

            if (ddl != null)
            {
                ddl.Items.Clear();
                // A blank selection is what lets ddlDepartment_SelectedIndexChanged skip the
                // recompute and lets OpenEmpPlan leave a range end open.
                ddl.Items.Add("");
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        ddl.Items.Add(new ListItem
                        {
                            Text = dr["DESC"].ToString().Trim() + "[" + dr["CODE"].ToString().Trim() + "]",
                            Value = dr["CODE"].ToString().Trim()
                        });
                }
            }
        }

        /// <summary>
        /// Same layout as FillDepartments, reading CODE rows of category OCU, so the occupation
        /// values match EMPLAN.JOBCODE.
        /// </summary>
        private void FillOccupations(ref DropDownList ddl)
        {
            string stringSQL = @"SELECT * FROM CODE WHERE CATEGORY = 'OCU' ORDER BY CODE ";
            DataTable dt = new DataTable();
            DbConn.FillTable(stringSQL, DbConn.dbTrans, ref dt, new Dictionary<string, object>());

            if (ddl != null)
            {
                ddl.Items.Clear();
                ddl.Items.Add("");
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        ddl.Items.Add(new ListItem
                        {
                            Text = dr["DESC"].ToString().Trim() + "[" + dr["CODE"].ToString().Trim() + "]",
                            Value = dr["CODE"].ToString().Trim()
                        });
                }
            }
        }

        /// <summary>
        /// Lists a blank entry and the twelve periods of the given year, for example "202401" to
        /// "202412" for 2024, with the same text and value.
        /// </summary>
        private void FillPeriod(ref DropDownList ddl, int year)
        {
            ddl.Items.Clear();
            ddl.Items.Add("");
            for (int i = 1; i <= 12; i++)
            {
                string text = year.ToString() + (i.ToString().Length == 1 ? "0" + i.ToString() : i.ToString());
                ddl.Items.Add(new ListItem
                {
                    Value = text,
                    Text = text
                });
            }
        }
        #endregion
    }
}
