/*
 * Builds the NPL, shift, OT and absence report page: it lets the user pick a period, an
 * employee-number range, pay cycles and which categories to include, then streams the result as an
 * Excel or PDF download. On first load the dropdowns and cycle checkboxes are filled from the
 * session's period and cycle. Every export button first calls GetPageValue to turn the form into
 * the cycle, period list, employee list and report flags, then ExportReport. ExportReport calls
 * CreateReport, which fills a FlexCel template from LoadData and returns null on any failure, so
 * nothing is sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportFlex;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NPLShiftOTAbsentReport_NTL : EPayrollBasePage
    {

        #region Global Vars

        /// <summary>
        /// The page instance is new on every request, so these fields hold only per-request state.
        /// Page_Load or GetPageValue rebuilds them before any handler reads them.
        /// </summary>
        BO.AccessToken accesstoken;
        BO.User user;
        BO.Period period;
        BO.Cycle cycle;
        BO.Query query;
        BO.ReportUtility reportUtil;

        PeriodBALClient periodBAL;
        CompanyBALClient CompanyBAL;
        
        List<BO.Period> periodlst;
        List<BO.Employee> employeelst;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Recreated on every load, postbacks included, because the export handlers read user,
            // query and period after Page_Load has run.
            user = new BO.User();
            period = new BO.Period();
            query = new BO.Query();
            accesstoken = GetAccessToken();
            // The upper-cased session user id is later printed in the report as UserId.
            user.UserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            query.UQuery = EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            period.Value = Lorrerex.WebUtil.LoginSession.Period;

            if (!Page.IsPostBack)
            {
                BindDDLPeriod();
                // The period list must be bound first so that the login period exists as an item
                // when it is selected.
                ddlPeriod.SelectedValue = period.Value;
                empddlDatabinding();
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Fills both employee dropdowns from one DataSet, with EMP_NO as both text and value. The
        /// default range, first item to last item, therefore covers every loaded employee.
        /// </summary>
        private void empddlDatabinding()
        {
            BO.Employee employee = new BO.Employee();
            // Resets the shared period field to the login period, since the employee list is
            // loaded by that period's year together with the user query.
            period = new BO.Period();
            EmployeeBALClient employeeBAL = new EmployeeBALClient();
            DataSet dsEmployee = new DataSet();
            BO.Employee empresulttype = new BO.Employee();
            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            empresulttype.colval = "EMP_NO";
            empresulttype.coltext = "EMP_NO";

            dsEmployee = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);

            ddlFromEmployee.DataSource = dsEmployee;
            ddlFromEmployee.DataTextField = empresulttype.coltext;
            ddlFromEmployee.DataValueField = empresulttype.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = dsEmployee;
            ddlToEmployee.DataTextField = empresulttype.coltext;
            ddlToEmployee.DataValueField = empresulttype.colval;
            ddlToEmployee.DataBind();
            // When no employees come back, a blank item is inserted so GetPageValue's SelectedItem
            // reads still find an item. The range then becomes an empty string to an empty string.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }


        protected void BindDDLPeriod()
        {
            DataSet perioddt = new DataSet();
            periodBAL = new PeriodBALClient();
            perioddt = periodBAL.BindDDLPeriod(period, accesstoken);

            ddlPeriod.DataSource = perioddt;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
        }


        /// <summary>
        /// Must run before ExportReport, because CreateReport and LoadData read cycle, periodlst,
        /// employeelst and reportUtil, which are set only here.
        /// </summary>
        protected void GetPageValue()
        {
            cycle = new BO.Cycle();
            periodlst = new List<BO.Period> { };
            employeelst = new List<BO.Employee>();
            reportUtil = new BO.ReportUtility();

            string temp = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Builds a quoted-list fragment. For example, selecting values 1 and 2 gives
                    // "1','2','", and the next step trims the last three characters to leave
                    // "1','2".
                    temp = ckbCycle1.Items[i].Value.ToString() + "','";
                    cycle.sCycle += temp;
                }

            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    // ckbCycle2 selections go into cCycles, not sCycle, and that string keeps its
                    // trailing "','".
                    temp = ckbCycle2.Items[i].Value.ToString() + "','";
                    cycle.cCycles += temp;
                }
            }
            if (cycle.sCycle.Length > 3) { cycle.sCycle = cycle.sCycle.Substring(0, cycle.sCycle.Length - 3); }
            // Full month replaces any individual cycle selection with the fixed list of every
            // cycle code.
            if (ckbFullMonth.Checked) cycle.sCycle = "E','M','S','B','1','2','3','4','5";


            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Collects the display texts, not the values, for the report heading. For
                    // example, two ticked items "A" and "B" give "A/B/", and the next step cuts it
                    // to "A/B".
                    cycle.sMonth = cycle.sMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }

            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle.sMonth = cycle.sMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
            if (cycle.sMonth.Length > 1)
            {
                cycle.sMonth = cycle.sMonth.Substring(0, cycle.sMonth.Length - 1);
            }

            if (ckbFullMonth.Checked) cycle.sMonth = "Full Month";

            // A single-item list holding the chosen period. CreateReport reads its last element to
            // set the heading period.
            periodlst.Add(new BO.Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriod.SelectedItem.Value.ToString() ;

            reportUtil.CheckNPL = chbNpl.Checked;
            reportUtil.CheckOT = chbOT.Checked;
            // The checkbox named chbRest drives the absent flag.
            reportUtil.CheckAbsent = chbRest.Checked;
            reportUtil.CheckShift = chbShift.Checked;

            // Index 0 is the "from" employee and index 1 is the "to" employee; LoadData passes the
            // list on in that order.
            employeelst.Add(new BO.Employee());
            employeelst[employeelst.Count - 1].Value = ddlFromEmployee.SelectedItem.Value.ToString();
            employeelst.Add(new BO.Employee());
            employeelst[employeelst.Count - 1].Value = ddlToEmployee.SelectedItem.Value.ToString();
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }



        #endregion

        #region Flexcel Report


        /// <summary>
        /// Preview produces the same Excel download as the Excel button.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        protected string GetCompanyName()
        {
            String CompanyName = String.Empty;
            CompanyBAL = new CompanyBALClient();
            BO.Company result = new BO.Company();
            // The company code comes from the session token, upper-cased, and is resolved to a
            // display name for the report header.
            result.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            CompanyName = CompanyBAL.LoadNamebyCode(result, accesstoken);
            return CompanyName;
        }


        private String GetGenerateFileName()
        {
            // A relative template path that CreateReport resolves through MapPath.
            return "Template/RetryCheckReport.xls";

        }


        /// <summary>
        /// Opens the template, runs FlexCelReport over the loaded DataSet plus header values, and
        /// returns the filled workbook. A null return covers three cases: a null DataSet, an empty
        /// template path, and any exception. Each ends without a download.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                String generalFilePath = GetGenerateFileName();
                if (!String.IsNullOrEmpty(generalFilePath))
                {
                    xls.Open(MapPath(generalFilePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        
                        DataSet ResultSet = new DataSet();
                        
                            ResultSet = LoadData();

                            if (ResultSet != null)
                            {
                                // Each table in the DataSet becomes a named data source that the
                                // template's bands can refer to.
                                fr.AddTable(ResultSet);
                                fr.SetValue("CompanyName", GetCompanyName());
                                // The period is taken from the one chosen in ddlPeriod, so the
                                // heading matches the period whose data was selected.
                                period.Value = periodlst[periodlst.Count - 1].Value;
                                fr.SetValue("MonthAndYear", period.MonthName + " " + period.Year);
                                fr.SetValue("Month", cycle.sMonth);
                                // Day, month, year and time are stamped from the server clock at
                                // generation time.
                                fr.SetValue("Days", DateTime.Now.Day.ToString());
                                fr.SetValue("Months", DateTime.Now.Month.ToString());
                                fr.SetValue("Years", DateTime.Now.Year.ToString());
                                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                                fr.SetValue("UserId", user.UserID);

                                fr.Run(xls);
                                return xls;
                            
                        }
                        else
                            return null;
                    }
                }
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null; ;
            }
            catch (Exception Ex)
            {
                // An out-of-memory failure is recognised by the exception text. It triggers a
                // collection and a hint to narrow the range; every other error shows its message.
                if (Ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, Ex.Message);
                    return null;
                }
            }
        }


        private DataSet LoadData()
        {
            EmployeeBALClient employeeBAL = new EmployeeBALClient();
            // Hands all of GetPageValue's selections, together with the user query and token, to
            // the service in one call.
            return employeeBAL.LoadData_NPL_Shift_OT_Absent(period, cycle, reportUtil, periodlst, employeelst, query, accesstoken);
        }



        /// <summary>
        /// Writes the workbook into a memory stream in the requested format and sends it as an
        /// attachment.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string fileName = GetGenerateFileName();
                    switch (reportFormat)
                    {

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // The PDF is laid out on rotated, landscape A4.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // Only sheet 1 is made active and exported, so any other sheets in
                                // the template are left out of the PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // The stream is rewound before being read; Content-Length is taken
                                // from its full length.
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Ending the response stops further page processing, so no page
                                // markup is appended to the file.
                                Response.End();
                            };
                            break;
                        case ReportFormat.Excel:
                        default:
                            // Row heights are autofitted across the whole workbook with a factor
                            // of 1 before saving, so wrapped cell text is not clipped.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=NPLShiftOTAbsentReport.xls");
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

        #endregion

        #region System_Level_Function


        /// <summary>
        /// Pre-ticks any cycle checkbox whose value exactly matches the trimmed cycle from the
        /// login token. It runs only on first load, so the user's own ticks survive postbacks.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // This local string hides the cycle field within this method.
            String cycle = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (var i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle) ckbCycle1.Items[i].Selected = true;
            }
            for (var i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle) ckbCycle2.Items[i].Selected = true;
            }
        }

        #endregion

        /// <summary>
        /// Same flow as Excel export, but rendered to PDF.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }
    }
}
