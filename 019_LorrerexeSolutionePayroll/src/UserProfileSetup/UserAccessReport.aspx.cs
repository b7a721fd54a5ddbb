/*
 * Builds an access-rights report for the selected users and either opens it in a preview popup or
 * streams it as an Excel or PDF download. On first load the profile drop-down and the multi-select
 * user list are filled. The preview button hands its selection to the popup page through session
 * keys. The export buttons instead copy the session user, session profile and selected user list
 * into page fields and then call ExportReport. ExportReport loads the data, then, under one
 * process-wide lock, rewrites the shared template file with Aspose.Cells in WriteToExcel and fills
 * that same file with FlexCel in CreateReport, so those two steps must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using DataAccess;
using System.Collections.Generic;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.GroupProfileService;
using Lorrerex.eSolution.ePayroll.UserAccessService;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Threading;
using System.IO;
using System.Text;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserAccessReport : EPayrollBasePage
    {
        #region Define Variables
        private UserBALClient userBAL;
        GroupProfileBALClient groupprofileBAL;
        CompanyBALClient companyBAL;

        UserAccessBALClient useraccessBAL;
        /// <summary>
        /// These three fields are empty on every new page instance; the export handlers fill them
        /// before ExportReport, and LoadData reads sUserList and sProfileID while CreateReport
        /// reads sUserID.
        /// </summary>
        string sUserID = string.Empty;
        string sProfileID = string.Empty;
        string sUserList = string.Empty;
        /// <summary>
        /// Static, so one lock object is shared by every request in the application domain and
        /// serializes the rewrite-then-read of the single template file on disk.
        /// </summary>
        private static readonly object oTemplateLock = new object();
        #endregion

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            var dbToken = Session["EPayrollToken"] as EPayrollToken;
            var dbClient = Session["LoginToken"] as LoginToken;

            // Binding happens only on the first GET; on postbacks nothing is rebound here, and the
            // user list is refreshed only by ddlProfileID_SelectedIndexedChanged.
            if (!Page.IsPostBack)
            {
                ProfileIDBinding();
                sProfileID = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;

                // Users are loaded for the session's profile, which matches the profile
                // preselected just below.
                UserIDBinding(sProfileID);
              
                if (ddlProfileID.Items.FindByValue(sProfileID) != null)
                {
                    // The current selection is cleared first because a DropDownList throws when
                    // more than one item is marked Selected.
                    ddlProfileID.SelectedIndex = -1;
                    ddlProfileID.Items.FindByValue(sProfileID).Selected = true;
                }
            }
        }

        protected void ProfileIDBinding()
        {
            AccessToken oAccessToken = GetAccessToken();
            groupprofileBAL = new GroupProfileBALClient();

            ddlProfileID.DataSource = groupprofileBAL.LoadProfileIDandProfileName(oAccessToken);
            ddlProfileID.DataBind();

        }

        /// <summary>
        /// Rebuilds the user multi-select from the first table of the service's DataSet for the
        /// given profile code; if that table is null, the control keeps the items it already had.
        /// </summary>
        protected void UserIDBinding(string sprofilecode)
        {
            userBAL = new UserBALClient();
            DataTable dt;

            Profile profile = new Profile();
            profile.Code = sprofilecode;

            AccessToken oAccessToken = GetAccessToken();
            dt = userBAL.LoadIDandNamebyProfileandGroupnotNON(profile, oAccessToken).Tables[0];

            if (dt != null)
            {
                mtsddlUser.DataBind(dt);
            }
        }

        /// <summary>
        /// An empty selection is first widened with ClickOnCheckAll(true). The session user, the
        /// session profile and the selected list are then stored under UAREPORT_ keys for the popup
        /// page to read. The profile stored is the session one, not the choice in ddlProfileID.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            if (mtsddlUser.Value.Trim() == "")
            {
                mtsddlUser.ClickOnCheckAll(true);
            }

            Session["UAREPORT_USERID"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            Session["UAREPORT_PROFILEID"] = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;
            Session["UAREPORT_USER_LIST"] = mtsddlUser.Value;



            string URL = "UserAccessFlexCel.aspx";
            // Opens the popup page in a 1000 by 600 dialog; this handler builds no report itself.
            ShowDialogPopup(this.Page, URL, true, true, true, true, true, 1000, 600);

        }
        /// <summary>
        /// A profile change only refreshes the user list; exports still take the profile from the
        /// session token.
        /// </summary>
        protected void ddlProfileID_SelectedIndexedChanged(object sender, EventArgs e)
        {
            UserIDBinding(ddlProfileID.SelectedValue);
        }

        /// <summary>
        /// Create Report
        /// </summary>
        /// <param name="dataSet">Data Set</param>
        /// <returns>Returns Report</returns>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            // Opens the template that WriteToExcel has just rewritten, so it must run after it and
            // inside the same lock. It returns the filled workbook, or null for a null DataSet or
            // any exception; on null, ExportReport sends nothing.
            try
            {
                XlsFile xls = new XlsFile(true);
                string sTemplatePath = "../Upload/reportflex/UserAccessRightTemplate.xls";

                if (!string.IsNullOrEmpty(sTemplatePath))
                {
                    //Set the Excel file to use for this report
                    xls.Open(Page.MapPath(sTemplatePath));

                    //Call FlexCelReport to fill in the cell values
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // TrimEnd with an empty char array removes trailing white space, so a
                            // code of "C01  " becomes "C01".
                            string sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd(new char[] { });
                            companyBAL = new CompanyBALClient();

                            Company company = new Company();
                            company.Code = sCompanyCode;

                            // fr.AddTable below registers every DataTable of the set under its own
                            // name, which is how the tags and __name__ ranges written by
                            // WriteToExcel find their rows.
                            AccessToken oAccessToken = GetAccessToken();

                            //Use the FlexCelReport.AddTable to add complete contents of the DataSet
                            fr.AddTable(dataSet);

                            //Update the designer in excel with preset value
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(company, oAccessToken));
                            // Date parts come from the server clock as plain numbers without zero
                            // padding; 5 March gives Days "5" and Months "3".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // sUserID is the logged-in user taken from the session token by the
                            // export handler, not a user from the report list.
                            fr.SetValue("UserId", sUserID);
                            // The login token's month is turned into a name through the current
                            // thread culture and upper-cased, so 3 under an English culture gives
                            // "MARCH". GetMonthName throws for a month outside 1 to 13, and that
                            // error is caught below and prompted.
                            fr.SetValue("MonthName", Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToInt()).ToUpper());

                            //Run report
                            fr.Run(xls);

                            //Return report
                            return xls;
                        }

                        return null;//No Data
                    }
                }

                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // The exception text is searched for the out-of-memory type name. A match forces a
                // full garbage collection and shows a size prompt, and any other error shows its
                // own message; both paths return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Load Data
        /// </summary>
        /// <returns>Returns DataSet.</returns>
        private DataSet LoadData()
        {
            // Every comma-separated entry, including blanks between commas, becomes one User
            // carrying the session profile code, so "U1,U2" gives two users.
            string[] arrUserID = sUserList.Split(',');
            List<User> lstUser = new List<User>();

            for (int i = 0; i < arrUserID.Length; i++)
            {
                lstUser.Add(new User());
                lstUser[lstUser.Count - 1].UserID = arrUserID[i].ToStringTrim();
                lstUser[lstUser.Count - 1].Profile.Code = sProfileID;
            }

            AccessToken oAccessToken = GetAccessToken();
            useraccessBAL = new UserAccessBALClient();
            // All users go to the service in one call; the table names in the returned set drive
            // the layout that WriteToExcel builds.
            DataSet oDataSet = useraccessBAL.LoadUserAccessbyUser(lstUser.ToArray(), oAccessToken);

            return oDataSet;
        }

        /// <summary>
        /// Sets the three fields ExportReport depends on and then exports; an empty selection is
        /// first widened with ClickOnCheckAll(true) before Value is read.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
		{
            if (mtsddlUser.Value.Trim() == "")
            {
                mtsddlUser.ClickOnCheckAll(true);
            }

            sUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            sProfileID = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;
            sUserList = mtsddlUser.Value;

            ExportReport(ReportFormat.Excel);
		}

		/// <summary>
		/// Follows the same steps as btnExcel_Click, but produces PDF output.
		/// </summary>
		protected void btnPDF_Click(object sender, EventArgs e)
		{
            if (mtsddlUser.Value.Trim() == "")
            {
                mtsddlUser.ClickOnCheckAll(true);
            }

            sUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            sProfileID = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;
            sUserList = mtsddlUser.Value;

            ExportReport(ReportFormat.PDF);
		}

        /// <summary>
        /// Report Format
        /// </summary>
        public enum ReportFormat
        {
            /// <summary>
            /// Any value other than PDF, Excel included, takes the default Excel branch in
            /// ExportReport.
            /// </summary>
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Export Report
        /// </summary>
        /// <param name="reportFormat">Report Format</param>
        public void ExportReport(ReportFormat reportFormat)
        {
            // Data is loaded outside the lock, so only the template rewrite and fill are
            // serialized.
            DataSet ds = LoadData();

            ExcelFile document;
            // WriteToExcel saves over the template file and CreateReport reads it back; holding
            // the lock across both keeps one export from filling a layout another request is
            // rewriting.
            lock (oTemplateLock)
            {
                WriteToExcel(ds);

                document = CreateReport(ds);
            }

            // A null document, from no data or an error already prompted, skips the download, and
            // the page then renders normally.
            if (document != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes start at 1, so only the first sheet is
                                // exported.
                                document.ActiveSheet = 1;
                                pdf.Workbook = document;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();


                                stream.Position = 0;
                                Response.Clear();
                                // The value of the hidden TokenValue field is echoed back with the
                                // file as the fileDownloadToken cookie.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.ContentType = "application/pdf";
                                Response.AddHeader("Content-Disposition", "attachment; filename=UserAccessRightReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request by throwing ThreadAbortException,
                                // so nothing after it runs and no page markup is sent.
                                Response.End();
                            }
                            break;
                        default:

                            // Rows are autofitted across the workbook before saving; the output is
                            // .xlsx even though the template is .xls.
                            document.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            document.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.ContentType = "application/ms-excel";
                            Response.AddHeader("Content-Disposition", "attachment; filename=UserAccessRightReport.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;

                    }
                }



            }
        }

        /// <summary>
        /// Write to Excel Template
        /// </summary>
        /// <param name="ds">Dataset</param>
        private void WriteToExcel(DataSet ds)
        {
           
            // Rewrites the first sheet of the shared template below its fixed top rows. Each table
            // gets a block of FlexCel <#table.field> tags plus a __table__ named range, in dataset
            // order. The file is then saved in place for CreateReport to open.
            string sFileName = Server.MapPath("../Upload/reportflex/UserAccessRightTemplate.xls");            

            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();           

            try
            {
                // If the template cannot be opened, a prompt is shown and the file is left
                // unchanged, so CreateReport runs on its previous layout.
                workbook.Open(sFileName);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);
                return;
            }

            Aspose.Cells.Worksheets worksheets = workbook.Worksheets;
            Aspose.Cells.Worksheet worksheet = worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;     


            // Aspose indexes are zero-based, so row 6 is the seventh sheet row. Rows above it keep
            // the template's header, and 3000 rows by 100 columns from there are removed and
            // cleared before rebuilding.
            cells.DeleteRows(6, 3000, true);
            cells.DeleteRange(6, 0, 3000, 100, Aspose.Cells.ShiftType.None);

            // iRow is the next free row; iLastRow is the row just above it, where a following menu
            // table writes its headings.
            int iRow = 6;
            int iLastRow = 0;

            string sName = string.Empty;           

            Aspose.Cells.Style style = cells["A1"].GetStyle();

            // Table order matters, because a dtMenuRight table writes its headings on iLastRow,
            // which only a preceding dtUserRight table sets. Tables matching neither name are
            // skipped.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                if (ds.Tables[i].TableName.Contains("dtUserRight"))
                {
                    sName = ds.Tables[i].TableName.ToString();

                    // Each user block puts labels in columns 0 and 4 and their tags in columns 2
                    // and 6. The left side has ten rows, and the right side has thirteen, or
                    // fourteen for the customized company.
                    cells[iRow, 0].PutValue("UserID");
                    cells[iRow + 1, 0].PutValue("User Role");
                    cells[iRow + 2, 0].PutValue("User Name");
                    cells[iRow + 3, 0].PutValue("Emp No Mapping");
                    cells[iRow + 4, 0].PutValue("Mobile Number");
                    cells[iRow + 5, 0].PutValue("Email");
                    cells[iRow + 6, 0].PutValue("Create Date");
                    cells[iRow + 7, 0].PutValue("Access Date");
                    cells[iRow + 8, 0].PutValue("Hide Wage");
                    cells[iRow + 9, 0].PutValue("Query Access");
                    cells[iRow + 0, 2].PutValue("<#" + sName + ".USERID>");
                    // Merge joins columns 0 and 1 of the block's first row only.
                    cells.Merge(iRow, 0, 1, 2);
                    cells[iRow + 1, 2].PutValue("<#" + sName + ".USER_ROLE>");
                    cells[iRow + 2, 2].PutValue("<#" + sName + ".USER_NAME>");
                    cells[iRow + 3, 2].PutValue("<#" + sName + ".EMP_NO>");
                    cells[iRow + 4, 2].PutValue("<#" + sName + ".MOBILE_PHONE>");
                    cells[iRow + 5, 2].PutValue("<#" + sName + ".EMAIL_AC_NO>");
                    cells[iRow + 6, 2].PutValue("<#" + sName + ".USER_CREATE_DATE>");
                    cells[iRow + 7, 2].PutValue("<#" + sName + ".ACCESS_DATE>");
                    cells[iRow + 8, 2].PutValue("<#" + sName + ".WAGE_QUERY>");
                    cells[iRow + 9, 2].PutValue("<#" + sName + ".ACCESS_QUERY>");
                    cells[iRow + 0, 4].PutValue("Lock Access");
                    cells[iRow + 1, 4].PutValue("Restrict User's Record Access");
                    cells[iRow + 2, 4].PutValue("Lock Modify Basic Salary");
                    cells[iRow + 3, 4].PutValue("Enable Autoprompt");
                    cells[iRow + 4, 4].PutValue("Disable Update Salary in Career Record");
                    cells[iRow + 5, 4].PutValue("Acc Deactivation Date");
                    cells[iRow + 6, 4].PutValue("Password Effective Date");
                    cells[iRow + 7, 4].PutValue("Password Validity Month");
                    cells[iRow + 8, 4].PutValue("Password Expired Date");
                    cells[iRow + 9, 4].PutValue("Password Last Changed");
                    cells[iRow + 10, 4].PutValue("Modify Pay Record with Hidden Wages");
                    cells[iRow + 11, 4].PutValue("career record with Hidden Wages");
                    cells[iRow + 12, 4].PutValue("Allow IRAS API Submission");
                    // The extra Black List row and its field appear only when Customize_company is
                    // "LORREVEX".
                    if (((EPayrollToken)Session["EPayrollToken"]).Customize_company == "LORREVEX") { cells[iRow + 13, 4].PutValue("Black List"); }
                    cells.Merge(iRow, 4, 1, 2);
                    cells[iRow + 0, 6].PutValue("<#" + sName + ".ISLOCK>");
                    cells[iRow + 1, 6].PutValue("<#" + sName + ".IS_RESTRICT_USER>");
                    cells[iRow + 2, 6].PutValue("<#" + sName + ".LOCK_BASIC>");
                    cells[iRow + 3, 6].PutValue("<#" + sName + ".IS_AUTOPROMT_RPT>");
                    cells[iRow + 4, 6].PutValue("<#" + sName + ".DISABLE_UPDATE_SALARY>");
                    cells[iRow + 5, 6].PutValue("<#" + sName + ".CANCEL_DATE>");
                    cells[iRow + 6, 6].PutValue("<#" + sName + ".PW_EFF_DATE>");
                    cells[iRow + 7, 6].PutValue("<#" + sName + ".VALIDITY_MONTH>");
                    cells[iRow + 8, 6].PutValue("<#" + sName + ".PW_EXPIRY_DATE>");
                    cells[iRow + 9, 6].PutValue("<#" + sName + ".PW_LAST_CHANGE>");
                    cells[iRow + 10, 6].PutValue("<#" + sName + ".IS_HIDE_WAGE_ENTRY>");
                    cells[iRow + 11, 6].PutValue("<#" + sName + ".IS_HIDE_WAGE_CAREER>");
                    cells[iRow + 12, 6].PutValue("<#" + sName + ".IS_ALLOW_API>");
                    if (((EPayrollToken)Session["EPayrollToken"]).Customize_company == "LORREVEX") { cells[iRow + 13, 6].PutValue("<#" + sName + ".EDIT_BLIST>"); }
                    cells[iRow + 7, 6].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Left;

                    // A 15-row by 7-column range named __table__ makes FlexCel repeat the block
                    // for each row of that table. The module rows written below start at offset
                    // 10, so they fall inside the range only up to five modules.
                    Aspose.Cells.Range rg1 = worksheet.Cells.CreateRange(iRow, 0, 15, 7);
                    rg1.Name = "__" + sName + "__";

                    // The set must contain a dtModuleData table, since the string indexer returns
                    // null for a missing name. Module names are written as literal text, not tags.
                    if (ds.Tables["dtModuleData"].Rows.Count > 0)
                    {
                        // Module rights come as a comma list from the first row of this user table
                        // only.
                        string sModuleRight = ds.Tables[i].Rows[0]["MODULE_ADMIN"].ToString();
                        int iNewRow = 10; string sMOUDLE_ID = string.Empty;

                        foreach (DataRow dr in ds.Tables["dtModuleData"].Rows)
                        {
                            sMOUDLE_ID = dr[0].ToString().Trim();
                            // An ID containing "E-" loses its first two characters for display, so
                            // "E-PAY" shows as "PAY". The YES/NO test below still compares the
                            // full ID.
                            if (sMOUDLE_ID.Contains("E-"))
                                sMOUDLE_ID = sMOUDLE_ID.Substring(2);


                            cells[iRow + iNewRow, 0].PutValue(sMOUDLE_ID.ToTrim());

                            List<string> List_sModuleRight = new List<string>(sModuleRight.Split(','));

                            // Each non-matching entry writes NO, and a match writes YES and stops,
                            // so the cell ends as YES if any entry matches. For rights
                            // "E-PAY,E-LEAVE" and module E-LEAVE, the loop writes NO, then YES.
                            foreach (string sItems in List_sModuleRight)
                            {
                                if (sItems.Trim() == dr[0].ToString().Trim())
                                {
                                    cells[iRow + iNewRow, 2].PutValue("YES");
                                    break;
                                }
                                else
                                    cells[iRow + iNewRow, 2].PutValue("NO");
                            }

                            iNewRow++;
                        }

                        // The next block starts two rows after the last module; with 3 modules
                        // iNewRow ends at 13, so iRow goes from 6 to 21 and iLastRow becomes 20.
                        iRow = iRow + iNewRow + 2;
                        iLastRow = iRow - 1;
                    }
                    else
                    {
                        // Without modules, the block takes 15 rows, moving iRow from 6 to 21 with
                        // iLastRow at 20.
                        iRow = iRow + 15;
                        iLastRow = iRow - 1;
                    }

                }
                else if (ds.Tables[i].TableName.Contains("dtMenuRight"))
                {
                    sName = ds.Tables[i].TableName.ToString();

                    // Headings go on iLastRow and the tag row on iRow, so the headings print once
                    // while the tag row repeats per record.
                    cells[iLastRow, 0].PutValue("ITEMS");
                    cells[iLastRow, 0].Style.Font.IsBold = true;
                    cells[iRow + 0, 0].PutValue("<#" + sName + ".SrNo>");
                    cells[iLastRow, 1].PutValue("DESCRIPTION");
                    cells[iLastRow, 1].Style.Font.IsBold = true;
                    cells[iRow + 0, 1].PutValue("<#" + sName + ".WORD>");
                    cells[iLastRow, 3].PutValue("ADD ACCESS");
                    cells[iLastRow, 3].Style.Font.IsBold = true;
                    cells[iLastRow, 3].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iRow + 0, 3].PutValue("<#" + sName + ".ALLOW_ADD>");
                    cells[iRow + 0, 3].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iLastRow, 4].PutValue("EDIT ACCESS");
                    cells[iLastRow, 4].Style.Font.IsBold = true;
                    cells[iLastRow, 4].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iRow + 0, 4].PutValue("<#" + sName + ".ALLOW_EDIT>");
                    cells[iRow + 0, 4].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iLastRow, 5].PutValue("VIEW ACCESS");
                    cells[iLastRow, 5].Style.Font.IsBold = true;
                    cells[iLastRow, 5].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iRow + 0, 5].PutValue("<#" + sName + ".ALLOW_VIEW>");
                    cells[iRow + 0, 5].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iLastRow, 6].PutValue("DELETE ACCESS");
                    cells[iLastRow, 6].Style.Font.IsBold = true;
                    cells[iLastRow, 6].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    cells[iRow + 0, 6].PutValue("<#" + sName + ".ALLOW_DELETE>");
                    cells[iRow + 0, 6].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
                    // The page break tag sits in the row after the repeated record row, so the
                    // break follows all of the table's rows.
                    cells[iRow + 1, 6].PutValue("<#page break>");

                    // A one-row range named __table__ makes FlexCel repeat only the tag row per
                    // record.
                    Aspose.Cells.Range rg1 = worksheet.Cells.CreateRange(iRow, 0, 1, 7);
                    rg1.Name = "__" + sName + "__";

                    // Skips past the tag row, the page-break row and one spare row before the next
                    // block.
                    iRow = iRow + 3;
                }

            }

            // Saving overwrites the template on disk, and CreateReport then opens this same file.
            workbook.Save(sFileName);
        }


        #endregion

    }
}
