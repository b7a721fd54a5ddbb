/*
 * Exports a payroll general-ledger report as a downloadable Excel workbook built from a template.
 * Each request rebuilds the period, the year's date range and the employee query from session
 * data, and the first load also fills the company, department and from/to employee lists. A button
 * click checks the two date boxes, then GetValue builds the filter and GL objects that LoadData
 * sends to the GL service. CreateReport fills the chosen template with that data, first reshaping
 * it into a fixed column layout for the SAP format, and ExportReport streams the result as an
 * attachment. If the service's error log has any rows, the user is sent to the error log page
 * instead.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;



namespace Lorrerex.eSolution.ePayroll.GL
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_BS : EPayrollBasePage
    {
        /// <summary>
        /// These objects are created fresh in GetValue on each click and then read by CreateReport,
        /// Prepare_SAP_Format and LoadData, so GetValue must run before any of them.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        private Lorrerex.eSolution.ePayroll.BO.User userObj;
        private Lorrerex.eSolution.ePayroll.BO.Cycle cycleObj;
        private Lorrerex.eSolution.ePayroll.BO.Query queryObj;
        private Lorrerex.eSolution.ePayroll.BO.GL glObj;
        private Lorrerex.eSolution.ePayroll.BO.Period period;
        private Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil;

        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        private Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        private Lorrerex.eSolution.ePayroll.GLService.GLBALClient glBAL;
        private Lorrerex.eSolution.ePayroll.PayGroupService.PayGroupBALClient paygroupBAL;

        /// <summary>
        /// Recomputed in Page_Load on every request from the login session, so nothing here
        /// survives between postbacks.
        /// </summary>
        private int year;
        private int Month;
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Supplies the user query text stored in queryObj.UQuery on each load.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        protected void Page_Load(object sender, EventArgs e)
        {
            // The access token is passed to every service call on this page.
            accesstoken = this.GetAccessToken();
            EPayrollToken UserToken = this.Session["EPayrollToken"] as EPayrollToken;
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            // The query object is rebuilt on every request because fields do not survive
            // postbacks, and LoadData later sends it to the GL service.
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();


            lblPeriod.Text = Lorrerex.WebUtil.LoginSession.Period;
            year = Lorrerex.WebUtil.LoginSession.Year.ToInt();
            Month = Lorrerex.WebUtil.LoginSession.Month.ToInt();
            // The two strings cover the whole login year, 1 January to 31 December of that year,
            // and are parsed with the current culture, so the second one only converts where the
            // day comes before the month.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());


            // An empty query code is shown as ALL.
            lblQuerySelect.Text = string.IsNullOrEmpty(UserToken.QueryCode) ? "ALL" : UserToken.QueryCode;
            lblCycleSelect.Text = "Full Month";
            if (!this.IsPostBack)
            {
                // FillDropDownList uses DbConn, so the employee lists must be bound after OpenDB
                // and before CloseDB.
                this.OpenDB();
                BindCompany();
                BindDepartment();
                ddlEmployee_DataBind();
                this.CloseDB();
            }

        }
        protected void BindCompany()
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            DataTable dtCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            // Select returns a separate array, so rows can be removed from the table while looping
            // over it; the ALL and NONE entries never reach the list.
            DataRow[] drs = dtCompany.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
            if (drs.Length > 0) { foreach (DataRow dr in drs) { dtCompany.Rows.Remove(dr); } }
            mtsddlCompany.DataBind(dtCompany);
        }
        protected void BindDepartment()
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            mtsddlDepartment.DataBind(codeBAL.LoadDepartment(accesstoken).Tables[0]);
        }
        private void ddlEmployee_DataBind()
        {
            // Both lists get the same employee numbers for the login year, so the pair can express
            // any range within it.
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                // The default range runs from the first employee to the last one, which covers
                // every employee in the lists.
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // When no employees exist, a blank item is added so each list still has a selected
                // value.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        private void GetValue(string GLtype)
        {
            cycleObj = new Cycle();
            glObj = new Lorrerex.eSolution.ePayroll.BO.GL();
            period = new Period();
            userObj = new User();
            reportUtil = new ReportUtility();

            glBAL = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();

            // Leaving a list unselected means every entry is included, because the check-all sets
            // a value before the filter string is built.
            if (mtsddlCompany.Value.Trim() == "") mtsddlCompany.ClickOnCheckAll(true);
            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);

            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            userObj.UserID = EPayrollSession.sUserId;

            reportUtil.EmpNo = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // The comma-separated selection becomes a quoted IN list with apostrophes doubled. For
            // example, ALL,C1,C2 turns into ALL','C1','C2, the leading ALL',' is removed, and the
            // clause reads AND P.COMPANY IN ('C1','C2').
            reportUtil.Company = reportUtil.Company = "AND P.COMPANY IN ('" + mtsddlCompany.Value.Replace("'", "''").Replace(",", "','").Replace("ALL','", "") + "') ";
            reportUtil.DepFrom = "AND P.DEPARTMENT IN ('" + mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','").Replace("ALL','", "") + "') ";
            reportUtil.OrderBy = "COMPANY,DEPARTMENT";

            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.GLProcessReportType = GLtype;
            glObj.GLTYPE = "F";
            glObj.Country = EPayrollSession.Country;
            // Check only rejects empty text, so a posting date that is not empty but cannot be
            // parsed throws here, before CreateReport's catch is reached.
            glObj.POSTING_DATE = Convert.ToDateTime(txtPostingDate.Text).ToString("yyyy-MM-dd");
            // When this value is wrapped in one pair of single quotes, it reads as nine quoted
            // cycle codes.
            cycleObj.sCycle = "E','M','S','B','1','2','3','4','5";
        }
        /// <summary>
        /// Both dates are required: the posting date feeds every output date, and the baseline date
        /// fills rows with posting key 31.
        /// </summary>
        public bool Check()
        {
            if (String.IsNullOrEmpty(txtPostingDate.Text.ToString()) || String.IsNullOrEmpty(txtBaseLineDate.Text.ToString()))
            {
                MsgBoxPayroll(this, EPayrollBasePage.MessageIcon.Error, "Please Choose the date", false);
                return false;
            }
            return true;
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {

            if (Check())
            {
                // GLReportFormat is set after GetValue because GetValue replaces glObj; setting it
                // to SAP selects the SAP template and the column reshaping.
                GetValue("text"); glObj.GLReportFormat = "SAP"; ExportReport(Lorrerex.eSolution.ePayroll.AddOn.ReportFormat.Excel);
            }
        }
        protected void btnStandard_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                // Without the SAP format flag, CreateReport uses the interface template and passes
                // the service data through unchanged.
                GetValue("Excel"); ExportReport(Lorrerex.eSolution.ePayroll.AddOn.ReportFormat.Excel);
            }
        }
        public void ExportReport(Lorrerex.eSolution.ePayroll.AddOn.ReportFormat reportFormat)
        {


            // A null workbook means CreateReport has already shown a message or redirected, so
            // nothing is written.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case Lorrerex.eSolution.ePayroll.AddOn.ReportFormat.PDF:
                            // The PDF branch renders only sheet 1 on rotated A4 paper.
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                //--GL--Start
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                //--GL--End
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are fitted to content with an adjustment factor of 1
                            // before the workbook is saved.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            //--GL--Start
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            //--GL--End
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }



            }
        }
        /// <summary>
        /// Every column is string-typed. FlexCel looks up template fields by these names, so
        /// renaming a column also means changing the template. Columns that Prepare_SAP_Format
        /// never fills stay DBNull and show as empty.
        /// </summary>
        public DataTable CreateTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CFlag");
            dt.Columns.Add("UNo");
            dt.Columns.Add("PDate");
            dt.Columns.Add("DocDate");
            dt.Columns.Add("DocType");
            dt.Columns.Add("Ref");
            dt.Columns.Add("DocHeader");
            dt.Columns.Add("Curr");
            dt.Columns.Add("ExRate");
            dt.Columns.Add("TransalDate");
            dt.Columns.Add("PKey");
            dt.Columns.Add("Acc");
            dt.Columns.Add("G_L_Acc");
            dt.Columns.Add("Amt");
            dt.Columns.Add("AmtLocal");
            dt.Columns.Add("TaxBaseAmt");
            dt.Columns.Add("CalTax");
            dt.Columns.Add("TaxCode");
            dt.Columns.Add("PayBlock");
            dt.Columns.Add("PayMethod");
            dt.Columns.Add("Assignment");
            dt.Columns.Add("Text");
            dt.Columns.Add("Material");
            dt.Columns.Add("CostCenter");
            dt.Columns.Add("InternalOrder");
            dt.Columns.Add("BusincessArea");
            dt.Columns.Add("Qty");
            dt.Columns.Add("UOM");
            dt.Columns.Add("Partner");
            dt.Columns.Add("FunctionalArea");
            dt.Columns.Add("PartnerSeg");
            dt.Columns.Add("PurchaseOrder");
            dt.Columns.Add("Baseline");
            return dt;
        }
        public void Prepare_SAP_Format(DataSet ds)
        {
            DataTable dt = CreateTable();
            // Produces one output row per service row, in the same order, and requires the DataSet
            // to hold a table named Result.
            for (int i = 0; i < ds.Tables["Result"].Rows.Count; i++)
            {
                DataRow dr = ds.Tables["Result"].Rows[i];
                DataRow drNew = dt.NewRow();

                drNew["CFlag"] = "0";
                drNew["UNo"] = "1";
                drNew["PDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                drNew["DocDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                drNew["DocType"] = "SA";
                // Only the first row carries the reference and document header.
                if (i == 0)
                {
                    drNew["Ref"] = "PAYROLL";
                    drNew["DocHeader"] = "PAYROLL";
                }
                drNew["Curr"] = "SGD";
                drNew["TransalDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                drNew["PKey"] = dr["PKEY"].ToString();
                drNew["Acc"] = dr["GLCode"].ToString();
                // Only rows with posting key 31 get a second account number; every other row
                // leaves this column empty.
                drNew["G_L_Acc"] = dr["PKEY"].ToString() == "31" ? "206100" : "";

                // The sign is dropped, and the direction is kept in PKey and Debit_Credit. For
                // example, a C row with ShowCredit of -150.00 gives 150.00.
                drNew["Amt"] = dr["Debit_Credit"].ToString() == "D" ? Math.Abs(Convert.ToDecimal(dr["ShowDebit"])) : Math.Abs(Convert.ToDecimal(dr["ShowCredit"]));
                drNew["TaxCode"] = dr["TAXCODE"].ToString().Trim();
                drNew["Assignment"] = dr["ASSIGNMENT"].ToString();
                // A DataRow indexer returns DBNull rather than null, and DBNull prints as an empty
                // string, so the trim test is what detects a missing value. The fallback appends
                // the posting month and year as MMM-yy in upper case, with no space after the
                // description.
                drNew["Text"] = dr["Text"] != null && dr["Text"].ToString().Trim() != "" ? dr["Text"].ToString() : dr["GLCodeDesc"].ToString() + (Convert.ToDateTime(glObj.POSTING_DATE)).ToString("MMM-yy").ToUpper();
                drNew["CostCenter"] = dr["Cost_Centre"].ToString();
                drNew["BusincessArea"] = dr["BUSINESSAREA"] != null && dr["BUSINESSAREA"].ToString().Trim() != "" ? dr["BUSINESSAREA"].ToString() : "AP00";
                // Rows without a cost centre get no functional area. Otherwise the row's own value
                // is used, and MAPCODE is the fallback.
                drNew["FunctionalArea"] = dr["Cost_Centre"].ToString() == string.Empty ? string.Empty : dr["FUNCTIONALAREA"] != null && dr["FUNCTIONALAREA"].ToString().Trim() != "" ? dr["FUNCTIONALAREA"].ToString() : dr["MAPCODE"].ToString();
                // The row's own baseline date wins. If it has none, the date typed on the page is
                // used, but only for posting key 31.
                drNew["Baseline"] = dr["BASELINEDATE"] != null && dr["BASELINEDATE"].ToString().Trim() != "" ? Convert.ToDateTime(dr["BASELINEDATE"].ToString().Trim()).ToString("dd.MM.yyyy") : (dr["PKEY"].ToString() == "31" ? Convert.ToDateTime(txtBaseLineDate.Text).ToString("dd.MM.yyyy") : "");
                dt.Rows.Add(drNew);
            }

            // The replacement table keeps the name Result, so the report binds to it exactly as it
            // would bind to the original.
            ds.Tables.Remove("Result");
            dt.TableName = "Result";
            ds.Tables.Add(dt);

        }
        private ExcelFile CreateReport()
        {
            try
            {
                // Create New ExcelFile
                XlsFile xls = new XlsFile(true);

                // Both choices are non-empty strings, so the template is always opened from the
                // mapped path.
                string strTemplate = glObj.GLReportFormat == "SAP" ? "Template/GLReport_BS.xls" : "Template/GLReport_Interface_GARVILIO.xls";
                if (!string.IsNullOrEmpty(strTemplate))
                {
                    // pass in the template containing field definitions
                    xls.Open(MapPath(strTemplate));

                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        // Reshaping happens before the error-log check, so the SAP columns are the
                        // ones that reach the template.
                        if (glObj.GLReportFormat == "SAP") Prepare_SAP_Format(ds);

                        if (ds != null)
                        {
                            // Any row in the service error log replaces the download with a
                            // redirect to the error log page.
                            if (CheckErrorReport())
                                Response.Redirect("GLErrorLogReport.aspx");
                            else
                            {
                                fcr.AddTable(ds);
                                fcr.SetValue("CompanyName", mtsddlCompany.Value);
                                fcr.SetValue("Period", period.Value);
                                fcr.SetValue("CycleDescription", lblCycleSelect.Text);
                                // Days, Months, Years and Time come from the server clock at the
                                // moment of the export, not from the period.
                                fcr.SetValue("Days", DateTime.Now.Day.ToString());
                                fcr.SetValue("Months", DateTime.Now.Month.ToString());
                                fcr.SetValue("Years", DateTime.Now.Year.ToString());
                                fcr.SetValue("Period", period.Value);
                                fcr.SetValue("CycleDescription", lblCycleSelect.Text);
                                fcr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fcr.SetValue("UserId", userObj.UserID);
                                fcr.Run(xls);
                            }
                            return xls;
                        }
                        return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false);
                }
                return null;

            }
            catch (Exception ex)
            {
                // The exception type is matched by its message text. Memory is then collected, and
                // the user is asked to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    // A message stored in the session under GLREPORT_ERROR is placed before the
                    // exception text when it is present.
                    if (Session["GLREPORT_ERROR"] != null)
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }
        /// <summary>
        /// Reads glBAL, which GetValue and LoadData create, so it cannot be called before them.
        /// </summary>
        private Boolean CheckErrorReport()
        {
            DataTable dtError = glBAL.GLErrorLog_GetAll(accesstoken).Tables[0];
            if (dtError.Rows.Count == 0) return false;
            else
                return true;
        }
        private DataSet LoadData()
        {           
            glBAL = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();
            // Sends all the objects built in GetValue in one call and returns the service's
            // DataSet unchanged.
            DataSet ds = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);
            return ds;
        }
    }
}
