/*
 * A page builds a GL report for the logged-in period and sends it to the browser as an Excel
 * download. On first load it fills a company multi-select and two employee lists for the session
 * year. Either button first calls GetValue, which fills the shared parameter fields glObj,
 * reportUtil, period, cycleObj and userObj. It then calls ExportReport, and CreateReport reads
 * those fields, so GetValue must always run first. CreateReport loads rows through
 * Fulltime_GLProcess and can reshape them into an SAP column layout. If the GL error log has
 * entries, it redirects to the error log page instead of filling the template.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.PayGroupService;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLIndex_StAD : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        //Modularization
        private AccessToken accesstoken;
        private User userObj;
        private Cycle cycleObj;
        private Query queryObj;
        private BO.GL glObj;
        private Period period;
        private ReportUtility reportUtil;
        private CompanyBALClient companyBAL;
        private CodeBALClient codeBAL;
        private GLBALClient glBAL;
        private PayGroupBALClient paygroupBAL;
        /// <summary>
        /// Its EmsGlobalQuery supplies queryObj.UQuery on every request.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Adapters.EMSGlobal();
    
        int year;
        int Month;
        /// <summary>
        /// FromDate and ToDate span the whole session year and limit which employees the From/To
        /// lists offer.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;

        
        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            
            #region Modularization
            // The token is passed to every BAL call on this page.
            accesstoken = base.GetAccessToken();

            EPayrollToken tokenObj = Session["EPayrollToken"] as EPayrollToken;

            // Set on every request, postbacks included, because the button handlers read queryObj,
            // year and the date range.
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            #endregion

            lblPeriod.Text = LoginSession.Period;
            year = LoginSession.Year.ToInt();
            Month = LoginSession.Month.ToInt();

            // For year Y this gives 1 January to 31 December of Y; the strings are day-first, so
            // parsing relies on a culture that reads dd/MM.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());

            // An empty QueryCode is shown as ALL.
            lblQuerySelect.Text = string.IsNullOrEmpty(tokenObj.QueryCode) ? "ALL" : tokenObj.QueryCode;
            lblCycleSelect.Text = "Full Month";

            // Binding only on the first load keeps the user's company and employee choices across
            // postbacks.
            if (!IsPostBack)
            {
                // The connection opens before binding because ddlEmployee_DataBind reads DbConn.
                base.OpenDB();
                BindCompany();
                ddlEmployee_DataBind();
                base.CloseDB();
            }
        }

        protected void BindCompany()
        {
            #region InitializeBAL
            codeBAL = new CodeBALClient();
            companyBAL = new CompanyBALClient();
            #endregion

            DataTable dtCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];

            // Select returns an array snapshot, so removing the 'ALL' and 'NONE' rows in the loop
            // does not disturb the enumeration and leaves only real companies.
            DataRow[] dr = dtCompany.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
            if (dr.Length != 0)
            {
                foreach (DataRow dr2 in dr)
                {
                    dtCompany.Rows.Remove(dr2);
                }

            }
            mtsddlCompany.DataBind(dtCompany);
        }

        private void ddlEmployee_DataBind()
        {
            // Both lists get the same EMP_NO values, filtered by the query strings and the year
            // range.
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlFromEmployee, FromDate,
                        ToDate, true, year.ToString());

            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlToEmployee, FromDate,
                        ToDate, true, year.ToString());

            // By default From is the first employee and To the last, so the whole range is
            // covered; only the From count is checked because both lists share one source.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item keeps each list selectable.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Fresh parameter objects are built on each click, so nothing carries over from an earlier
        /// export.
        /// </summary>
        private void GetValue(string GLtype)
        {
            #region InitializeBAL

            cycleObj = new Cycle();
            glObj = new BO.GL();
            period = new Period();
            userObj = new User();
            reportUtil = new ReportUtility();

            glBAL = new GLBALClient();

            #endregion
            //Parameters
            if (mtsddlCompany.Value.Trim() == "") mtsddlCompany.ClickOnCheckAll(true);
            // With no company selected, every company is checked first.
            period.Value = LoginSession.Period;
            userObj.UserID = EPayrollSession.sUserId;
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // Example: a value "ALL,C1,C2" becomes "ALL','C1','C2"; dropping "ALL','" leaves
            // "C1','C2", giving AND P.COMPANY IN ('C1','C2'). Single quotes in names are doubled
            // first.
            reportUtil.Company = reportUtil.Company = "AND P.COMPANY IN ('" + mtsddlCompany.Value.Replace("'", "''").Replace(",", "','").Replace("ALL','", "") + "') ";

            reportUtil.OrderBy = "Cost_Centre DESC,GLCode DESC,Paycode ASC";


            //CODE
            glObj.CODE = glBAL.GetCODE(accesstoken);

            //GL Parameter

            glObj.KEY = "CPF";
            // KEY must be set before this call because glObj itself is passed in.
            glObj.BONUPARA = glBAL.GLPara_GetParameter(glObj, accesstoken);


            //Hard Code
            glObj.GLProcessReportType = GLtype;
            glObj.GLTYPE = "F";
            glObj.Country = EPayrollSession.Country;

            // The nine cycle codes are joined with quote-comma separators, the same shape as the
            // company IN list, with the outer quotes left off.
            cycleObj.sCycle = "E','M','S','B','1','2','3','4','5";

        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {

            // The "text" type plus the SAP format below makes CreateReport reshape rows with
            // Prepare_SAP_Format.
            GetValue("text");

            glObj.GLReportFormat = "SAP";

            ExportReport(AddOn.ReportFormat.Excel);
        }

        protected void btnStandard_Click(object sender, EventArgs e)
        {
            // GLReportFormat stays unset here, so the rows keep the layout returned by
            // Fulltime_GLProcess.
            GetValue("Excel");
            ExportReport(AddOn.ReportFormat.Excel);
        }

        public void ExportReport(AddOn.ReportFormat reportFormat)
        {

            // CreateReport returns null after showing a message, and then nothing is written to
            // the response.
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {

                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case AddOn.ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // The PDF branch prints sheet 1 on rotated A4 and replaces all
                                // fonts.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                excelFile.ActiveSheet = 1;
                                pdf.Workbook = excelFile;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                // The hidden TokenValue is echoed back in a fileDownloadToken
                                // cookie along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                // Response.End stops the page, so no HTML follows the binary
                                // download.
                                Response.End();

                            }
                            break;
                        default:

                            // Rows are autofitted before saving so the wrapped text in cells fits.
                            excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excelFile.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken",TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        public System.Data.DataTable CreateTable()
        {
            // Defines 33 untyped columns; any column Prepare_SAP_Format does not set stays DBNull
            // and gives an empty cell.
            System.Data.DataTable dt = new System.Data.DataTable();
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

        /// <summary>
        /// Precondition: ds holds a table named Result with the PKEY, GLCode, Debit_Credit,
        /// ShowDebit, ShowCredit, GLType, ASSIGNMENT, GLCodeDesc, Cost_Centre and MAPCODE columns.
        /// Each source row gives exactly one output row.
        /// </summary>
        public void Prepare_SAP_Format(DataSet ds)
        {
            System.Data.DataTable newdt = CreateTable();
            for (int i = 0; i < ds.Tables["Result"].Rows.Count; i++)
            {
                System.Data.DataRow dr = ds.Tables["Result"].Rows[i];
                System.Data.DataRow newDr = newdt.NewRow();

                newDr["CFlag"] = "0";
                newDr["UNo"] = "1";
                // glObj.POSTING_DATE must parse as a date; it fills PDate, DocDate and TransalDate
                // as dd.MM.yyyy.
                newDr["PDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                newDr["DocDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                newDr["DocType"] = "SA";
                if (i == 0)//display first row only for large file size. Actual requirement after few header once
                {
                    newDr["Ref"] = "PAYROLL";
                    newDr["DocHeader"] = "PAYROLL";
                }
                newDr["Curr"] = "SGD";
                newDr["TransalDate"] = Convert.ToDateTime(glObj.POSTING_DATE).ToString("dd.MM.yyyy");
                newDr["PKey"] = dr["PKEY"].ToString();
                newDr["Acc"] = dr["GLCode"].ToString();
                // Only PKEY "31" rows get G_L_Acc 206100; all others leave it blank.
                newDr["G_L_Acc"] = dr["PKEY"].ToString() == "31" ? "206100" : "";
                // The sign is dropped: a "D" row with ShowDebit -120.50 gives 120.50, and any
                // other flag takes the absolute ShowCredit instead.
                newDr["Amt"] = dr["Debit_Credit"].ToString() == "D" ? Math.Abs(Convert.ToDecimal(dr["ShowDebit"])) : Math.Abs(Convert.ToDecimal(dr["ShowCredit"]));
                // Rows of GLType "B" get an empty tax code; every other type gets "P".
                newDr["TaxCode"] = dr["GLType"].ToString() == "B" ? "" : "P";
                newDr["Assignment"] = dr["ASSIGNMENT"].ToString();
                // The description is joined, with no separator, to the posting month as an
                // upper-case three-letter month, a hyphen and a two-digit year.
                newDr["Text"] = dr["GLCodeDesc"].ToString() + Convert.ToDateTime(glObj.POSTING_DATE).ToString("MMM-yy").ToUpper(); ;
                newDr["CostCenter"] = dr["Cost_Centre"].ToString();
                newDr["BusincessArea"] = "AP00";
                newDr["FunctionalArea"] = dr["MAPCODE"].ToString();

                newdt.Rows.Add(newDr);
            }
            // The new table replaces the old one under the same name Result, so fr.AddTable in
            // CreateReport picks up the SAP layout.
            ds.Tables.Remove("Result");
            newdt.TableName = "Result";
            ds.Tables.Add(newdt);
        }

        private ExcelFile CreateReport()
        {

            try
            {
                XlsFile Result = new XlsFile(true);
                string path = "Template/GLReport_STAD.xls";

                if (!string.IsNullOrEmpty(path))
                {
                    // MapPath resolves the template path relative to this page's folder.
                    Result.Open(MapPath(path));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData(); //table
                        
                        if (glObj.GLReportFormat == "SAP") Prepare_SAP_Format(ds);                        

                        if (ds != null)

                        {
                            // The error log is checked after LoadData, so entries written during
                            // this run send the user to the log page instead of a report.
                            if (CheckErrorReport())
                            {
                                Response.Redirect("GLErrorLogReport.aspx");
                            }
                            else {
                                fr.AddTable(ds);
                                fr.SetValue("CompanyName", mtsddlCompany.Value);
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", lblCycleSelect.Text);
                                // Days, Months, Years and Time come from the server clock when the
                                // report is generated.
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Period", period.Value);
                                fr.SetValue("CycleDescription", lblCycleSelect.Text);
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", userObj.UserID);
                                fr.Run(Result);
                            
                            }
                            return Result;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    base.MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Memory exhaustion is detected from the message text; memory is collected and the
                // user is asked to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                if (CheckErrorReport())
                {
                    Response.Redirect("GLErrorLogReport.aspx");
                }

                // GLREPORT_ERROR in session, when present, goes before the exception message.
                if(Session["GLREPORT_ERROR"] != null)
                    MsgBox.ErrPrompt(this.Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                else
                    MsgBox.ErrPrompt(this.Page, ex.Message);

                return null;
            }
        }

        private bool CheckErrorReport()
        {
            // Any row in the error log counts as an error; an empty table means none.
            DataTable dt = glBAL.GLErrorLog_GetAll(accesstoken).Tables[0];

            if (dt.Rows.Count == 0)
                return false;
            else
                return true;
        }
        private DataSet LoadData()
        {
            // This replaces the glBAL field, so CheckErrorReport afterwards uses this client.
            glBAL = new GLBALClient();

            DataSet dsHead = glBAL.Fulltime_GLProcess(glObj, reportUtil, period, cycleObj, queryObj, accesstoken);


            return dsHead;
        }

        #endregion
    }
}
