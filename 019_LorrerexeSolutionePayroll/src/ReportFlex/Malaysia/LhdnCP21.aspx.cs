/*
 * Runs a payroll page where a user picks an employer income tax account and lists that account's
 * employees for the login year and month. The user then edits and saves one employee's CP21 record
 * and its Section C income rows through the report service. The page also exports a FlexCel
 * template, filled from service data and form fields, as xlsx or PDF. Picking an account binds the
 * employee grid, and selecting an employee loads both record sets into the form and enables
 * editing. State between postbacks is held in the pipe-separated account value, the two grids'
 * selections, hidCId and Session["IsNewRecord"], and export reads the withheld amounts typed into
 * each employee grid row.
 */
#region System Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Data;
#endregion

#region Lorrerex Namespaces
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
#endregion

#region 3rd-Party Namespaces
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Core;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
  

    /// <summary>
    /// Every service call here builds a new report or statutory client and passes a string-keyed
    /// parameter dictionary together with the token from GetAccessTokenDB.
    /// </summary>
    public class LhdnCP21 : EPayrollBasePage
    {
        #region Controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompany;
        protected RequiredFieldValidator rfvCompany;
        protected Label labelPrintingDate;
        protected TextBox txtPrintDate;
        protected RegularExpressionValidator RegularExpressionValidator6;
        /// <summary>
        /// Each row's first data key is the employee number, and each row holds a TextBox named
        /// txtWithheldAmt that LoadData reads at export time.
        /// </summary>
        protected GridView gvEmployee;
        protected Panel pnlDetail;
        protected TextBox txtReason;
        protected TextBox txtLeaveDate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected TextBox txtReturnDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected RadioButtonList rdbPhoneNo;
        protected CheckBox chkIscorresAddrs;
        protected TextBox txtGajiSalary;
        protected TextBox txtGajiLeavePay;
        protected TextBox txtCommission;
        protected TextBox txtGratuity;
        protected TextBox txtPampasan;
        protected TextBox txtAllowDesc;
        protected TextBox txtAllowances;
        protected TextBox txtPension;
        protected TextBox txtBenefitInKind;
        protected TextBox txtAccommodation;
        protected TextBox txtAllowInKind;
        protected TextBox txtOtherPaymentDesc;
        protected TextBox txtOtherPayments;
        /// <summary>
        /// Holds the ID of the Section C row picked in gvEmpCP21C. When it is empty, the next
        /// Section C save inserts; otherwise it updates that ID.
        /// </summary>
        protected HiddenField hidCId;
        protected Button btnClear_SectionC;
        protected Button btnSave_SectionC;
        protected Button btnDelete_SectionC;
        protected TextBox txtIncomeType;
        protected TextBox txtIncomeYear;
        protected TextBox txtIncomeTotal;
        protected TextBox txtContribution;
        /// <summary>
        /// Its first data key is the Section C row ID, and cells 1 to 6 are read by
        /// gvEmpCP21C_SelectedIndexChanged as year, employee number, income type, income year,
        /// total and contribution.
        /// </summary>
        protected GridView gvEmpCP21C;
        protected TextBox txtWithHeld;
        protected TextBox txtCaruman;
        protected TextBox txtElaun;
        protected TextBox txtJenisBayaran;
        protected TextBox txtTarikhBayaran;
        protected TextBox txtAmounYang;
        protected Button btnPDF;
        protected Button btnExcel;
        protected Button btnDelete;
        protected Button btnSave;
        /// <summary>
        /// Its value is sent back as the fileDownloadToken cookie with each exported file.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        #endregion
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; later postbacks keep the dropdown items, labels and
            // print date through view state rather than rebinding them.
            if (!IsPostBack)
            {
                // When the confirm dialog returns false the postback is cancelled, so
                // btnDelete_Click runs only after the user agrees.
                btnDelete.Attributes.Add("onclick", "return confirm('Are you sure you want to delete the employee CP21 info?');");
                // The default print date is today in dd/MM/yyyy, the layout that CreateReport
                // slices by character position.
                txtPrintDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompany.Text = "Choose Income Tax Account No.";
                ddlCompany_DataBind();
            }
        }
        #region Events
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        /// <summary>
        /// Changing the account rebinds the employee list and clears the form through
        /// gvEmployee_DataBind.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvEmployee_DataBind();
        }
        #endregion

        #region Method
        /// <summary>
        /// Locks the CP21 detail panel and the main save and delete buttons, which stay locked
        /// until gvEmployee_SelectedIndexChanged calls EnableControls.
        /// </summary>
        private void DisableControls()
        {
           
            pnlDetail.Enabled = false;
            btnDelete.Enabled = false;
            btnSave.Enabled = false;

        }
        private void EnableControls()
        {
           
            pnlDetail.Enabled = true;
            btnDelete.Enabled = true;
            btnSave.Enabled = true;
        }
        /// <summary>
        /// Fills the account dropdown from the statutory service using the session country and user
        /// query, then loads employees at once if a value is already selected.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB ats = GetAccessTokenDB();
            Dictionary<string, object> prs = new Dictionary<string, object>();
            prs.Add("Country", EPayrollSession .Country );
            prs.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL statutoryBAL = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();            
            DataTable dtCompany;
            dtCompany = statutoryBAL.Statutory_Get_Various_Fields_By_Param(ats, prs);
            // With zero rows the list is not bound, so the placeholder added below is its only
            // item.
            if (dtCompany.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "FormE_CompName";
                // The DataValueField column supplies the pipe-separated value that the other
                // methods split by position.
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dtCompany;
                ddlCompany.DataBind();
            }
            // The placeholder is skipped only when exactly one account comes back. That single
            // item is then selected by default and the employee grid loads immediately. With two
            // or more accounts, the empty placeholder sits first and nothing loads until the user
            // picks one.
            if (dtCompany.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
            if (ddlCompany.SelectedValue.ToString() != string.Empty)
            {
                gvEmployee_DataBind();
            }
        }
        /// <summary>
        /// Binds the employees of the selected account for the login period. With no account, it
        /// empties both grids and the form and locks editing.
        /// </summary>
        private void gvEmployee_DataBind()
        {
            // The placeholder's empty value means no account is chosen. Session["IsNewRecord"]
            // goes back to null, so the next save asks the service whether a record exists.
            if (ddlCompany.SelectedValue == string.Empty)
            {
                gvEmployee.DataSource = null;
                gvEmployee.DataBind();
                gvEmployee.SelectedIndex = -1;
                gvEmpCP21C.DataSource = null;
                gvEmpCP21C.DataBind();
                gvEmpCP21C.SelectedIndex = -1;
                ResetSectionC();
                Session["IsNewRecord"] = null;
                DisableControls();
                return;
            }
            string sYear = Lorrerex.WebUtil.LoginSession.Year;
            string sMonth = Lorrerex.WebUtil.LoginSession.Month;

            // Year and month from the login session must be integer text, or Int32.Parse throws.
            int iYear = Int32.Parse(sYear);
            int iMonth  = Int32.Parse(sMonth);

            Dictionary<string, object> prs = new Dictionary<string, object>();
            prs.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            // These come from the EPayrollToken stored in session; if that entry is missing, the
            // as cast yields null and the property access throws.
            prs.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            prs.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            // The dropdown value is pipe-separated: field 0 is the company code and field 3 the
            // employer tax number, so the value needs at least four fields.
            prs.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            prs.Add("Period", Lorrerex .WebUtil .LoginSession .Period );
            prs.Add("PayCode", "NETT_WAGE");
            // The termination range covers the whole login month and is built from the strings as
            // given. For month 4, DaysInMonth gives 30, so the end is year-4-30, with no zero
            // padding added here.
            prs.Add("TerminationDateStart", sYear + "-" + sMonth + "-01");
            prs.Add("TerminationDateEnd", sYear + "-" + sMonth + "-" + System.DateTime.DaysInMonth(iYear, iMonth).ToString());
            prs.Add("Year", Lorrerex.WebUtil.LoginSession.Year);

            // StartDate and EndDate span the whole login year: December 1 plus one month is
            // January 1 of the next year, and minus one day gives December 31.
            prs.Add("StartDate", new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("01"), 1));
            prs.Add("EndDate", new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));

            prs.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString() );

            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            AccessTokenDB ats = GetAccessTokenDB();
            DataSet dsData;            
            // Only the Employee table of the result is shown in the grid.
            dsData = reportBAL.GetEmpForCP22A(prs, ats);
            gvEmployee .DataSource = dsData.Tables["Employee"];
            gvEmployee.DataBind();
            gvEmployee.SelectedIndex = -1;
            // ResetEmpCP21 clears the form, reloads Section C for no employee and clears the
            // selection, so a freshly bound list never carries an old edit.
            ResetEmpCP21();
        }
        #region CreateReport
        /// <summary>
        /// Builds the workbook: it loads the report data, opens the template, sets single values
        /// and runs FlexCel so the template is filled from the tables and values.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string sFile = GetGenerateFilename;
            using (FlexCelReport fr = new FlexCelReport())
            {                
                DataSet ds = LoadData();                
                xls.Open(MapPath(sFile));

                // A blank print date falls back to today.
                string sPrintDate = string.IsNullOrEmpty(txtPrintDate.Text) ? System.DateTime.Now.ToString("dd/MM/yyyy") : txtPrintDate.Text;
                // Picks single characters by position, assuming dd/MM/yyyy. Positions 0 and 1 are
                // the day digits, 3 and 4 the month digits, and 8 and 9 the last two year digits,
                // skipping the slashes at 2 and 5. Text shorter than ten characters makes
                // Substring throw.
                string sPrintDate1 = sPrintDate.Substring(0, 1); string sPrintDate2 = sPrintDate.Substring(1, 1);
                string sPrintDate3 = sPrintDate.Substring(3, 1); string sPrintDate4 = sPrintDate.Substring(4, 1);
                string sPrintDate5 = sPrintDate.Substring(8, 1); string sPrintDate6 = sPrintDate.Substring(9, 1);
                // Registers every table in the loaded DataSet under its own name for the template.
                fr.AddTable(ds);
                fr.SetValue("PrintDate1", sPrintDate1);
                fr.SetValue("PrintDate2", sPrintDate2);
                fr.SetValue("PrintDate3", sPrintDate3);
                fr.SetValue("PrintDate4", sPrintDate4);
                fr.SetValue("PrintDate5", sPrintDate5);
                fr.SetValue("PrintDate6", sPrintDate6);

                // Field 1 of the pipe-separated account value is the company name.
                fr.SetValue("CompanyName", ddlCompany.SelectedValue.Split('|')[1]);
                // These names are given empty values so that their template fields print blank.
                fr.SetValue("ForwardAdd1", string.Empty);
                fr.SetValue("ForwardAdd2", string.Empty);
                fr.SetValue("ForwardAdd3", string.Empty);
                fr.SetValue("ForwardAdd4", string.Empty);
                // The remaining values come from the form's text boxes as currently shown, not
                // from saved data.
                fr.SetValue("Reason", txtReason.Text.Trim());
                fr.SetValue("LeaveDate", txtLeaveDate.Text.Trim());
                fr.SetValue("ReturnDate", txtReturnDate.Text.Trim());
                fr.SetValue("GajiSalary", txtGajiSalary.Text.Trim());
                fr.SetValue("GajiLeavePay", txtGajiLeavePay.Text.Trim());
                fr.SetValue("Commission", txtCommission.Text.Trim());
                fr.SetValue("Gratuity", txtGratuity.Text.Trim());
                fr.SetValue("Allowances", txtAllowances.Text.Trim());
                fr.SetValue("Tax", string.Empty);
                fr.SetValue("Pension", txtPension.Text.Trim());
                fr.SetValue("Nilai", string.Empty);
                fr.SetValue("Elaun", txtElaun.Text.Trim());
                fr.SetValue("Caruman", txtCaruman.Text.Trim());
                fr.SetValue("JenisBayaran", txtJenisBayaran.Text.Trim());
                fr.SetValue("TarikhBayaran", txtTarikhBayaran.Text.Trim());
                fr.SetValue("AmounYang", txtAmounYang.Text.Trim());
                // The workbook is not owned by the using block, so it is returned filled after
                // Run.
                fr.Run(xls);
                return xls;
            }
        }        
        #endregion 
        #region LoadData
        /// <summary>
        /// Fetches the CP21 report data for the selected account and login period. It then merges
        /// in withheld amounts from the employee grid and splits long names and departure reasons
        /// into two template lines.
        /// </summary>
        private DataSet LoadData()
        {
            string sYear = Lorrerex.WebUtil.LoginSession.Year;
            string sMonth = Lorrerex.WebUtil.LoginSession.Month;

            int iYear = Int32.Parse(sYear);
            int iMonth = Int32.Parse(sMonth);

            Dictionary<string, object> prs = new Dictionary<string, object>();
            prs.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            prs.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            prs.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            prs.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            prs.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
            prs.Add("PayCode", "NETT_WAGE");
            prs.Add("TransType", "FORM_E");
            // This parameter is always today's date, independent of the print date typed on the
            // page.
            prs.Add("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
            prs.Add("TerminationDateStart", sYear + "-" + sMonth + "-01");
            prs.Add("TerminationDateEnd", sYear + "-" + sMonth + "-" + System.DateTime.DaysInMonth(iYear, iMonth).ToString());
            prs.Add("Year", Lorrerex.WebUtil.LoginSession.Year);            
            
            prs.Add("StartDate", new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("01"), 1));
            prs.Add("EndDate", new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));

            prs.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            AccessTokenDB ats = GetAccessTokenDB();
            DataSet dsData;
            dsData = reportBAL.GetCP21(prs, ats);

            //Add Columns for WithheldAmt
            DataColumn withheldAmt = new DataColumn("WithheldAmt", typeof(Double)); 
            DataColumn empName1 = new DataColumn("EMP_NAME1", typeof(String));
            DataColumn empName2 = new DataColumn("EMP_NAME2", typeof(String));
            // The defaults ensure that rows the loop below never touches still hold 0.0 and empty
            // strings rather than DBNull.
            withheldAmt.DefaultValue = 0.0;
            empName1.DefaultValue = string.Empty;
            empName2.DefaultValue = string.Empty; 
            // The result must contain both the Report and REPORT_EMP_CP21 tables; a missing name
            // makes the indexer return null and the Columns access throw.
            dsData.Tables["Report"].Columns.Add(withheldAmt);
            dsData.Tables["Report"].Columns.Add(empName1);
            dsData.Tables["Report"].Columns.Add(empName2);
            DataColumn departReason1 = new DataColumn("DEPARTURE_REASON1", typeof(String));
            DataColumn departReason2 = new DataColumn("DEPARTURE_REASON2", typeof(String));
            departReason1.DefaultValue = string.Empty;
            departReason2.DefaultValue = string.Empty; 
            dsData.Tables["REPORT_EMP_CP21"].Columns.Add(departReason1);
            dsData.Tables["REPORT_EMP_CP21"].Columns.Add(departReason2);

            // Walks only the rows currently in the employee grid, so only listed employees get
            // their withheld amount, wrapped name and wrapped reason.
            for (int iRow = 0; iRow < gvEmployee.Rows.Count; iRow++)
            {
                GridViewRow gvRow = gvEmployee.Rows[iRow];               
                // The row's data key is the employee number used to find the matching report rows.
                string EMP_NO = gvEmployee.DataKeys[gvRow.RowIndex].Value.ToString();
                TextBox txtWithheld = gvRow.FindControl("txtWithheldAmt") as TextBox;
                // Only the first Report row with that number is updated.
                DataRow dRow = dsData.Tables["Report"].AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString() == EMP_NO);
                if (dRow != null)
                {
                    // Rows flagged H get 0 so the amount stays hidden. Otherwise the grid text
                    // must parse as a double, or the export throws.
                    if (dRow["HideWage"].ToString() == "H")
                    {
                        dRow["TotalWithHeldAmt"] = 0;
                    }
                    else
                    {
                        dRow["TotalWithHeldAmt"] = double.Parse(txtWithheld.Text.Trim());
                    }
                    // Names are wrapped at 40 characters, and only the first two lines are copied
                    // into the report columns.
                    Dictionary<int, string> empName = stringWrap(dRow["EMP_NAME"].ToString(), 40);
                    if (empName.Count > 1)
                    {
                        dRow["EMP_NAME1"] = empName[0];
                        dRow["EMP_NAME2"] = empName[1];               
                    }
                    else
                    {
                        dRow["EMP_NAME1"] = empName[0];
                    }                    
                }
                // Here the stored number is trimmed before comparing, unlike the Report lookup
                // above.
                DataRow drBack = dsData.Tables["REPORT_EMP_CP21"].AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == EMP_NO);
                if (drBack != null)
                {
                    // Departure reasons are wrapped at 40 characters the same way, keeping only
                    // the first two lines.
                    Dictionary<int, string> departReason = stringWrap(drBack["DEPARTURE_REASON"].ToString(), 40);
                    if (departReason.Count > 1)
                    {
                        drBack["DEPARTURE_REASON1"] = departReason[0];
                        drBack["DEPARTURE_REASON2"] = departReason[1];
                    }
                    else
                    {
                        drBack["DEPARTURE_REASON1"] = departReason[0];
                    }

                }

            }

            return dsData;
        } 
        #endregion

        #region ExportReport
        /// <summary>
        /// Builds the workbook and streams it as an attachment. Both formats buffer the whole file
        /// in memory, so Content-Length is known before the bytes are written.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            using (MemoryStream outStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        xls.Save(outStream);
                        outStream.Position = 0;
                        // Clear drops any page output already buffered, so only the file bytes are
                        // sent.
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "LhdnCP21" + ".xlsx");
                        Response.AddHeader("Content-Length", outStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outStream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        // Response.End stops page processing here, so no page markup follows the
                        // file.
                        Response.End();
                        break;
                    case ReportFormat.PDF:
                        // The PDF is rendered from the same filled workbook into the memory stream
                        // between BeginExport and EndExport.
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // FlexCel sheet indexes start at 1. ExportSheet renders only the
                            // active sheet, so the PDF holds just the first template sheet.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(outStream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            outStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "LhdnCP21" + ".pdf");
                            Response.AddHeader("Content-Length", outStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(outStream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                    default:
                        break;
                }
            }
        } 
        #endregion
        #region EmployeeSubForm
        #region Properties
        /// <summary>
        /// The template path is relative to the page and is resolved with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/LhdnCP21_Pin2015.xlsx";
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Loads the clicked employee's CP21 record and Section C rows, clears any half-edited
        /// Section C entry and unlocks editing.
        /// </summary>
        protected void gvEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            RenderEmpCP21(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
            ResetSectionC();
            gvEmpCP21C.SelectedIndex = -1;
            EnableControls();
        }

        /// <summary>
        /// Makes the first two cells of each data row post back a Select command for that row,
        /// which raises gvEmployee_SelectedIndexChanged.
        /// </summary>
        protected void gvEmployee_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        #endregion
        #region Method
        #region LoadData
        /// <summary>
        /// Reads one employee's saved CP21 record for the selected account and login year.
        /// </summary>
        protected DataSet LoadEmpCP21(string empNo)
        {
            string sYear = Lorrerex.WebUtil.LoginSession.Year;
            string sMonth = Lorrerex.WebUtil.LoginSession.Month;

            int iYear = Int32.Parse(sYear);
            int iMonth = Int32.Parse(sMonth);

            Dictionary<string, object> prs = new Dictionary<string, object>();
            prs.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            prs.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            prs.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            prs.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            prs.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
            prs.Add("YEAR", Lorrerex.WebUtil.LoginSession.Year);
            prs.Add("EMP_NO", empNo);


            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            AccessTokenDB ats = GetAccessTokenDB();
            DataSet dsData;
            dsData = reportBAL.Get_EMPCP21(prs, ats);
            return dsData;
        }

        /// <summary>
        /// Reads the Section C rows for one employee, account and login year, also filtered by the
        /// employer tax number in field 3 of the account value.
        /// </summary>
        protected DataSet LoadEmpCP21C(string empNo)
        {
            string sYear = Lorrerex.WebUtil.LoginSession.Year;
            string sMonth = Lorrerex.WebUtil.LoginSession.Month;

            int iYear = Int32.Parse(sYear);
            int iMonth = Int32.Parse(sMonth);

            Dictionary<string, object> prs = new Dictionary<string, object>();
            prs.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            prs.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            prs.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            prs.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            prs.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
            prs.Add("YEAR", sYear);
            prs.Add("EMP_NO", empNo);
            prs.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            AccessTokenDB ats = GetAccessTokenDB();
            DataSet dsData;
            dsData = reportBAL.Get_EMPCP21C(prs, ats);
            return dsData;
        }

        #endregion

        #region UpdateObject
        /// <summary>
        /// Copies the first EMP_CP21 row into the form. It records in Session["IsNewRecord"]
        /// whether the next save should update (false) or insert (true).
        /// </summary>
        protected void BindEmpCp21(DataSet ds)
        {
            // Starts as true, so a null set, a missing table or an empty table all make the next
            // save insert.
            Session["IsNewRecord"] = true;
            if (ds != null && ds.Tables.Contains("EMP_CP21"))
            {
                DataTable dt = ds.Tables["EMP_CP21"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    txtReason.Text = row["DEPARTURE_REASON"].ToString().Trim();
                    // Dates go through ToString and DateTime.Parse and are shown as dd/MM/yyyy,
                    // the form btnSave_Click parses back.
                    txtLeaveDate.Text = row["LEAVE_DATE"] == DBNull.Value ? string.Empty : DateTime.Parse(row["LEAVE_DATE"].ToString()).ToString("dd/MM/yyyy");
                    txtReturnDate.Text = row["RETURN_DATE"] == DBNull.Value ? string.Empty : DateTime.Parse(row["RETURN_DATE"].ToString()).ToString("dd/MM/yyyy");
                    // Amount columns are cast directly to double, so each must hold a non-null
                    // double or the cast throws; values show with two decimals.
                    txtGajiSalary.Text = ((double)row["SALARY"]).ToString("0.00");
                    txtGajiLeavePay.Text = ((double)row["LEAVE_PAY"]).ToString("0.00");
                    txtCommission.Text = ((double)row["COMMISSION"]).ToString("0.00");
                    txtGratuity.Text = ((double)row["GRATUITY"]).ToString("0.00");
                    txtPampasan.Text = ((double)row["COMPENSATION"]).ToString("0.00");
                    txtAllowances.Text = ((double)row["ALLOWANCE"]).ToString("0.00");
                    txtAllowDesc.Text = row["ALLOWANCE_DESC"].ToString();
                    txtPension.Text = ((double)row["PENSION"]).ToString("0.00");
                    txtBenefitInKind.Text = ((double)row["BENEFIT_IN_KIND"]).ToString("0.00");
                    txtAccommodation.Text = ((double)row["ACCOMMODATION"]).ToString("0.00");
                    txtAllowInKind.Text = ((double)row["ALLOWANCES_IN_KIND"]).ToString("0.00");
                    txtOtherPaymentDesc.Text = row["OTHER_PAYMENTS_DESC"].ToString();
                    txtOtherPayments.Text = ((double)row["OTHER_PAYMENTS"]).ToString("0.00");
                    txtWithHeld.Text = ((double)row["WITHHELD_SALARY"]).ToString("0.00");
                    chkIscorresAddrs.Checked = row["ISCORRESSADD"] == DBNull.Value? false : (bool)row["ISCORRESSADD"];
                    // A null ISCORRESSADD also selects homephno for the phone choice instead of
                    // reading PHONESELECT.
                    rdbPhoneNo.SelectedValue = row["ISCORRESSADD"] == DBNull.Value ? "homephno" : row["PHONESELECT"].ToString().Trim();
                    Session["IsNewRecord"] = false;
                }
                else
                {
                    // With no saved row, the form is blanked and the phone choice reset to
                    // mobileNo, matching ResetEmpCP21.
                    txtReason.Text = string.Empty;
                    txtReason.Text = string.Empty;
                    txtLeaveDate.Text = string.Empty;
                    txtReturnDate.Text = string.Empty;
                    txtGajiSalary.Text = string.Empty;
                    txtGajiLeavePay.Text = string.Empty;
                    txtCommission.Text = string.Empty;
                    txtGratuity.Text = string.Empty;
                    txtPampasan.Text = string.Empty;
                    txtAllowances.Text = string.Empty;
                    txtAllowDesc.Text = string.Empty;
                    txtPension.Text = string.Empty;
                    txtBenefitInKind.Text = string.Empty;
                    txtAccommodation.Text = string.Empty;
                    txtAllowInKind.Text = string.Empty;
                    txtOtherPaymentDesc.Text = string.Empty;
                    txtOtherPayments.Text = string.Empty;
                    txtWithHeld.Text = string.Empty;
                    chkIscorresAddrs.Checked = false;
                    rdbPhoneNo.SelectedValue = "mobileNo";

                }
            }
        }

        /// <summary>
        /// Binds the EMP_CP21C table to the Section C grid. If the set or table is missing, the
        /// grid keeps its previous rows.
        /// </summary>
        protected void BindEmpCp21C(DataSet ds)
        {

            if (ds != null && ds.Tables.Contains("EMP_CP21C"))
            {
                DataTable dt = ds.Tables["EMP_CP21C"];
                if (dt != null)
                {
                    gvEmpCP21C.DataSource = dt;
                    gvEmpCP21C.DataBind();
                }
            }
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Deletes the selected employee's Section C rows and then the main CP21 record for the
        /// login year, and resets the form.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                Dictionary<string, object> prs = new Dictionary<string, object>();
                prs.Add("Year", Lorrerex.WebUtil.LoginSession.Year);

                prs.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());

                Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
                AccessTokenDB ats = GetAccessTokenDB();

                reportBAL.Delete_EMPCP21C(prs, ats);
                reportBAL.Delete_EMPCP21(prs, ats);

                // ResetEmpCP21 still sees this selection when it reloads Section C, and clears it
                // afterwards.
                ResetEmpCP21();
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Selected employee's record has been successfully deleted.");
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select an employee record for deletion.");
            }
        }

        /// <summary>
        /// Saves the selected employee's CP21 form, updating when a record is known to exist and
        /// inserting otherwise.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                Lorrerex.eSolution.ePayroll.ReportService.IReportBAL reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();

                // Null means the form has not been bound since the last reset, so the service is
                // asked now whether a record exists.
                if (Session["IsNewRecord"] == null)
                {
                    DataSet ds = LoadEmpCP21(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                    if (
                        ds != null && ds.Tables.Contains("EMP_CP21") && ds.Tables["EMP_CP21"].Rows.Count > 0
                        )
                        Session["IsNewRecord"] = false;
                    else
                        Session["IsNewRecord"] = true;                    
                }

                Dictionary<string, object> prs = new Dictionary<string, object>();         
                prs.Add("YEAR", Lorrerex.WebUtil.LoginSession.Year);
                prs.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                // Text fields are saved in upper case.
                prs.Add("DEPARTURE_REASON", txtReason.Text.Trim().ToUpper());
                // Dates are parsed with the server's current culture, and blank boxes send a null
                // DateTime.
                prs.Add("LEAVE_DATE", txtLeaveDate.Text.Trim() == string.Empty ? (DateTime?)null : DateTime.Parse(txtLeaveDate.Text));
                prs.Add("RETURN_DATE", txtReturnDate.Text.Trim() == string.Empty ? (DateTime?)null : DateTime.Parse(txtReturnDate.Text));
                // Blank amounts are saved as 0. Any other text must parse as a double, or the save
                // throws.
                prs.Add("SALARY", txtGajiSalary.Text.Trim() == string.Empty ? 0d : double.Parse(txtGajiSalary.Text));
                prs.Add("LEAVE_PAY", txtGajiLeavePay.Text.Trim() == string.Empty ? 0d : double.Parse(txtGajiLeavePay.Text));
                prs.Add("COMMISSION", txtCommission.Text.Trim() == string.Empty ? 0d : double.Parse(txtCommission.Text));
                prs.Add("GRATUITY", txtGratuity.Text.Trim() == string.Empty ? 0d : double.Parse(txtGratuity.Text));
                prs.Add("COMPENSATION", txtPampasan.Text.Trim() == string.Empty ? 0d : double.Parse(txtPampasan.Text));
                prs.Add("ALLOWANCE", txtAllowances.Text.Trim() == string.Empty ? 0d : double.Parse(txtAllowances.Text));
                prs.Add("ALLOWANCE_DESC", txtAllowDesc.Text.Trim().ToUpper());
                prs.Add("PENSION", txtPension.Text.Trim() == string.Empty ? 0d : double.Parse(txtPension.Text));
                prs.Add("BENEFIT_IN_KIND", txtBenefitInKind.Text.Trim() == string.Empty ? 0d : double.Parse(txtBenefitInKind.Text));
                prs.Add("ACCOMMODATION", txtAccommodation.Text.Trim() == string.Empty ? 0d : double.Parse(txtAccommodation.Text));
                prs.Add("ALLOWANCES_IN_KIND", txtAllowInKind.Text.Trim() == string.Empty ? 0d : double.Parse(txtAllowInKind.Text));
                prs.Add("OTHER_PAYMENTS_DESC", txtOtherPaymentDesc.Text.Trim().ToUpper());
                prs.Add("OTHER_PAYMENTS", txtOtherPayments.Text.Trim() == string.Empty ? 0d : double.Parse(txtOtherPayments.Text));
                prs.Add("WITHHELD_SALARY", txtWithHeld.Text.Trim() == string.Empty ? 0d : double.Parse(txtWithHeld.Text));
                prs.Add("ISCORRESSADD",chkIscorresAddrs.Checked ? true : false);
                prs.Add("PHONESELECT", rdbPhoneNo.SelectedValue.ToString());
                prs.Add("MODIFIED_DATE", DateTime.Now);
                prs.Add("MODIFIED_USER", EPayrollSession.sUserId);
                AccessTokenDB ats = GetAccessTokenDB();


                //UPDATE
                if (Session["IsNewRecord"] != null && !((bool)Session["IsNewRecord"]))  
                {
                    // Reached only when Session["IsNewRecord"] is false, meaning BindEmpCp21 or
                    // the check above found a saved row.
                    reportBAL.Update_EMPCP21(prs, ats);
                }

                else
                //INSERT
                {                    
                    // Creation stamps are added only on insert.
                    prs.Add("CREATED_DATE", DateTime.Now);
                    prs.Add("CREATED_USER", EPayrollSession.sUserId );
                    reportBAL.Insert_EMPCP21(prs, ats);
                    // Reloading after the insert makes BindEmpCp21 set the flag to false, so a
                    // second save updates rather than inserting again.
                    RenderEmpCP21(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                    
                }
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Saved Successfully.");
            }
            else
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select an employee record for editing before saving the information.");
        }

        #endregion

        #region reset Method
        /// <summary>
        /// Blanks the CP21 form and the Section C entry and rebinds the Section C grid. It then
        /// clears both selections, the record flag and editing.
        /// </summary>
        private void ResetEmpCP21()
        {            
            txtReason.Text = string.Empty;            
            txtLeaveDate.Text = string.Empty;
            txtReturnDate.Text = string.Empty;
            txtGajiSalary.Text = string.Empty;
            txtGajiLeavePay.Text = string.Empty;
            txtCommission.Text = string.Empty;
            txtGratuity.Text = string.Empty;
            txtPampasan.Text = string.Empty;
            txtAllowances.Text = string.Empty;
            txtAllowDesc.Text = string.Empty;
            txtPension.Text = string.Empty;
            txtBenefitInKind.Text = string.Empty;
            txtAccommodation.Text = string.Empty;
            txtAllowInKind.Text = string.Empty;
            txtOtherPaymentDesc.Text = string.Empty;
            txtOtherPayments.Text = string.Empty;
            chkIscorresAddrs.Checked = false;
            rdbPhoneNo.SelectedValue = "mobileNo";
            txtWithHeld.Text = string.Empty;


            ResetSectionC();

            // Section C is reloaded before the selection is cleared, so a caller that still has an
            // employee selected sees that employee's rows. With none selected, the service is
            // asked for an empty employee number.
            if (gvEmployee.SelectedIndex >= 0)
                BindEmpCp21C(LoadEmpCP21C(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString()));
            else
                BindEmpCp21C(LoadEmpCP21C(""));

            gvEmpCP21C.SelectedIndex = -1;
            gvEmployee.SelectedIndex = -1;
            Session["IsNewRecord"] = null;
            DisableControls();       
        }
        #endregion
        //SECTIONC
        private void RenderEmpCP21(string empNo)
        {
            // Loads the main record first, which sets Session["IsNewRecord"], and then the Section
            // C rows.
            DataSet ds = LoadEmpCP21(empNo);
            BindEmpCp21(ds);

            DataSet ds2 = LoadEmpCP21C(empNo);
            BindEmpCp21C(ds2);
        }
        /// <summary>
        /// Drops the current Section C entry so that the next save inserts.
        /// </summary>
        protected void btnClear_SectionC_Click(object sender, EventArgs e)
        {
            ResetSectionC();
            gvEmpCP21C.SelectedIndex = -1;
        }

        /// <summary>
        /// Inserts or updates one Section C row for the selected employee and login year, then
        /// reloads the grid.
        /// </summary>
        protected void btnSave_SectionC_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please Select an employee before editing Section C.");
                return;
            }

            // Nothing is saved when all four boxes are blank.
            if (
                txtIncomeType.Text.Trim() == string.Empty &&
                txtIncomeYear.Text.Trim() == string.Empty &&
                txtIncomeTotal.Text.Trim() == string.Empty &&
                txtContribution.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No action done since there is no information filled in.");
                return;
            }

            string EMP_NO = gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString();
            string YEAR = Lorrerex.WebUtil.LoginSession.Year;
            string INCOME_TYPE = txtIncomeType.Text;
            string INCOME_YEAR = txtIncomeYear.Text;
            // Empty boxes become 0; any other text, including spaces alone, goes to double.Parse
            // and must be numeric.
            double INCOME_TOTAL = string.IsNullOrEmpty(txtIncomeTotal.Text) ? 0 : double.Parse(txtIncomeTotal.Text);
            double CONTRIBUTION = string.IsNullOrEmpty(txtContribution.Text) ? 0 : double.Parse(txtContribution.Text);
            DateTime CREATED_DATE = DateTime.Now;
            string CREATED_USER = EPayrollSession.sUserId;
            DateTime MODIFIED_DATE = DateTime.Now;
            string MODIFIED_USER = EPayrollSession.sUserId;

            // Keys here carry an @ prefix, unlike the main CP21 save.
            var prs = new Dictionary<string, object>
              {
                    {"@EMP_NO", EMP_NO },
                    {"@YEAR", YEAR},
                    {"@INCOME_TYPE", INCOME_TYPE},
                    {"@INCOME_YEAR", INCOME_YEAR},
                    {"@INCOME_TOTAL", INCOME_TOTAL },
                    {"@CONTRIBUTION", CONTRIBUTION},
                    {"@CREATED_DATE", CREATED_DATE},
                    {"@CREATED_USER", CREATED_USER},
                    {"@MODIFIED_DATE", MODIFIED_DATE},
                    {"@MODIFIED_USER", MODIFIED_USER}
              };


            Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient BAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();

            // An empty hidCId means no grid row was picked, so a new row is inserted.
            if (string.IsNullOrEmpty(hidCId.Value))   // INSERT IF NO ID SELECTED
            {
                BAL.Insert_EMPCP21C(prs, GetAccessTokenDB());
            }
            else   // UPDATE IF ID SELECTED
            {
                // The ID must be among the keys now bound in the grid, which is the selected
                // employee's list; otherwise nothing is updated.
                if (!IsListedSectionCId(hidCId.Value))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no record selected for update.");
                    return;
                }
                prs.Add("@ID", hidCId.Value);
                BAL.Update_EMPCP21C(prs, GetAccessTokenDB());
            }

            // After saving, the entry is cleared and the grid reloaded, so the button caption
            // returns to INSERT.
            ResetSectionC();
            BindEmpCp21C(LoadEmpCP21C(EMP_NO));
            gvEmpCP21C.SelectedIndex = -1;
        }

        /// <summary>
        /// Deletes the Section C row selected in the grid by its integer ID, then reloads the rows
        /// and keeps the selection within range.
        /// </summary>
        protected void btnDelete_SectionC_Click(object sender, EventArgs e)
        {
            if (gvEmpCP21C.SelectedIndex < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no record selected for deletion.");
                return;
            }

            int iId = int.Parse(gvEmpCP21C.DataKeys[gvEmpCP21C.SelectedIndex].Values[0].ToString());
            var prs = new Dictionary<string, object>
              {
                    {"@ID", iId}
              };

            Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient BAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            BAL.Delete_EMPCP21C_ById(prs, GetAccessTokenDB());

            ResetSectionC();
            // gvEmployee must still have a selection here, since its key chooses whose rows to
            // reload. With three rows and the last one selected, deleting it leaves two rows, and
            // the check below moves the selection to index 1, or to -1 when no rows remain.
            BindEmpCp21C(LoadEmpCP21C(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString()));

            // KEEP THE SELECTED INDEX WITHIN THE REMAINING ROWS
            if (gvEmpCP21C.Rows.Count < gvEmpCP21C.SelectedIndex + 1)
                gvEmpCP21C.SelectedIndex = (gvEmpCP21C.Rows.Count) - 1;

        }

        /// <summary>
        /// Cells 0 and 3 to 6 post back a Select command for their row; cells 1 and 2 do not.
        /// </summary>
        protected void gvEmpCP21C_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpCP21C, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[3].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpCP21C, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[4].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpCP21C, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[5].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpCP21C, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[6].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpCP21C, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        /// <summary>
        /// Fills the Section C entry from the clicked row's data key and cells, and relabels the
        /// save button so the next save updates that ID.
        /// </summary>
        protected void gvEmpCP21C_SelectedIndexChanged(object sender, EventArgs e)
        {
            hidCId.Value = gvEmpCP21C.DataKeys[gvEmpCP21C.SelectedIndex].Values[0].ToString();
            string YEAR = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[1].Text;
            string EMP_NO = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[2].Text;
            // GridView renders empty cells as "&nbsp;", so that text is turned back into an empty
            // box and is not saved as literal text.
            txtIncomeType.Text = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[3].Text.ToUpper() == "&NBSP;" ? "" : gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[3].Text;
            txtIncomeYear.Text = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[4].Text.ToUpper() == "&NBSP;" ? "" : gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[4].Text ;
            // Total and contribution are copied as rendered, so their text must parse as a double
            // when saved.
            txtIncomeTotal.Text = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[5].Text;
            txtContribution.Text = gvEmpCP21C.Rows[gvEmpCP21C.SelectedIndex].Cells[6].Text;
            btnSave_SectionC.Text = "UPDATE";
        }

        /// <summary>
        /// Compares the first data key of each bound Section C row as a string and returns true at
        /// the first match.
        /// </summary>
        private bool IsListedSectionCId(string id)
        {
            foreach (DataKey key in gvEmpCP21C.DataKeys)
            {
                if (key.Values[0].ToString() == id)
                    return true;
            }
            return false;
        }

        #region reset Method
        /// <summary>
        /// Clearing hidCId is what makes the next Section C save an insert, and the caption is set
        /// to match.
        /// </summary>
        private void ResetSectionC()
        {
            hidCId.Value = string.Empty;
            txtIncomeType.Text = string.Empty;
            txtIncomeYear.Text = string.Empty;
            txtIncomeTotal.Text = string.Empty;
            txtContribution.Text = string.Empty;
            btnSave_SectionC.Text = "INSERT";
        }
        #endregion
        #endregion


        protected void FillBlankRowToGrid()
        { }
        #endregion 
        #endregion

        /// <summary>
        /// Splits text on single spaces into numbered lines. A word joins the current line while
        /// line length plus word length is below maxLength; the joining space is not counted, so a
        /// line can reach exactly maxLength. Example at 10: "AB CDE FGHIJK" builds "AB CDE" (6
        /// characters), and since 6+6 is not below 10, entry 0 is "AB CDE" and entry 1 is "FGHIJK".
        /// There is always at least one entry. A first word of maxLength or more leaves entry 0
        /// empty.
        /// </summary>
        protected Dictionary<int, string> stringWrap(string passingString, int maxLength)
        {
            String[] words = passingString.Split(' ');
            Dictionary<int, string> formattedString = new Dictionary<int, string>();
            String line = string.Empty;
            int index = 0;
            
            foreach (String word in words)
            {
                if (line.Length + word.Length < maxLength)
                {
                    line += string.IsNullOrEmpty(line) ?   word : " " + word;
                }
                else
                {
                    formattedString.Add(index, line);
                    line = word;
                    index++;
                }
            }
            formattedString.Add(index, line);    

            return formattedString;
        }

        /// <summary>
        /// Chooses the branch in ExportReport; any other value builds the workbook but sends
        /// nothing.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }
    } 
}
