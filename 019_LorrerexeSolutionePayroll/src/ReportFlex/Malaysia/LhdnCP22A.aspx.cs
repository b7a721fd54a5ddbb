/*
 * Serves a web page for preparing CP22A data for the income tax account picked in ddlCompany. It
 * lists the employees the report service returns for the login period, lets the user edit and save
 * one detail record per selected employee plus up to five Section C lines, and exports the form as
 * Excel or PDF from a FlexCel template or as a text file built by the report service. Most service
 * calls reuse the pipe-separated value of ddlCompany: part 0 is the company code and part 3 is
 * ER_INCO_NO, alongside the year, month and period from LoginSession. The withheld amounts typed
 * into gvEmployee rows are read back at export time and summed per employee across adjacent rows.
 * Session["IsNewRecord"] decides whether the next detail save inserts or updates, and hidCId holds
 * the Section C line being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportService;
using System.Globalization;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LhdnCP22A : Core.EPayrollBasePage
    {
        /// <summary>
        /// Runs the set-up only on the first request; postbacks keep the list contents and typed
        /// values through view state, so rebinding here would wipe the user's edits and selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Sets the caption and validator text in code, so the label and validator read as
                // an income tax account choice on this page.
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompany.Text = "Choose Income Tax Account No.";

                // Defaults the print date to today as dd/MM/yyyy. LoadData reads this box back
                // with Convert.ToDateTime, which parses under the thread's current culture.
                txtPrintDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                // Binding the company list can also bind the employee grid, when the list ends up
                // with a non-empty selected value.
                ddlCompany_DataBind();
                // The three fixed lists are filled here and rebuilt again whenever a detail record
                // is bound.
                ddlRetirementType_DataBind();
                ddlNotiStatus_DataBind();
                ddlAcceptOfferScheme_DataBind();
            }
        }

        /// <summary>
        /// Chooses the branch in ExportReport. Any value other than PDF falls into the Excel branch
        /// through the shared default label.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            // Returns a PDF built from the same filled workbook that the Excel button uses.
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // Returns the filled template workbook as an .xlsx attachment.
            ExportReport(ReportFormat.Excel);
        }

        protected void btnTestFile_Click(object sender, EventArgs e)
        {
            // Returns the text file from the report service, with withheld-amount placeholders
            // replaced from the grid.
            ExportTextFile();
        }

        /// <summary>
        /// Picking a real account reloads the employee grid for it. Picking the empty placeholder
        /// empties the grid, drops any selection and locks the detail panel and its buttons.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCompany.SelectedValue != string.Empty)
            {
                gvEmployee_DataBind();
            }
            else
            {
                gvEmployee.DataSource = null;
                gvEmployee.DataBind();
                gvEmployee.SelectedIndex = -1;
                // Keeps the detail buttons from acting on a grid that no longer has rows.
                DisableControls();
            }
        }

        /// <summary>
        /// Locks the detail panel together with its Save and Delete buttons. EnableControls undoes
        /// this when an employee row is selected.
        /// </summary>
        private void DisableControls()
        {
            pnlDetail.Enabled = false;

            btnDelete.Enabled = false;
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Unlocks the detail panel and its buttons. It is called only after an employee row has
        /// been selected and rendered.
        /// </summary>
        private void EnableControls()
        {
            pnlDetail.Enabled = true;

            btnDelete.Enabled = true;
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Fills ddlCompany from the statutory service. Each item's text is FormE_CompName, and its
        /// value is the composite DataValueField that the rest of the page splits on '|'.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();
            
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Country", EPayrollSession.Country);
            // The query string sent to the service joins the session XQuery, the user query and
            // the hide-wage fragment, in that order.
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery() + Adapters.ReportEngine.HideWage());

            IStatutoryBAL statutoryClient = new StatutoryBALClient();
            DataTable dt = statutoryClient.Statutory_Get_Various_Fields_By_Param(AccessTokenDB, dataDictionary);

            // With no rows, nothing is bound and the list is left with only the placeholder added
            // below.
            if (dt.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "FormE_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }

            // The placeholder is added unless exactly one row came back. With one account, that
            // item stays selected and employees load at once. With three accounts, the placeholder
            // sits at index 0 and is selected, so the grid stays empty until the user picks one.
            if (!(dt.Rows.Count == 1))
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }

            // SelectedValue is non-empty only in the single-account case, or when an earlier
            // selection survives.
            if (ddlCompany.SelectedValue.ToString() != string.Empty)
            {
                gvEmployee_DataBind();
            }
        }

        /// <summary>
        /// Loads the employees the report service returns for the selected account and login period
        /// into gvEmployee. It then clears the selection and the detail form, so the page starts
        /// with no employee chosen.
        /// </summary>
        private void gvEmployee_DataBind()
        {
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
            dataDictionary.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dataDictionary.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // Consolidation
            dataDictionary.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            dataDictionary.Add("Period", LoginSession.Period);
            dataDictionary.Add("PayCode", "NETT_WAGE");
            // Builds the first and last day of the login month as text from the raw session
            // strings. Year "2024" and Month "02" give "2024-02-01" and "2024-02-29", since
            // DaysInMonth(2024, 2) is 29.
            dataDictionary.Add("TerminationDateStart", LoginSession.Year + "-" + LoginSession.Month + "-01");
            dataDictionary.Add("TerminationDateEnd", LoginSession.Year + "-" + LoginSession.Month + "-" + DateTime.DaysInMonth(int.Parse(LoginSession.Year), int.Parse(LoginSession.Month)).ToString());
            dataDictionary.Add("Year", LoginSession.Year);
            // StartDate is 1 January of the login year. EndDate is 1 December plus one month minus
            // one day, which is 31 December of that year.
            dataDictionary.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            dataDictionary.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));
            // Part 3 of the company value is passed as ER_INCO_NO. The same part names the text
            // export file.
            dataDictionary.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL reportClient = new ReportBALClient();
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();
            DataSet ds = reportClient.GetEmpForCP22A(dataDictionary, AccessTokenDB);
            // Binds the table named "Employee". The grid's DataKeys then hold the employee numbers
            // that LoadData and ExportTextFile match against.
            gvEmployee.DataSource = ds.Tables["Employee"];
            gvEmployee.DataBind();
            gvEmployee.SelectedIndex = -1;

            // Resets the detail form. Because SelectedIndex is -1 at this point, Section C is
            // loaded with an empty employee number.
            ResetEmpCP22A();
        }

        /// <summary>
        /// Opens the template named by GetGenerateFilename, adds every table from LoadData, sets
        /// three single values and runs FlexCel over the workbook. The filled XlsFile is returned
        /// to ExportReport. Only the FlexCelReport is disposed when the method returns, so the
        /// workbook stays usable.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string filename = GetGenerateFilename;

            using (FlexCelReport fr = new FlexCelReport())
            {
                // LoadData reads the grid's withheld amounts and the print date, so it must run
                // while the grid still holds its posted rows.
                DataSet data = LoadData();
                // The template path is relative, and MapPath resolves it against this page's
                // location on the server.
                xls.Open(MapPath(filename));
                fr.AddTable(data);
                // PrintDate is the server's current date. The date typed in txtPrintDate goes into
                // the TodayDate columns instead.
                fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
                // Part 1 of the company value, upper-cased, becomes the CompanyName value in the
                // template.
                fr.SetValue("CompanyName", ddlCompany.SelectedValue.Split('|')[1].ToString().ToUpper());
                // BakiYang is taken as typed and trimmed, with no number parsing.
                fr.SetValue("BakiYang", txtBakiYang.Text.Trim());
                fr.Run(xls);
                return xls;
            }
        }

        /// <summary>
        /// Fetches the CP22A report data and completes its "Report" table from the page. Long names
        /// are split into two columns, NETT_WAGE is set from the withheld amounts in the grid, and
        /// the print date is spread over six one-character columns.
        /// </summary>
        private DataSet LoadData()
        {
            string sYear = LoginSession.Year;
            string sMonth = LoginSession.Month;
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
            dataDictionary.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dataDictionary.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            dataDictionary.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            // PrePeriod is the login month one year back as yyyyMM. Year 2024 and month 3 give
            // "202303".
            dataDictionary.Add("PrePeriod", new DateTime(iYear, iMonth, 1).AddYears(-1).ToString("yyyyMM"));
            dataDictionary.Add("Period", LoginSession.Period);
            dataDictionary.Add("PayCode", "NETT_WAGE");
            dataDictionary.Add("TransType", "FORM_E");
            // CheckHiredDate is 1 January of the login year as text, for example "2024-01-01".
            dataDictionary.Add("CheckHiredDate", sYear + "-01-01");
            dataDictionary.Add("TerminationDateStart", sYear + "-" + sMonth + "-01");
            dataDictionary.Add("TerminationDateEnd", sYear + "-" + sMonth + "-" + DateTime.DaysInMonth(iYear, iMonth).ToString());
            dataDictionary.Add("Year", LoginSession.Year);
            dataDictionary.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            dataDictionary.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));
            dataDictionary.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL reportClient = new ReportBALClient();
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();
            // The service result must contain a "Report" table with EMP_NO, EMP_NAME, FamilyName,
            // HideWage and the six TodayDate columns, because the code below reads and writes
            // them.
            DataSet ds = reportClient.GetCP22A(dataDictionary, AccessTokenDB);

            // New Columns for Split value that more than [col_width]
            DataColumn NETT_WAGE = new DataColumn("NETT_WAGE", typeof(double));
            DataColumn EMP_NAME1 = new DataColumn("EMP_NAME1", typeof(string));
            DataColumn EMP_NAME2 = new DataColumn("EMP_NAME2", typeof(string));
            DataColumn FamilyName1 = new DataColumn("FamilyName1", typeof(string));
            DataColumn FamilyName2 = new DataColumn("FamilyName2", typeof(string));

            // The defaults mean report rows with no matching grid row still carry 0 and empty
            // strings rather than DBNull when the template runs.
            NETT_WAGE.DefaultValue = 0.00;
            EMP_NAME1.DefaultValue = "";
            EMP_NAME2.DefaultValue = "";
            FamilyName1.DefaultValue = "";
            FamilyName2.DefaultValue = "";

            // Adds the five columns to the service's table. Columns.Add throws
            // DuplicateNameException if the table already has a column with one of these names.
            ds.Tables["Report"].Columns.Add(NETT_WAGE);
            ds.Tables["Report"].Columns.Add(EMP_NAME1);
            ds.Tables["Report"].Columns.Add(EMP_NAME2);
            ds.Tables["Report"].Columns.Add(FamilyName1);
            ds.Tables["Report"].Columns.Add(FamilyName2);

            // Walks the grid in row order and fills the report row with the same EMP_NO. Rows for
            // one employee must sit next to each other in gvEmployee, because the withheld amount
            // is only added to the running total of the rows directly before.
            for (int i = 0; i < gvEmployee.Rows.Count; i++)
            {
                // Reset for each row. It ends up holding the previous grid row's employee number,
                // or this row's own number on the first row.
                string empOriginalNo = "";

                GridViewRow row = gvEmployee.Rows[i];
                // The grid row's data key is the employee number. It both finds the report row and
                // groups adjacent rows for the same employee.
                string EMP_NO = gvEmployee.DataKeys[row.RowIndex].Value.ToString();
                // The withheld-amount text box lives inside each grid row, so the value read is
                // whatever the user typed before posting back.
                TextBox txtWithheldAmt = row.FindControl("txtWithheldAmt") as TextBox;

                // Takes the first report row whose EMP_NO text equals the key. Grid rows with no
                // report row are skipped, so their amounts never reach the report.
                DataRow dr = ds.Tables["Report"].AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString() == EMP_NO); ;
                if (dr == null)
                    continue;

                // Wraps the name at 40 characters. Only the first two wrapped lines are written,
                // so text past the second line does not reach the report. For a 20-character and a
                // 25-character word, 20 + 25 is not below 40, so they land in EMP_NAME1 and
                // EMP_NAME2.
                Dictionary<int, string> empNameDictionary = stringWrap(dr["EMP_NAME"].ToString(), 40);
                if (empNameDictionary.Count > 1)
                {
                    dr["EMP_NAME1"] = empNameDictionary[0];
                    dr["EMP_NAME2"] = empNameDictionary[1];
                }
                else {
                    dr["EMP_NAME1"] = empNameDictionary[0];
                }

                // Applies the same 40-character wrap to FamilyName, filling FamilyName1 and, when
                // wrapped, FamilyName2.
                Dictionary<int, string> familyNameDictionary = stringWrap(dr["FamilyName"].ToString(), 40);
                if (familyNameDictionary.Count > 1)
                {
                    dr["FamilyName1"] = familyNameDictionary[0];
                    dr["FamilyName2"] = familyNameDictionary[1];
                }
                else
                {
                    dr["FamilyName1"] = familyNameDictionary[0];
                }

                // On the first row there is no row above, so the employee is compared with itself
                // and the first-row branch below sets the amount.
                if (i == 0)
                {
                    empOriginalNo = dr["EMP_NO"].ToString();
                }
                else {
                    // RowIndex minus one is the grid row just above, whose key decides whether
                    // this row continues the same employee.
                    empOriginalNo = gvEmployee.DataKeys[row.RowIndex - 1].Value.ToString();
                }
                
                if (dr != null)
                {
                    if (i != 0)
                    {
                        // When this grid row has the same employee as the row just above, its
                        // withheld amount is added to the total so far. For example, rows of 100.00
                        // and 50.00 for one employee give NETT_WAGE 150.00 on the shared report
                        // row. Longer runs keep adding to the same total.
                        if (EMP_NO == empOriginalNo)
                        {
                            GridViewRow rowPrev = gvEmployee.Rows[i - 1];
                            TextBox txtPrevWithheldAmt = rowPrev.FindControl("txtWithheldAmt") as TextBox;
                            // A HideWage value of "H" forces NETT_WAGE to zero, whatever amounts
                            // were typed for that employee.
                            if (dr["HideWage"].ToString()=="H")
                            {
                                dr["NETT_WAGE"] = 0.00;
                            }
                            else
                            {
                                // Adds this row's amount to what earlier rows of the same run left
                                // in NETT_WAGE. double.Parse throws FormatException on an empty or
                                // non-numeric box and reads the text under the current culture.
                                dr["NETT_WAGE"] = double.Parse(txtWithheldAmt.Text.Trim()) + (double)dr["NETT_WAGE"];
                            }
                        }
                        else
                        {
                            // A different employee from the row above starts a new run, so the
                            // amount replaces any earlier value.
                            if (dr["HideWage"].ToString()=="H")
                            {
                                dr["NETT_WAGE"] = 0.00;
                            }
                            else
                            {
                                // Overwrites rather than adds. If the same employee appears again
                                // further down, separated by another employee's rows, the later
                                // run replaces the earlier total.
                                dr["NETT_WAGE"] = double.Parse(txtWithheldAmt.Text.Trim());
                            }
                        }
                    }
                    else
                    {
                        // The first grid row always starts a run.
                        if (dr["HideWage"].ToString() == "H")
                        {
                            dr["NETT_WAGE"] = 0.00;
                        }
                        else
                        {
                            dr["NETT_WAGE"] = double.Parse(txtWithheldAmt.Text.Trim());
                        }
                    }

                    // Splits the print date into six digits: day, month and the last two digits of
                    // the year. "05/03/2024" gives 0, 5, 0, 3, 2, 4 in TodayDate_1 to TodayDate_6,
                    // provided the current culture reads the text as day, month, year.
                    if (!String.IsNullOrEmpty(txtPrintDate.Text))
                    {
                        // The same text is parsed three times, once for each part. A text that
                        // cannot be parsed throws FormatException before any digit is written.
                        string day = Convert.ToDateTime(txtPrintDate.Text).Day.ToString("00");
                        string month = Convert.ToDateTime(txtPrintDate.Text).Month.ToString("00");
                        string year = Convert.ToDateTime(txtPrintDate.Text).Year.ToString();
                        char[] sDay = day.ToCharArray();
                        char[] chMonth = month.ToCharArray();
                        char[] chYear = year.ToCharArray();
                        dr["TodayDate_1"] = sDay[0];
                        dr["TodayDate_2"] = sDay[1];
                        dr["TodayDate_3"] = chMonth[0];
                        dr["TodayDate_4"] = chMonth[1];
                        // Indexes 2 and 3 of a four-digit year are its last two digits, so 2024
                        // yields '2' and '4'.
                        dr["TodayDate_5"] = chYear[2];
                        dr["TodayDate_6"] = chYear[3];
                    }
                }
            }

            // Returns the whole data set. CreateReport adds every table in it to the template, not
            // only "Report".
            return ds;
        }

        /// <summary>
        /// Builds the workbook, renders it into a memory stream as xlsx or PDF, and writes it to
        /// the response as a named attachment. Both branches end the response, so nothing after the
        /// send runs for this request.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
                                                
            using (var stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                    default:
                        try
                        {
                            // Excel：Auto Height All Rows
                            xls.AutofitRowsOnWorkbook(false, false, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            // The attachment name is fixed as LhdnCP22A.xlsx whatever account is
                            // selected.
                            Response.AddHeader("Content-Disposition", "attachment; filename=LhdnCP22A.xlsx");
                            // The length is taken after saving, and it matches the bytes written
                            // below because ToArray copies the whole stream.
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            // Returns the value of TokenValue as the fileDownloadToken cookie and
                            // sets errorMsg to empty, so each download response carries both
                            // cookies.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AppendCookie(new HttpCookie("errorMsg", string.Empty));
                            Response.Flush();
                            // Response.End stops the request after the flush, so later page
                            // processing does not append to the file.
                            Response.End();
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        break;
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                        {
                            // PDF：select sheet
                            xls.ActiveSheet = 1;

                            pdfExport.Workbook = xls;
                            // BeginExport, ExportSheet and EndExport must run in this order. The
                            // stream holds the complete PDF only after EndExport.
                            pdfExport.BeginExport(stream);
                            pdfExport.ExportSheet();
                            pdfExport.EndExport();

                            stream.Position = 0;
                            Response.Clear();
                            // The PDF attachment name is fixed as LhdnCP22A.pdf.
                            Response.AddHeader("Content-Disposition", "attachment; filename=LhdnCP22A.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AppendCookie(new HttpCookie("errorMsg", string.Empty));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the CP22A text file through the report service with the same parameters LoadData
        /// uses. It splits off any trailing error text, fills each "#NETTWAGE_&lt;EMP_NO&gt;#"
        /// placeholder with that employee's summed withheld amount from the grid, and sends the
        /// result as a text attachment.
        /// </summary>
        public void ExportTextFile()
        {
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();

            StringBuilder sb = new StringBuilder();
            string sYear = LoginSession.Year;
            string sMonth = LoginSession.Month;
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
            dataDictionary.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dataDictionary.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            dataDictionary.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            dataDictionary.Add("PrePeriod", new DateTime(iYear, iMonth, 1).AddYears(-1).ToString("yyyyMM"));
            dataDictionary.Add("Period", LoginSession.Period);
            dataDictionary.Add("PayCode", "NETT_WAGE");
            dataDictionary.Add("TransType", "FORM_E");
            dataDictionary.Add("CheckHiredDate", sYear + "-01-01");
            dataDictionary.Add("TerminationDateStart", sYear + "-" + sMonth + "-01");
            dataDictionary.Add("TerminationDateEnd", sYear + "-" + sMonth + "-" + DateTime.DaysInMonth(iYear, iMonth).ToString());
            dataDictionary.Add("Year", LoginSession.Year);
            dataDictionary.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            dataDictionary.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));
            dataDictionary.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL reportClient = new ReportBALClient();
            // The service returns its own StringBuilder, which replaces the empty one created
            // above.
            sb = reportClient.GetCP22A_TextFile(dataDictionary, AccessTokenDB);

            // Everything from the first "Error :" onward is cut out of the file body and kept in
            // strTrace. For "ABC Error : x", the body becomes "ABC " and strTrace becomes "Error :
            // x".
            string strError = "Error :";
            string strTrace = String.Empty;
            if (sb.ToString().Contains(strError))
            {
                int indexCut = sb.ToString().IndexOf(strError);
                strTrace = sb.ToString().Substring(indexCut);
                string stringExclude = sb.ToString().Substring(0, indexCut);
                sb.Clear();
                sb.Append(stringExclude);
            }

            // A body beginning with lower-case "error" is not sent at all. Substring(0, 5) throws
            // ArgumentOutOfRangeException for a non-empty body shorter than five characters.
            if (!String.IsNullOrEmpty(sb.ToString()) && sb.ToString().Substring(0, 5) == "error")
            {
            }
            else
            {
                // Running total for the current run of adjacent grid rows with the same employee.
                // It is reset whenever the employee changes.
                decimal netWage = 0;

                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    string empOriginalNo = "";

                    GridViewRow row = gvEmployee.Rows[i];
                    string EMP_NO = gvEmployee.DataKeys[row.RowIndex].Value.ToString();
                    TextBox txtWithheldAmt = row.FindControl("txtWithheldAmt") as TextBox;                    
                    
                    if (i == 0)
                    {                        
                        // On the first row, the previous key is the row's own key, so it starts a
                        // run like the check in LoadData.
                        empOriginalNo = gvEmployee.DataKeys[0].Value.ToString();
                    }
                    else{
                        empOriginalNo = gvEmployee.DataKeys[row.RowIndex - 1].Value.ToString();
                    }

                    if (i != 0)
                    {
                        if (EMP_NO == empOriginalNo)
                        {
                            GridViewRow rowPrev = gvEmployee.Rows[i - 1];
                            TextBox txtPrevWithheldAmt = rowPrev.FindControl("txtWithheldAmt") as TextBox;

                            // decimal.Parse throws FormatException on an empty or non-numeric box,
                            // which stops the export before anything is sent.
                            netWage = decimal.Parse(txtWithheldAmt.Text.Trim()) + netWage;

                        }
                        else
                        {                            
                            netWage = decimal.Parse(txtWithheldAmt.Text.Trim());
                        }
                    }
                    else
                    {                        
                        netWage = decimal.Parse(txtWithheldAmt.Text.Trim());
                    }

                    // Formatting with "0.00" and parsing back rounds to two places and fixes the
                    // scale, so the text written is always two decimals. 100 becomes 100.00, and
                    // 12.345 becomes 12.35.
                    netWage = decimal.Parse(netWage.ToString("0.00"));

                    // A placeholder is replaced only on the last row of a run of rows with the
                    // same employee. Its value is the sum of every row in the run. Three rows of
                    // 100, 50 and 25 put 175 in the file.
                    if (i == gvEmployee.Rows.Count - 1)
                    {
                        // The last grid row always closes its run, so its total is written.
                        sb.Replace("#NETTWAGE_" + EMP_NO + "#", netWage.ToString());
                    }
                    else
                    {
                        // When the next row has the same employee, the total is still growing and
                        // the placeholder is left for a later row.
                        if (EMP_NO == gvEmployee.DataKeys[row.RowIndex + 1].Value.ToString())
                        {
                            //Do Nothing
                        }
                        else
                        {
                            // StringBuilder.Replace swaps every occurrence of this employee's
                            // placeholder. Placeholders for employees with no grid row stay in the
                            // text unchanged.
                            sb.Replace("#NETTWAGE_" + EMP_NO + "#", netWage.ToString());
                        }
                    }
                }
                using (var stream = new MemoryStream())
                {
                    // The writer encodes the text into the memory stream. Flush must run before
                    // the length and bytes are read, or the stream may still be short.
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(sb.ToString());
                        sw.Flush();
                        // Keeps only the digits of part 3 of the company value for the file name.
                        // A value such as "E 123-45" gives "12345", so the file is sent as
                        // "12345_CP22A.txt".
                        string cleanCompanyCode = System.Text.RegularExpressions.Regex.Replace(ddlCompany.SelectedValue.Split('|')[3].ToString(), @"[^\d]", "");

                        stream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename="+ cleanCompanyCode + "_CP22A.txt");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "text/plain";
                        Response.BinaryWrite(stream.ToArray());
                        // errorMsg carries the text split off at "Error :", and is empty when no
                        // such marker was found.
                        if (strTrace != null)
                        {
                            Response.AppendCookie(new HttpCookie("errorMsg", strTrace));
                        }
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Relative path of the FlexCel template, resolved with MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/LhdnCP22A_NEW.xlsx";
            }
        }

        #region * EmpCP22A

        /// <summary>
        /// Clears the employee detail inputs and the Section C inputs, reloads the Section C grid,
        /// and leaves no employee selected with the panel locked.
        /// </summary>
        private void ResetEmpCP22A()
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
            txtTarikhOpsyenBolehDilaksana.Text = string.Empty;
            txtTarikhOpsyenDilaksana.Text = string.Empty;
            txtTarikhOpsyenDiberi.Text = string.Empty;
            txtNotificationDate.Text = string.Empty;
            txtBakiYang.Text = string.Empty;
            txtBilanganSahamLayak.Text = string.Empty;
            txtJumlahManfaat.Text = string.Empty;
            txtMotorcarAndDriver.Text = string.Empty;
            // Puts the phone choice back on the "mobileNo" option, the same default BindEmpCp22A
            // uses for an employee with no record.
            rdbPhoneNo.SelectedValue = "mobileNo";
            txtRelationShip.Text = string.Empty;
            txtWithHeld.Text = string.Empty;

            // Clear Section C
            ResetSectionC();
            // Loading Empty value to EmpCP22AC [GridView]
            if (gvEmployee.SelectedIndex < 0)
                BindEmpCp22AC(LoadEmpCP22AC(""));
            else
                BindEmpCp22AC(LoadEmpCP22AC(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString()));
            // The employee selection is read above before it is cleared below. Section C is
            // therefore reloaded for the employee still selected, or with an empty number when
            // none is.
            gvEmpCP22AC.SelectedIndex = -1;

            // Clear
            gvEmployee.SelectedIndex = -1;
            // Disable control
            Session["IsNewRecord"] = null;
            // Clearing IsNewRecord makes the next btnSave_Click look the record up again instead
            // of trusting a stale flag.
            DisableControls();
        }

        /// <summary>
        /// Loads and shows both parts of an employee's CP22A data. Binding the detail record also
        /// sets Session["IsNewRecord"] for the next save.
        /// </summary>
        private void RenderEmpCP22A(string empNo)
        {
            DataSet ds = LoadEmpCP22A(empNo);
            BindEmpCp22A(ds);

            DataSet dsC = LoadEmpCP22AC(empNo);
            BindEmpCp22AC(dsC);
        }

        /// <summary>
        /// Deletes the selected employee's Section C lines and then the detail record for the login
        /// year. Afterwards it resets the form and reports the result.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
                dataDictionary.Add("Year", LoginSession.Year);
                dataDictionary.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());

                IReportBAL reportClient = new ReportBALClient();
                AccessTokenDB AccessTokenDB = GetAccessTokenDB();
                // The Section C lines are deleted before the main record, and both calls use the
                // same year and employee keys.
                reportClient.Delete_EMPCP22AC(dataDictionary, AccessTokenDB);
                reportClient.Delete_EMPCP22A(dataDictionary, AccessTokenDB);

                ResetEmpCP22A();
                MsgBoxPayroll(this, MessageIcon.Success, "Selected employee's record has been successfully deleted.");
            }
            else
            {
                MsgBoxPayroll(this, MessageIcon.Warning, "Please select an employee record for deletion.");
            }
        }

        /// <summary>
        /// Saves the selected employee's detail form. Session["IsNewRecord"] decides between update
        /// and insert. After an insert, the employee is re-rendered so the flag turns false and the
        /// next save updates.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex >= 0)
            {
                IReportBAL reportClient = new ReportBALClient();

                // A null flag comes from ResetEmpCP22A. It is rebuilt by checking whether an
                // EMP_CP22A row already exists for the employee.
                if (Session["IsNewRecord"] == null)
                {
                    DataSet dsEmpInfo = LoadEmpCP22A(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                    if (dsEmpInfo != null && dsEmpInfo.Tables.Contains("EMP_CP22A") && dsEmpInfo.Tables["EMP_CP22A"].Rows.Count > 0)
                        Session["IsNewRecord"] = false;
                    else
                        Session["IsNewRecord"] = true;
                }

                Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
                dataDictionary.Add("YEAR", LoginSession.Year);
                dataDictionary.Add("EMP_NO", gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                dataDictionary.Add("DEPARTURE_REASON", txtReason.Text.Trim());
                // Empty date boxes are sent as null. Other text goes through DateTime.Parse under
                // the current culture and throws FormatException if unreadable.
                dataDictionary.Add("LEAVE_DATE", (txtLeaveDate.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtLeaveDate.Text));
                dataDictionary.Add("RETURN_DATE", (txtReturnDate.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtReturnDate.Text));
                // An empty amount box saves as 0. Other text is parsed as float under the current
                // culture, and non-numeric text throws FormatException.
                dataDictionary.Add("SALARY", (txtGajiSalary.Text.Trim() == String.Empty) ? 0 : float.Parse(txtGajiSalary.Text));
                dataDictionary.Add("LEAVE_PAY", (txtGajiLeavePay.Text.Trim() == String.Empty) ? 0 : float.Parse(txtGajiLeavePay.Text));
                dataDictionary.Add("COMMISSION", (txtCommission.Text.Trim() == String.Empty) ? 0 : float.Parse(txtCommission.Text));
                dataDictionary.Add("GRATUITY", (txtGratuity.Text.Trim() == String.Empty) ? 0 : float.Parse(txtGratuity.Text));
                dataDictionary.Add("COMPENSATION", (txtPampasan.Text.Trim() == String.Empty) ? 0 : float.Parse(txtPampasan.Text));
                dataDictionary.Add("ALLOWANCE", (txtAllowances.Text.Trim() == String.Empty) ? 0 : float.Parse(txtAllowances.Text));
                dataDictionary.Add("ALLOWANCE_DESC", txtAllowDesc.Text.Trim().ToUpper());
                dataDictionary.Add("PENSION", (txtPension.Text.Trim() == String.Empty) ? 0 : float.Parse(txtPension.Text));
                dataDictionary.Add("BENEFIT_IN_KIND", (txtBenefitInKind.Text.Trim() == String.Empty) ? 0 : float.Parse(txtBenefitInKind.Text));
                dataDictionary.Add("ACCOMMODATION", (txtAccommodation.Text.Trim() == String.Empty) ? 0 : float.Parse(txtAccommodation.Text));
                dataDictionary.Add("ALLOWANCES_IN_KIND", (txtAllowInKind.Text.Trim() == String.Empty) ? 0 : float.Parse(txtAllowInKind.Text));
                dataDictionary.Add("OTHER_PAYMENTS_DESC", txtOtherPaymentDesc.Text.Trim().ToUpper());
                dataDictionary.Add("OTHER_PAYMENTS", (txtOtherPayments.Text.Trim() == String.Empty) ? 0 : float.Parse(txtOtherPayments.Text));
                dataDictionary.Add("WITHHELD_SALARY", (txtWithHeld.Text.Trim() == String.Empty) ? 0 : float.Parse(txtWithHeld.Text));
                // Sends the check box state as a plain bool.
                dataDictionary.Add("ISCORRESSADD", (chkIscorresAddrs.Checked == true) ? true : false);
                dataDictionary.Add("PHONESELECT", rdbPhoneNo.SelectedValue);
                dataDictionary.Add("MOTORCAR_DRIVER", (txtMotorcarAndDriver.Text.Trim() == String.Empty) ? 0 : float.Parse(txtMotorcarAndDriver.Text));
                dataDictionary.Add("MODIFIED_DATE", DateTime.Now);
                dataDictionary.Add("MODIFIED_USER", EPayrollSession.sUserId);
                dataDictionary.Add("DATE_APPLIED", (txtTarikhOpsyenDilaksana.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtTarikhOpsyenDilaksana.Text));
                dataDictionary.Add("DATE_EXERCISE", (txtTarikhOpsyenBolehDilaksana.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtTarikhOpsyenBolehDilaksana.Text));
                dataDictionary.Add("DATE_GRANTED", (txtTarikhOpsyenDiberi.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtTarikhOpsyenDiberi.Text));
                dataDictionary.Add("DATE_NOTIFICATION", (txtNotificationDate.Text.Trim() == String.Empty) ? (DateTime?)null : DateTime.Parse(txtNotificationDate.Text));
                // ELIGIBLE_SHARE is converted under the current culture, while the two amounts
                // below use the invariant culture.
                dataDictionary.Add("ELIGIBLE_SHARE", (txtBilanganSahamLayak.Text.Trim() == String.Empty) ? (decimal)0 : Convert.ToDecimal(txtBilanganSahamLayak.Text));
                // Adding 0.00M gives the decimal at least two decimal places. "5" becomes 5.00 and
                // "5.125" stays 5.125.
                dataDictionary.Add("BENEFIT_AMOUNT", (txtJumlahManfaat.Text.Trim() == String.Empty) ? (decimal)0 : Convert.ToDecimal(txtJumlahManfaat.Text, CultureInfo.InvariantCulture) + 0.00M);
                dataDictionary.Add("OUTSTANDING_BALANCE", (txtBakiYang.Text.Trim() == String.Empty) ? (decimal)0 : Convert.ToDecimal(txtBakiYang.Text, CultureInfo.InvariantCulture) + 0.00M);
                // The three lists send their item values, so an unchosen list sends "0".
                dataDictionary.Add("RETIRETYPE", ddlRetirementType.SelectedValue.ToString().Trim());
                dataDictionary.Add("NOTISTATUS", ddlNotiStatus.SelectedValue.ToString().Trim());
                dataDictionary.Add("MAILADDR1", txtMailingAddr1.Text.Trim().ToUpper());
                dataDictionary.Add("MAILADDR2", txtMailingAddr2.Text.Trim().ToUpper());
                dataDictionary.Add("MAILADDR3", txtMailingAddr3.Text.Trim().ToUpper());
                dataDictionary.Add("MAILADDR4", txtMailingAddr4.Text.Trim().ToUpper());
                dataDictionary.Add("MAILADDR5", txtMailingAddr5.Text.Trim().ToUpper());
                dataDictionary.Add("TEL_PHONE", txtTelephoneNum.Text.Trim().ToUpper());
                dataDictionary.Add("REFERENCE_NO", txtReferenceNo.Text.Trim().ToUpper());
                dataDictionary.Add("FULLNAME", txtFullName.Text.Trim().ToUpper());
                dataDictionary.Add("RELATIONSHIP", txtRelationShip.Text.Trim().ToUpper());
                dataDictionary.Add("ACCEPTOFFERSCHEME", ddlAcceptOfferScheme.SelectedValue.ToString().Trim());
                AccessTokenDB AccessTokenDB = GetAccessTokenDB();

                // False means a record was found or bound, so the existing row is updated. True or
                // a missing flag falls through to insert.
                if (Session["IsNewRecord"] != null && (bool)Session["IsNewRecord"] == false)
                {
                    reportClient.Update_EMPCP22A(dataDictionary, AccessTokenDB);

                }
                else
                {
                    // Created date and user are added only on insert, so an update leaves the
                    // stored creation details alone.
                    dataDictionary.Add("CREATED_DATE", DateTime.Now);
                    dataDictionary.Add("CREATED_USER", EPayrollSession.sUserId);
                    reportClient.Insert_EMPCP22A(dataDictionary, AccessTokenDB);
                    // Re-rendering after an insert rebinds the record, which sets
                    // Session["IsNewRecord"] to false.
                    RenderEmpCP22A(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
                }

                MsgBoxPayroll(this, MessageIcon.Success, "Saved Successfully.");
            }
            else
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select an employee record for editing before saving the information.");
        }

        /// <summary>
        /// Loads the clicked employee's detail record and Section C lines, clears the Section C
        /// inputs and selection, and unlocks the panel for editing.
        /// </summary>
        protected void gvEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            RenderEmpCP22A(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString());
            ResetSectionC();
            gvEmpCP22AC.SelectedIndex = -1;
            EnableControls();
        }

        /// <summary>
        /// Makes the first four cells of each data row post back a "Select$&lt;index&gt;" command,
        /// so clicking anywhere on them selects the row and raises gvEmployee_SelectedIndexChanged.
        /// </summary>
        protected void gvEmployee_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[2].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[3].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmployee, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        /// <summary>
        /// Fetches one employee's detail record for the login year and selected company.
        /// BindEmpCp22A and btnSave_Click expect it in the table named EMP_CP22A.
        /// </summary>
        protected DataSet LoadEmpCP22A(string empNo)
        {
            //---DateTime----//
            string sYear = LoginSession.Year;
            string sMonth = LoginSession.Month;
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
            dataDictionary.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dataDictionary.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // Consolidation
            dataDictionary.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            dataDictionary.Add("Period", LoginSession.Period);
            dataDictionary.Add("YEAR", LoginSession.Year);
            dataDictionary.Add("EMP_NO", empNo);
            IReportBAL reportClient = new ReportBALClient();
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();
            DataSet ds = reportClient.Get_EMPCP22A(dataDictionary, AccessTokenDB);
            return ds;
        }

        /// <summary>
        /// Drops everything from the first '.' onward without rounding. "123.99" gives "123",
        /// "-0.5" gives "-0", and text with no dot is returned unchanged.
        /// </summary>
        public string ReturnIntegerWithoutRounding(string decimalString)
        {
            //---To Remove the decimal place if it has---//
            string[] arrString = decimalString.Split('.');
            decimalString = arrString[0].ToString();
            return decimalString;
        }

        /// <summary>
        /// Fetches the Section C lines for one employee, login year and account as a table named
        /// EMP_CP22AC. An empty employee number is passed when no employee is selected.
        /// </summary>
        protected DataSet LoadEmpCP22AC(string empNo)
        {
            //---DateTime----//
            string sYear = LoginSession.Year;
            string sMonth = LoginSession.Month;
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            dataDictionary.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
            dataDictionary.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dataDictionary.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // Consolidation
            dataDictionary.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0]);
            dataDictionary.Add("Period", LoginSession.Period);
            dataDictionary.Add("YEAR", LoginSession.Year);
            dataDictionary.Add("EMP_NO", empNo);
            dataDictionary.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());

            IReportBAL reportClient = new ReportBALClient();
            AccessTokenDB AccessTokenDB = GetAccessTokenDB();
            DataSet ds = reportClient.Get_EMPCP22AC(dataDictionary, AccessTokenDB);
            return ds;
        }
        /// <summary>
        /// Shows one employee's detail record on the form, or blanks the form when no row was
        /// found. Session["IsNewRecord"] starts as true and becomes false only when a row is bound.
        /// </summary>
        protected void BindEmpCp22A(DataSet ds)
        {
            Session["IsNewRecord"] = true;

            // Rebuilding the three lists first drops any earlier selection and makes sure the
            // values set below exist.
            ddlRetirementType_DataBind();
            ddlNotiStatus_DataBind();
            ddlAcceptOfferScheme_DataBind();
            // When the data set is null or has no EMP_CP22A table, the form keeps its previous
            // values but the flag is still true.
            if (ds != null && ds.Tables.Contains("EMP_CP22A"))
            {
                DataTable dtEmpCP22A = ds.Tables["EMP_CP22A"];
                if (dtEmpCP22A != null && dtEmpCP22A.Rows.Count > 0)
                {
                    DataRow dr = dtEmpCP22A.Rows[0];

                    txtReason.Text = dr["DEPARTURE_REASON"].ToString().Trim();
                    txtLeaveDate.Text = (dr["LEAVE_DATE"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["LEAVE_DATE"].ToString()).ToString("dd/MM/yyyy");
                    txtReturnDate.Text = (dr["RETURN_DATE"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["RETURN_DATE"].ToString()).ToString("dd/MM/yyyy");
                    // Each amount column is cast straight to double, so a DBNull or non-double
                    // value throws InvalidCastException. Values are shown with two decimals, for
                    // example 1500 as "1500.00".
                    txtGajiSalary.Text = ((double)dr["SALARY"]).ToString("0.00");
                    txtGajiLeavePay.Text = ((double)dr["LEAVE_PAY"]).ToString("0.00");
                    txtCommission.Text = ((double)dr["COMMISSION"]).ToString("0.00");
                    txtGratuity.Text = ((double)dr["GRATUITY"]).ToString("0.00");
                    txtPampasan.Text = ((double)dr["COMPENSATION"]).ToString("0.00");
                    txtAllowances.Text = ((double)dr["ALLOWANCE"]).ToString("0.00");
                    txtAllowDesc.Text = dr["ALLOWANCE_DESC"].ToString();
                    txtPension.Text = ((double)dr["PENSION"]).ToString("0.00");
                    txtBenefitInKind.Text = ((double)dr["BENEFIT_IN_KIND"]).ToString("0.00");
                    txtAccommodation.Text = ((double)dr["ACCOMMODATION"]).ToString("0.00");
                    txtAllowInKind.Text = ((double)dr["ALLOWANCES_IN_KIND"]).ToString("0.00");
                    txtOtherPaymentDesc.Text = dr["OTHER_PAYMENTS_DESC"].ToString();
                    txtOtherPayments.Text = ((double)dr["OTHER_PAYMENTS"]).ToString("0.00");
                    txtWithHeld.Text = ((double)dr["WITHHELD_SALARY"]).ToString("0.00");
                    // ISCORRESSADD must be a non-null bool in the row, or the cast throws.
                    chkIscorresAddrs.Checked = (bool)dr["ISCORRESSADD"];
                    txtMotorcarAndDriver.Text = ((double)dr["MOTORCAR_DRIVER"]).ToString("0.00");
                    txtTarikhOpsyenDiberi.Text = (dr["DATE_GRANTED"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["DATE_GRANTED"].ToString()).ToString("dd/MM/yyyy");
                    txtTarikhOpsyenDilaksana.Text = (dr["DATE_APPLIED"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["DATE_APPLIED"].ToString()).ToString("dd/MM/yyyy");
                    txtTarikhOpsyenBolehDilaksana.Text = (dr["DATE_EXERCISE"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["DATE_EXERCISE"].ToString()).ToString("dd/MM/yyyy");
                    txtJumlahManfaat.Text = ((double)dr["BENEFIT_AMOUNT"]).ToString("0.00");
                    // The share count is shown with two decimals as well, for example 200 as
                    // "200.00".
                    txtBilanganSahamLayak.Text = ((double)dr["ELIGIBLE_SHARE"]).ToString("0.00");
                    txtBakiYang.Text = ((double)dr["OUTSTANDING_BALANCE"]).ToString("0.00");
                    // PHONESELECT must match one of rdbPhoneNo's item values once trimmed.
                    rdbPhoneNo.SelectedValue = dr["PHONESELECT"].ToString().Trim();
                    // A null value falls back to "0", the blank item. Any other stored value must
                    // be one the bind methods added, since SelectedValue rejects values the list
                    // does not contain.
                    ddlRetirementType.SelectedValue = dr["RetireType"] == System.DBNull.Value ? "0" : dr["RetireType"].ToString().Trim();
                    ddlNotiStatus.SelectedValue = dr["NOTISTATUS"] == System.DBNull.Value ? "0" : dr["NOTISTATUS"].ToString().Trim();
                    txtMailingAddr1.Text = dr["MAILADDR1"].ToString().Trim();
                    txtMailingAddr2.Text = dr["MAILADDR2"].ToString().Trim();
                    txtMailingAddr3.Text = dr["MAILADDR3"].ToString().Trim();
                    txtMailingAddr4.Text = dr["MAILADDR4"].ToString().Trim();
                    txtMailingAddr5.Text = dr["MAILADDR5"].ToString().Trim();
                    txtTelephoneNum.Text = dr["TEL_PHONE"].ToString().Trim();
                    txtReferenceNo.Text = dr["REFERENCE_NO"].ToString().Trim();
                    txtFullName.Text = dr["FULLNAME"].ToString().Trim();
                    txtRelationShip.Text = dr["RELATIONSHIP"].ToString().Trim();
                    txtNotificationDate.Text = (dr["DATE_NOTIFICATION"] == System.DBNull.Value) ? string.Empty : DateTime.Parse(dr["DATE_NOTIFICATION"].ToString()).ToString("dd/MM/yyyy");
                    ddlAcceptOfferScheme.SelectedValue = dr["ACCEPTOFFERSCHEME"] == System.DBNull.Value ? "0" : dr["ACCEPTOFFERSCHEME"].ToString().Trim();
                    Session["IsNewRecord"] = false;
                }
                else
                {
                    // With no stored record, every field is blanked and the lists go back to the
                    // "0" item, so a new record starts from empty values.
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
                    txtBakiYang.Text = string.Empty;
                    txtTarikhOpsyenBolehDilaksana.Text = string.Empty;
                    txtTarikhOpsyenDiberi.Text = string.Empty;
                    txtTarikhOpsyenDilaksana.Text = string.Empty;
                    txtJumlahManfaat.Text = string.Empty;
                    txtMotorcarAndDriver.Text = string.Empty;
                    txtBilanganSahamLayak.Text = string.Empty;
                    rdbPhoneNo.SelectedValue = "mobileNo";
                    ddlRetirementType.SelectedValue = "0";
                    ddlNotiStatus.SelectedValue = "0";
                    ddlAcceptOfferScheme.SelectedValue = "0";
                    txtMailingAddr1.Text = string.Empty;
                    txtMailingAddr2.Text = string.Empty;
                    txtMailingAddr3.Text = string.Empty;
                    txtMailingAddr4.Text = string.Empty;
                    txtMailingAddr5.Text = string.Empty;
                    txtTelephoneNum.Text = string.Empty;
                    txtReferenceNo.Text = string.Empty;
                    txtFullName.Text = string.Empty;
                    txtRelationShip.Text = string.Empty;
                    txtNotificationDate.Text = string.Empty;
                }
            }
        }
        /// <summary>
        /// Binds the EMP_CP22AC table to the Section C grid. When the data set or table is missing,
        /// the grid keeps the rows it already shows.
        /// </summary>
        protected void BindEmpCp22AC(DataSet ds)
        {
            if (ds != null && ds.Tables.Contains("EMP_CP22AC"))
            {
                DataTable dtEmpCP22AC = ds.Tables["EMP_CP22AC"];
                if (dtEmpCP22AC != null)
                {
                    gvEmpCP22AC.DataSource = dtEmpCP22AC;
                    gvEmpCP22AC.DataBind();
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Fixed choices. The blank "0" item is what BindEmpCp22A selects for a null value and what
        /// btnSave_Click sends when nothing is chosen.
        /// </summary>
        private void ddlRetirementType_DataBind()
        {
            ddlRetirementType.Items.Clear();
            ddlRetirementType.Items.Insert(0, new ListItem(string.Empty, "0"));
            ddlRetirementType.Items.Insert(1, new ListItem("Wajib (Mandatory)", "1"));
            ddlRetirementType.Items.Insert(2, new ListItem("Pilihan (Optional)", "2"));
        }

        private void ddlNotiStatus_DataBind()
        {
            ddlNotiStatus.Items.Clear();
            ddlNotiStatus.Items.Insert(0, new ListItem(string.Empty, "0"));
            ddlNotiStatus.Items.Insert(1, new ListItem("Baharu / New", "B"));
            ddlNotiStatus.Items.Insert(2, new ListItem("Pindaan / Amendment", "P"));
            // Inserting at index 2 pushes "Pindaan / Amendment" down, so the list reads blank,
            // Baharu, Tambahan, Pindaan. The item values are unaffected by the order.
            ddlNotiStatus.Items.Insert(2, new ListItem("Tambahan / Addition", "T"));
        }

        /// <summary>
        /// Fixed YES/NO choices stored as "1" and "2", with "0" for none.
        /// </summary>
        private void ddlAcceptOfferScheme_DataBind()
        {
            ddlAcceptOfferScheme.Items.Clear();
            ddlAcceptOfferScheme.Items.Insert(0, new ListItem(string.Empty, "0"));
            ddlAcceptOfferScheme.Items.Insert(1, new ListItem("YES", "1"));
            ddlAcceptOfferScheme.Items.Insert(2, new ListItem("NO", "2"));
        }
        #endregion

        #region * EmpCP22AC

        /// <summary>
        /// Leaves insert mode active by clearing hidCId and the inputs, and drops the grid
        /// highlight.
        /// </summary>
        protected void btnClear_SectionC_Click(object sender, EventArgs e)
        {
            ResetSectionC();
            gvEmpCP22AC.SelectedIndex = -1;
        }

        /// <summary>
        /// Inserts or updates one Section C line for the selected employee and login year. An empty
        /// hidCId means insert, limited to five lines per employee. Otherwise the line whose ID is
        /// in hidCId is updated, but only if it is listed in the grid.
        /// </summary>
        protected void btnSave_SectionC_Click(object sender, EventArgs e)
        {
            if (gvEmployee.SelectedIndex < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please Select an employee before editing Section C.");
                return;
            }
            // All four inputs must be checked after trimming, so a form with only spaces counts as
            // empty and nothing is saved.
            if (txtIncomeType.Text.Trim() == string.Empty && txtIncomeYear.Text.Trim() == string.Empty && txtIncomeTotal.Text.Trim() == string.Empty && txtContribution.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No action done since there is no information filled in.");
                return;
            }

            string empNo = gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString();
            string year = LoginSession.Year;
            // The income type is stored in upper case. The year text is stored as typed.
            string incomeType = txtIncomeType.Text.ToUpper();
            string incomeYear = txtIncomeYear.Text;
            // An empty total or contribution saves as 0. Other text is parsed as double under the
            // current culture.
            double incomeTotal = String.IsNullOrEmpty(txtIncomeTotal.Text)? 0 : double.Parse(txtIncomeTotal.Text);
            double contribution = String.IsNullOrEmpty(txtContribution.Text) ? 0 : double.Parse(txtContribution.Text);
            DateTime createdDate = DateTime.Now;
            string createdUser = EPayrollSession.sUserId;
            DateTime modifiedDate = DateTime.Now;
            string modifiedUser = EPayrollSession.sUserId;

            Dictionary<string, object> dictionary = new Dictionary<string, object>{
                {"@EMP_NO",empNo},
                {"@YEAR" ,year},
                {"@INCOME_TYPE",incomeType},
                {"@INCOME_YEAR" ,incomeYear},
                {"@INCOME_TOTAL",incomeTotal},
                {"@CONTRIBUTION",contribution},
                {"@CREATED_DATE",createdDate},    //DB needed
                {"@CREATED_USER",createdUser},    //DB needed
                {"@MODIFIED_DATE",modifiedDate},
                {"@MODIFIED_USER",modifiedUser}
            };

            ReportBALClient client = new ReportBALClient();
            // hidCId is filled only by selecting a grid row and cleared by ResetSectionC, so its
            // state chooses insert or update.
            if (string.IsNullOrEmpty(hidCId.Value))
            {
                // The line count is re-read from the service rather than the grid, so lines saved
                // since the page last bound are counted too.
                DataSet dsEmpInfo = LoadEmpCP22AC(empNo);
                // Five existing lines refuse the insert. Four allow a fifth.
                if (dsEmpInfo != null && dsEmpInfo.Tables["EMP_CP22AC"].Rows.Count >= 5)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No action done. Section C limited to 5 lines only.");
                    return;
                }
                client.Insert_EMPCP22AC(dictionary, GetAccessTokenDB());
            }
            else
            {
                bool isListedRecord = false;
                // hidCId is a hidden field posted back by the browser. The update goes ahead only
                // when its value equals the key of a row currently bound in gvEmpCP22AC, which
                // holds the selected employee's lines.
                foreach (DataKey key in gvEmpCP22AC.DataKeys)
                {
                    if (key.Values[0] != null && key.Values[0].ToString() == hidCId.Value)
                    {
                        isListedRecord = true;
                        break;
                    }
                }
                if (!isListedRecord)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The selected Section C record does not belong to the selected employee.");
                    return;
                }
                // The ID is added only for the update call, so the insert call never receives one.
                dictionary.Add("@ID", hidCId.Value);
                client.Update_EMPCP22AC(dictionary, GetAccessTokenDB());
            }
            // After saving, the inputs go back to insert mode and the grid is reloaded from the
            // service so it shows the stored lines.
            ResetSectionC();

            BindEmpCp22AC(LoadEmpCP22AC(empNo));
            gvEmpCP22AC.SelectedIndex = -1;

        }

        /// <summary>
        /// Deletes the highlighted Section C line by its integer ID, reloads the grid for the
        /// selected employee, and pulls the highlight back into range.
        /// </summary>
        protected void btnDelete_SectionC_Click(object sender, EventArgs e)
        {
            if (gvEmpCP22AC.SelectedIndex < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is no record selected for deletion.");
                return;
            }
            // The grid key must parse as an int, or int.Parse throws FormatException before
            // anything is deleted.
            int empCP22ACId = int.Parse(gvEmpCP22AC.DataKeys[gvEmpCP22AC.SelectedIndex].Values[0].ToString());
            Dictionary<string, object> dictionary = new Dictionary<string, object>{
                {"@ID", empCP22ACId }
            };
            ReportBALClient client = new ReportBALClient();
            client.Delete_EMPCP22AC_ById(dictionary, GetAccessTokenDB());

            // Clearing hidCId here means the highlight kept below does not put the form into
            // update mode.
            ResetSectionC();
            BindEmpCp22AC(LoadEmpCP22AC(gvEmployee.DataKeys[gvEmployee.SelectedIndex].Values[0].ToString()));
            // Keeps the highlight inside the reloaded rows. With 3 rows and index 2 selected,
            // deleting leaves 2 rows, so the index moves to 1. With no rows left it becomes -1.
            if (gvEmpCP22AC.Rows.Count < gvEmpCP22AC.SelectedIndex + 1)
                gvEmpCP22AC.SelectedIndex = gvEmpCP22AC.Rows.Count-1;
        }

        /// <summary>
        /// Makes cells 0 and 3 to 6 of each Section C row post back a "Select$&lt;index&gt;"
        /// command. Cells 1 and 2 are not given a click handler.
        /// </summary>
        protected void gvEmpCP22AC_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmpCP22AC, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[3].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmpCP22AC, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[4].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmpCP22AC, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[5].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmpCP22AC, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[6].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(this.gvEmpCP22AC, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        /// <summary>
        /// Copies the clicked Section C line into the inputs, keeping its ID in hidCId so the next
        /// save updates it. Values are read from the rendered cells by position: 3 income type, 4
        /// year, 5 total, 6 contribution.
        /// </summary>
        protected void gvEmpCP22AC_SelectedIndexChanged(object sender, EventArgs e)
        {
            hidCId.Value = gvEmpCP22AC.DataKeys[gvEmpCP22AC.SelectedIndex].Values[0].ToString();
            string empName = gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[1].Text;
            string icNo = gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[2].Text;

            // GridView renders empty cells as "&nbsp;". This is compared in upper case and mapped
            // back to an empty box.
            txtIncomeType.Text = (gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[3].Text.ToUpper()) == "&NBSP;" ? "" : gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[3].Text;
            txtIncomeYear.Text = (gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[4].Text.ToUpper()) == "&NBSP;" ? "" : gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[4].Text;
            txtIncomeTotal.Text = gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[5].Text;
            txtContribution.Text = gvEmpCP22AC.Rows[gvEmpCP22AC.SelectedIndex].Cells[6].Text;

            // Shows that the next Section C save will update. ResetSectionC switches the caption
            // back to "INSERT".
            btnSave_SectionC.Text = "UPDATE";
        }

        /// <summary>
        /// Puts Section C back into insert mode: an empty hidCId makes the next save an insert, and
        /// the inputs and caption are reset.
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

        protected void FillBlankRowToGrid()
        {
        }
        #endregion

        protected Dictionary<int, string> stringWrap(string passingString, int maxLength)
        {
            // Splitting on single spaces turns runs of spaces into empty words. Each empty word
            // adds one extra space to the current line.
            string[] words = passingString.Split(' ');
            Dictionary<int, string> keyValuePairWrap = new Dictionary<int, string>();

            string outputStr = string.Empty;
            int indexCounter = 0;
            foreach (string word in words)
            {
                // If the first word is maxLength or longer, this test fails with an empty line.
                // Entry 0 is then an empty string and the word is placed whole in entry 1.
                if (outputStr.Length + word.Length < maxLength)
                {
                    outputStr += string.IsNullOrEmpty(outputStr) ? word : " " + word;
                }
                else
                {
                    keyValuePairWrap.Add(indexCounter, outputStr);
                    outputStr = word;
                    indexCounter++;
                }
            }
            // The final line is always added, so the result has at least entry 0. An empty input
            // gives a single empty string.
            keyValuePairWrap.Add(indexCounter, outputStr);

            return keyValuePairWrap;
        }
    }
}
