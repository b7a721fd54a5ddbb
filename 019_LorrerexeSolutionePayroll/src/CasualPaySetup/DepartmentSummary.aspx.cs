/*
 * Builds a department summary report of casual pay as an Excel or PDF download. On first load the
 * page fills the from and to department lists from the code service and ticks the login cycle in
 * the two cycle lists. An export click runs ExportReport, which calls CreateReport. CreateReport
 * opens a FlexCel template and calls LoadData, which turns the page's filters into a Casual query
 * and fetches rows from the casual allowance service. It then fills the template's named values,
 * and ExportReport streams the result and ends the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.Text;
using System.ComponentModel;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class DepartmentSummary : EPayrollBasePage
    {
        /// <summary>
        /// Picks the output in ExportReport; PDF is handled explicitly and any other value falls to
        /// the Excel branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Fetched again on every Page_Load and used by every service call on the page.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// The first load sets this to the login cycle, but LoadData overwrites it with the quoted
        /// cycle list before CreateReport writes it into the report's Cycle value.
        /// </summary>
        private string sCycle = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            HtmlAnchor mainMenu = (HtmlAnchor)Master.FindControl("menu_department");
            mainMenu.Attributes.Add("class", "nav-link active");

            if (!IsPostBack)
            {
                sCycle = LoginSession.Cycle;
                CheckBoxList_AutoSelect();
    
                BindData();
            }

            JqueryConfirmDialog(85);
        }


        /// <summary>
        /// Loads active codes of the given category and binds them to the list. When the service
        /// returns no rows, the list is not bound and keeps its existing items.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient bal = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dtResult = new DataTable();
            dtResult = bal.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];


            if (dtResult.Rows.Count > 0)
            {
                DataColumn dc = dtResult.Columns.Add("DESC_CODE");
                // Computed display column of description plus code in brackets, taken from the
                // second and first columns. A description "Finance" with code "FIN" gives "Finance
                // [FIN]".
                dc.Expression = dtResult.Columns[1].ColumnName + "+' ['+" + dtResult.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so this sort orders the list
                // items by description.
                dtResult.DefaultView.Sort = dtResult.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtResult;
                ddl.DataBind();
            }
        }
        private void BindData()
        {

             Code code = new Code();
             code.IsActive = 1;

             // For the "UOL2" customised company the lists hold CST codes instead of DEP codes;
             // both lists always use the same category.
             if (EPayrollSession.Customize_Company =="UOL2")
             {
                 code.Category.Code = "CST";
                 DropdownListDataBind(code, ddlFromDepartment);
                 DropdownListDataBind(code, ddlToDepartment);
             }
             else
            {
                code.Category.Code = "DEP";
                DropdownListDataBind(code, ddlFromDepartment);
                DropdownListDataBind(code, ddlToDepartment);
            }


            // Selecting the last item makes the default range run from the first department to the
            // last.
            ddlToDepartment.SelectedIndex = ddlToDepartment.Items.Count - 1;
        }

        //Get Selected Cycle
        private string GetCycle()
        {
            // Joins the selected values of both cycle lists with "','" so the caller only has to
            // add the outer quotes. With "1" and "3" ticked, the loop gives "1','3','", and
            // trimming three characters leaves "1','3". LoadData then wraps that as "'1','3'".
            // With nothing ticked the result is empty, and the caller sends "''".
            string result = string.Empty;
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    result = result + ckbCycle1.Items[i].Value.ToString() + "','";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    result = result + ckbCycle2.Items[i].Value.ToString() + "','";
                }
            }
            if (result.Length != 0)
            {
                result = result.Substring(0, result.Length - 3);
            }

            return result;
        }

        /// <summary>
        /// CheckBoxList Auto Select 
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // The login cycle is read from the LoginToken in the session and trimmed. Every item
            // in either list whose value equals it is ticked.
            string cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle)
                    ckbCycle2.Items[i].Selected =true;
            }
        }

        /// <summary>
        /// Converts the page filters into a Casual object whose fields hold ready-made quoted SQL
        /// value lists, then asks the service for the report rows. It always returns a DataSet with
        /// exactly one table.
        /// </summary>
        private DataSet LoadData()
        {
            List<TransListReport> dbObjs = new List<TransListReport>();
            DataTable dtReportView = new DataTable();
            DataTable dtData = new DataTable();

            Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient bal=new CasualAllowanceService.CasualAllowanceBALClient();
            DataSet ds = new DataSet();
            Casual obj = new Casual();
            string month = "";


            obj.DEPARTMENT_CODE = EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment);

            //Month
            if (ddlPrintMonth.SelectedValue=="C")
            {
                obj.PERIOD = LoginSession.Period;
            }
            else
            {
                // For any choice other than "C", this lists every month from 01 up to the login
                // period's month, all in LoginSession.Year. A period ending in "03" sets i to 3
                // and adds " 'Y01', " through " 'Y03', ", where Y is the year. Dropping the last
                // two characters removes the trailing ", ".
                for (int i = Convert.ToInt16(LoginSession.Period.Substring(4, 2)), j = 1; j <= i; j++)
                {
                    month += " '" + LoginSession.Year + j.ToString().PadLeft(2, '0') + "', ";
                }

                month = month.Substring(0, month.Length - 2);
                obj.PERIOD = month;       
            }

            //Cycle
            if (ckbFullMonth.Checked)
            {
                // Full month ignores the checkboxes and sends every cycle code.
                obj.CYCLE = "'E','M','S','B','1','2','3','4','5'";
            }
            else
            {
                obj.CYCLE = "'" + GetCycle() + "'";
            }

            // Saved for CreateReport, which prints it as the Cycle value after this method
            // returns.
            sCycle = obj.CYCLE;

            //SelectType
            if (ddlSelectType.SelectedValue == "ALL")
            {
                // "ALL" expands to the three worker types C, N and A; any other selection is
                // quoted as a single value.
                obj.WORKERTYPE = "'C','N','A'";
            }
            else
            {
                obj.WORKERTYPE = "'" + ddlSelectType.SelectedValue + "'";
            }
            

            obj.PERIOD_OBJ.Year = LoginSession.Year;

            if (chkIsCPFWorkerOnly.Checked)
            {
                // The service receives "T" or "F" rather than a boolean.
                obj.ISCPFWORKERONLY = "T";
            }
            else
            {
                obj.ISCPFWORKERONLY = "F";
            }
           

            obj.Query.XQuery = EPayrollSession.XQuery;

            obj.Query.UQuery= EMSGlobal.UserQuery();

            dbObjs = bal.GetDepartmentSummaryReport(obj, accesstoken);

            dtData = dbObjs.ToTable();
            // FlexCelReport.AddTable registers each table of the DataSet under its TableName, so
            // the template's data ranges bind to "dt_Report".
            dtData.TableName = "dt_Report";
            ds.Tables.Add(dtData);

            return ds;
        }


        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient bal = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Company obj = new Company();
            obj.Code = EPayrollSession.sCompanyCode;
            return bal.LoadNamebyCode(obj, accesstoken);
        }
        #region Excel

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
            // Response.End in ExportReport stops the request once a file is sent. This re-ticking
            // of every cycle therefore only shows when no file was produced and the page renders
            // again.
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

       #endregion

        #region PDF

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }
        #endregion

        #region excel and pdf
        /// <summary>
        /// Returns the filled workbook, or null after showing a message when there is no data or
        /// anything throws. ExportReport treats null as nothing to send.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                string filePath = "";
                XlsFile xls = new XlsFile(true);

                filePath = "../Upload/Template/DepartmentSumarryReport.xls";
                // The total-CPF template replaces the default one when isSumCpfeeAndCpfer is
                // ticked.
                if (isSumCpfeeAndCpfer.Checked)
                {
                    filePath = "../Upload/Template/DepartmentSumarryReport_totalcpf.xls";
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    
                    xls.Open(MapPath(filePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsResult = new DataSet();
                        // LoadData runs here, before the SetValue calls, so sCycle already holds
                        // the cycle list when "Cycle" is written.
                        dsResult = LoadData();
                        if (dsResult != null && dsResult.Tables[0].Rows.Count > 0)
                        {
                            fr.AddTable(dsResult);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));
                            if (ddlPrintMonth.SelectedValue == "C")
                            {
                                fr.SetValue("Period", LoginSession.Period);
                            }
                            else
                            {
                                // A year-to-date range is shown as the year with month 01, "To",
                                // then the login period.
                                fr.SetValue("Period", LoginSession.Year + "01" + " To " + LoginSession.Period);
                            }

                            fr.SetValue("Cycle", sCycle);
                            fr.SetValue("FromDep", ddlFromDepartment.SelectedValue);
                            fr.SetValue("ToDep", ddlToDepartment.SelectedValue);
                            // The query label is "ALL" only when XQuery is exactly empty;
                            // otherwise the query code is shown.
                            if (EPayrollSession.XQuery == "")
                            {
                                fr.SetValue("Query", "ALL");
                            }
                            else
                            {
                                fr.SetValue("Query", EPayrollSession.QueryCode);
                            }

                            if (ddlSelectType.SelectedValue == "ALL")
                            {
                                fr.SetValue("WorkerType", "[C,N,A]");
                            }
                            else
                            {
                                fr.SetValue("WorkerType", "" + ddlSelectType.SelectedValue + "");
                            }

                            if (chkIsCPFWorkerOnly.Checked)
                            {
                                fr.SetValue("IsCPFWorker", "[YES]");
                            }
                            else
                            {
                                fr.SetValue("IsCPFWorker", "[NO]");
                            }
                            

                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
                            return null;
                        }
                        fr.Run(xls);

                        return xls;
                    }
                }
                else
                {

                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text. It triggers a
                // garbage collection and asks the user to narrow the range; any other error shows
                // its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends the report as a download and ends the response. When CreateReport returns null, it
        /// shows "Data not found." instead.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {

                                // Standard PDF fonts are substituted for the workbook's fonts
                                // during export.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);

                                // Rows are resized to their content before rendering so wrapped
                                // text is not cut off in the PDF.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                // Fit-to-page printing is turned on with the vertical page count
                                // set to 0, so the sheet can run over as many pages downward as it
                                // needs.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                pdf.BeginExport(ms);

                                pdf.ExportSheet();


                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=DepartmentSumarryReport.pdf");
                                // The length is taken from the finished stream, so it matches the
                                // bytes written next.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());


                                // The value of the TokenValue hidden field goes back to the
                                // browser as the fileDownloadToken cookie together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();

                            }
                            break;

                        default:
                            // Excel is the default branch, so any format other than PDF is saved
                            // as an .xls workbook after the same row autofit.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=DepartmentSumarryReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());


                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();

                            break;
                    }
                   }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
            }
        }

        #endregion
    }
}
