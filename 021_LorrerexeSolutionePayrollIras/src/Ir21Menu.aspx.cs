/*
 * Renders an IR21 page with three menu blocks, header labels for the selected assessment year and
 * company, and an employee count. Page_Load builds the menus once and then runs PageLoad on every
 * request. PageLoad fills the shared `item` (year, period, dates, company, query filters) from
 * session and tokens, and may open a company-selection dialog. On a first request it then calls
 * loadAll, which checks allowance tax-line mappings and counts IR21 employees. The button handlers
 * run after Page_Load, so they reuse the `item` values PageLoad set on that same request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Core;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.ePayroll.Iras
{
    public partial class Ir21Menu : EPayrollBasePage
    {
        /// <summary>
        /// Payroll token read from session in PageLoad; it stays null when no "PayrollToken" is
        /// stored, and the company-dependent steps below test for that.
        /// </summary>
        private PayrollToken ePayrollToken;
        private LoginToken loginToken;

        /// <summary>
        /// Query carrier shared across PageLoad, loadAll and the button handlers; PageLoad fills it
        /// on every request before any of them read it.
        /// </summary>
        private CommonClass item = new CommonClass();
        private EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Result flag reused by loadAll for each adapter call; a false value makes loadAll show
        /// DbConn.ErrMsg and close the connection.
        /// </summary>
        private bool bResult = false;
        private bool bIsInsert = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Menu codes "1", "2" and "3" go to Ir21MenuAdapter.GetMenuPayroll. The HTML is
                // built only on the first request; a Literal keeps its Text in view state across
                // postbacks.
                litSetting.Text = BuildMenu("1");
                litMenu.Text = BuildMenu("2");
                litMenuReport.Text = BuildMenu("3");
            }

            // Runs on postbacks too, so `item` and the labels are filled again before any click
            // handler in the same request uses them.
            PageLoad();
        }

        private void PageLoad()
        {
            if (Session["IRAS.EMP_NO"] == null) Session["IRAS.EMP_NO"] = string.Empty;

            if ((LoginToken)Session["LoginToken"] != null)
            {
                loginToken = Session["LoginToken"] as LoginToken;

                //filter period switch
                if (Session["PERIOD"] != null)
                {
                    // A stored PERIOD in yyyyMM form drives the year directly; for example
                    // "202405" gives sYear "2024" and iIrasYear 2024, with no offset.
                    item.sYear = Session["PERIOD"].ToString().Substring(0, 4);
                    item.iIrasYear = Convert.ToInt32(item.sYear);
                    item.sPeriod = Session["PERIOD"].ToString();
                }
                else //Current login year and period
                {
                    item.sYear = loginToken.Year;
                    // Without a stored period, the assessment year is one past the login year; for
                    // example login year "2023" gives 2024.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sPeriod = loginToken.Period;
                }

                lblAssementYear.Text = item.iIrasYear.ToString();

                // Builds the first and last day of the period month; for example "202405" gives 1
                // May 2024 through 31 May 2024. sPeriod must be exactly yyyyMM or ParseExact
                // throws.
                item.dFromDate = DateTime.ParseExact(item.sPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                item.dToDate = item.dFromDate.AddMonths(1).AddDays(-1);
                // Covers the whole income year from January to December; for example "202401" to
                // "202412".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
            }
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                ePayrollToken = Session["PayrollToken"] as PayrollToken;
            }

            if (ePayrollToken != null)
            {
                item.sCompanyCode = ePayrollToken.SCompanyCode.ToString().Trim();
                // With the "ALL" company the selection dialog opens and the method returns early.
                // The labels, query filters, proxy flag, loadAll and the session resets at the end
                // are all skipped.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    JQueryDialogAppendIFrame("", "Company", 470, 180, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "UserControls/ucDefaultSelection.aspx?param=ir21");
                    return;
                }
                else   /// for change company 
                {
                    // The id given here has the same "nav-menu-item_" + tag form that BuildMenu
                    // writes on its menu links.
                    JQueryDialogAppendIFrame("nav-menu-item_epayAssessment_Year_Selection", "Company", 470, 180, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "UserControls/ucDefaultSelection.aspx?param=ir21");
                }
            }

            Session["add_new_emp_no"] = null;

            if (ePayrollToken != null)
            {

                ePayrollToken = Session["PayrollToken"] as PayrollToken;
                lblUserID.Text = ePayrollToken.SUserId;

                // The registration number appears only when the session version flag is "1";
                // otherwise both the caption and the value labels are hidden.
                if (PayrollSession.IsMcoVersion == "1")
                {
                    lblRcbNo.Text = PayrollSession.CompanyRegistrationNumber;
                }
                else
                {
                    lblRcbNo.Visible = false;
                    lblRcb.Visible = false;
                }

                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.CountryCode;

                // An empty query code means no filter, so the label shows "All".
                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

            item.sUquery = adtEG.EmsGlobalQuery();

            var cAdapter = new CommonAdapter();

            OpenDB();
            /*
             *  For reset the proxy hidden field validation
            */
            txtProxyisUse.Text = "F";
            // The flag becomes "T" only when a CODE='PROXY_URL' row exists and its PARAMETER is
            // not blank; a missing table or row leaves the "F" set above.
            var dt = cAdapter.GetCorpPassParameter(ref DbConn);
            if (dt != null && dt.Rows.Count > 0)
            {
                var dr = dt.Select("CODE='PROXY_URL'");
                if (dr != null && dr.Length > 0)
                {
                    if (dr[0]["PARAMETER"].ToString().Trim() != string.Empty)
                    {
                        txtProxyisUse.Text = "T";
                    }
                }
            }
            dt = null;
            CloseDB();


            // On postbacks the employee count is refreshed only by the button handlers.
            if (!IsPostBack)
            {
                loadAll();
            }
            // loadAll clears this key and runs just above on a first request, so this warning can
            // appear only on postbacks.
            if (Session["hidInvalid"] != null)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, Session["hidInvalid"].ToString());
            }

            // Reset the appendix record count incase change company
            // is must for load appendix, to get correct appendix record count
            Session["startcount-formindex"] = null;

            // clear the data in context for the IR21 EE's form else the IR8A use the same data
            Session["is_ir21_form"] = "1";
        }

        /// <summary>
        /// Validates the allowance tax-line mapping, then writes the IR21 employee count to
        /// lblEmpCount. Each exit path closes the connection it opened. When it finds an error it
        /// shows a message box and stops, leaving the count label unchanged.
        /// </summary>
        protected void loadAll()
        {
            var adapter = new CommonAdapter();

            OpenDB();

            // Clears per-selection session state so earlier edits or appendix choices do not carry
            // into this load.
            Session["success_year_off_assessment"] = null;
            Session["IRAS.EDIT_EMP_NO"] = string.Empty;
            Session["hidInvalid"] = null;
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;
            DataTable dtError = new DataTable();

            // Returns false only on a database error. Invalid mappings come back as rows in
            // dtError, each carrying an IS_TAX value.
            bResult = adapter.CheckValidAllowanceTextLine(ref DbConn, false, item, ref dtError);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                Session["hidInvalid"] = null;
                if (dtError != null && dtError.Rows.Count > 0)
                {
                    string sTaxLine = string.Empty;
                    // Joins the tax lines and then trims the trailing separator; for example rows
                    // "A" and "B" give "A, B, ", whose trimmed length 5 minus 1 keeps "A, B".
                    for (int vi = 0; vi < dtError.Rows.Count; vi++)
                    {
                        sTaxLine = sTaxLine + dtError.Rows[vi]["IS_TAX"].ToString().Trim() + ", ";
                    }
                    sTaxLine = sTaxLine.Substring(0, (sTaxLine.Trim().Length - 1));
                    string sAlertMessage = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + sTaxLine;
                    // Stores the same message in a hidden input for the client. The method returns
                    // before counting employees, so the count label keeps its previous value.
                    hidIsValid.Value = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + sTaxLine;
                    MsgBoxPayroll(Page, MessageIcon.Warning, sAlertMessage);
                    CloseDB();
                    return;
                }

                dtError = null;
                DataTable dt = new DataTable();

                // In this case every company that shares the session registration number is
                // loaded, and their IR21 employees are combined into one table before counting.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dtComp = new DataTable();
                    item.sBatchIndicator = "O";
                    // Fills dtComp with the companies linked to
                    // PayrollSession.CompanyRegistrationNumber; each row's CODE is used as a
                    // company code below.
                    bResult = adapter.LoadCompanyByUEN(ref DbConn, false, ref dtComp, PayrollSession.CompanyRegistrationNumber);

                    if (!bResult)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    List<DataRow> delrow = new List<DataRow>();
                    if (dtComp != null && dtComp.Rows.Count > 0)
                    {

                        for (int i = 0; i <= dtComp.Rows.Count - 1; i++)
                        {
                            DataTable dtEmp = new DataTable();

                            // item.sCompanyCode is overwritten for each company, so after the loop
                            // it holds the last company's code and no longer "ALL".
                            item.sCompanyCode = dtComp.Rows[i]["CODE"].ToString().Trim();
                            // Reset on every pass, before each company's employees are fetched.
                            Session["IR21.EDIT_EMP_NO"] = string.Empty;
                            bool bResults = adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmp);
                            if (!bResults)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                            // Shows the running total merged so far; the final count is written
                            // after the loop.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                lblEmpCount.Text = dt.Rows.Count.ToString();
                            }
                            else
                            {
                                lblEmpCount.Text = "0";
                            }
                            // On the first pass dt has no columns, so it copies the employee
                            // table's schema; the EMP_NO filter and Merge below need those
                            // columns.
                            if (dt == null || dt.Columns.Count == 0)
                            {
                                dt  = dtEmp.Clone();
                            }
                            delrow.Clear();
                            if (dtEmp != null && dtEmp.Rows.Count > 0)
                            {
                                foreach ( DataRow dr in dtEmp.Rows)
                                { 
                                    // An EMP_NO already merged from an earlier company is dropped,
                                    // so the first company's row wins; for example an employee in
                                    // companies A and B is counted once, from A.
                                    DataRow[] getempdata = dt.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                    if (getempdata.Length > 0)
                                    {
                                        delrow.Add(dr); 
                                    }
                                }
                                // Rows are collected first and removed afterwards, because
                                // removing rows from dtEmp.Rows while a foreach runs over it would
                                // throw.
                                if (delrow.Count > 0)
                                {
                                    foreach (DataRow dr in delrow)
                                    {
                                        dtEmp.Rows.Remove(dr);
                                    }
                                }
                                dtEmp.AcceptChanges();
                            }

                           if (dtEmp != null && dtEmp.Rows.Count > 0) dt.Merge(dtEmp);

                        }

                    }



                }
                else
                {
                    Session["IR21.EDIT_EMP_NO"] = string.Empty;
                    // Single-company path: the count label is set from dt before the result is
                    // checked, so a failed call still overwrites the label.
                    bool bResults = adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        lblEmpCount.Text = dt.Rows.Count.ToString();
                    }
                    else
                    {
                        lblEmpCount.Text = "0";
                    }
                    if (!bResults)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }

                // Final count after either path; in the multi-company case this is the number of
                // distinct EMP_NO values.
                if (dt != null && dt.Rows.Count > 0)
                {
                    lblEmpCount.Text = dt.Rows.Count.ToString();
                }
                else
                {
                    lblEmpCount.Text = "0";
                }
                CloseDB();
            }
        }

        protected void btnShowEmpCount_Click(object sender, EventArgs e)
        {
            loadAll();
        }

        /// <summary>
        /// Recounts with GetAllEmployee instead of the IR21 variant, sets IsMcoVersion from the
        /// session flag, and skips the tax-line check.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            if (ePayrollToken != null)
            {
                // Runs only when PageLoad has already set the token on this request; it is read
                // again from session here.
                ePayrollToken = Session["PayrollToken"] as PayrollToken;
                lblUserID.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.SCompanyCode;

                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            var cAdapter = new CommonAdapter();
            var dt = new DataTable();

            OpenDB();
            var bResult = cAdapter.GetAllEmployee(ref DbConn, false, item, ref dt);
            CloseDB();

            if (dt != null && dt.Rows.Count > 0)
            {
                lblEmpCount.Text = dt.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }

        }

        /// <summary>
        /// Reloads only after the selection dialog has stored a non-empty assessment_year in
        /// session.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {
            if ((Session["assessment_year"] != null) && (Session["assessment_year"].ToString() != ""))
            {
                loadAll();

                if ((Session["success_year_off_assessment"] != null) && (Session["success_year_off_assessment"].ToString() == "T"))
                {
                    // Reads the PERIOD session value, so the notice expects that key to be set
                    // whenever the success flag is "T".
                    MsgBoxPayroll(Page, MessageIcon.Info, "Note: Period will automatically change to " + Session["PERIOD"].ToString() + ".", 420, false);
                }
            }
        }

        /// <summary>
        /// Returns a single in-memory module row, "Iras", whose SORT_NO and CUSTOM_KEY are null.
        /// BuildMenu therefore emits one menu block per call.
        /// </summary>
        public DataTable GetModules()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("MODULE", typeof(string)));
            dt.Columns.Add(new DataColumn("VALUE1", typeof(string)));
            dt.Columns.Add(new DataColumn("VALUE3", typeof(string)));
            dt.Columns.Add(new DataColumn("SORT_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("CUSTOM_KEY", typeof(string)));
            DataRow row = dt.NewRow();
            row["CODE"] = "Iras";
            row["MODULE"] = "Module";
            row["VALUE1"] = "T";
            row["VALUE3"] = "Epayroll";
            dt.Rows.InsertAt(row, 0);
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Produces the megamenu HTML for one menu code. For each module row it fetches a DataSet
        /// from Ir21MenuAdapter, where table 0 holds categories and table 1 holds items, and writes
        /// category columns of links. The result is the menu markup followed by a script element.
        /// </summary>
        public string BuildMenu(string Menu)
        {

            var sb = new StringBuilder("<script type=\"text/javascript\">");
            var menu = new StringBuilder();
            // One Guid per call is shared by every link in this menu and travels inside each
            // encrypted query string.
            Guid sid = Guid.NewGuid();
            var dt = GetModules();

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Blank or null SORT_NO values become "0" so the sort below has a value to
                    // compare. The column is a string, so ordering is textual; for example "10"
                    // sorts before "2".
                    if (dr["SORT_NO"] == DBNull.Value || dr["SORT_NO"].ToString().Trim().Length == 0) dr["SORT_NO"] = "0";
                }
                dt.AcceptChanges();

                // sort categories
                var dv = new DataView(dt) { RowFilter = "CODE <> 'eEmployee'", Sort = "SORT_NO asc" };
                dt = dv.ToTable();

                // write tabs
                var menuIndex = 1;
                for (int catIndex = 0; catIndex < dt.Rows.Count; catIndex++)
                {
                    var category = dt.Rows[catIndex]["CODE"].ToString().Trim();
                    var customKey = dt.Rows[catIndex]["CUSTOM_KEY"].ToString().Trim();
                    var elementId = "megaanchor_" + menuIndex.ToString(CultureInfo.InvariantCulture);
                    // The first module gets "megamenu_1", and the number rises by one for each row
                    // rendered.
                    var menuId = "megamenu_" + menuIndex.ToString(CultureInfo.InvariantCulture);
                    var getSpecDs = new DataSet();
                    var dtCategories = new DataTable();
                    var dtItems = new DataTable();
                    var adt = new Ir21MenuAdapter();

                    // Every module row calls the adapter with the same Menu code, so each block
                    // draws from identical category and item data.
                    getSpecDs = adt.GetMenuPayroll(Menu);
                    dtCategories = getSpecDs.Tables[0].Copy();
                    dtItems = getSpecDs.Tables[1].Copy();
                    // Adds Reload when the adapter omits it, so the item loop can read the column;
                    // in that case every link gets an empty reload attribute.
                    if (!dtItems.Columns.Contains("Reload")) dtItems.Columns.Add("Reload");

                    menu.Append("<div id=\"" + menuId + "\" class=\"megamenu megamenu-border\">" + "<div class=\"megamenu-content\">");
                    menu.Append("\r\t\t");
                    menu.Append("<div class='column-left'>");

                    //Loop for Category 
                    foreach (DataRow catDr in dtCategories.Rows)
                    {
                        var catText = catDr["TEXT"].ToString().Trim();
                        var catVisible = catDr["VISIBLE"].ToString().Trim();

                        // Categories marked "N" or "H" in any case produce no column.
                        if (catVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        else if (catVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }

                        // Matches items to the category by Role_Id, taking VISIBLE 'Y' or null.
                        // The loop below still renders only "Y", so a category holding only
                        // null-VISIBLE items outputs a header with an empty list.
                        var itemDrArr = dtItems.Select("Role_Id='" + catDr["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                        if (itemDrArr.Length == 0) { continue; }

                        menu.Append("<div class=\"column\">");
                        menu.Append("\r\t\t");
                        menu.Append("<h3>" + catText + "</h3>");
                        menu.Append("\r\t\t");
                        menu.Append("<ul>");
                        menu.Append("\r\t\t\t");

                        //Loop for Category Items under Category
                        foreach (DataRow itemDr in itemDrArr)
                        {
                            if (itemDr["VISIBLE"].ToString().Trim() != "Y")
                            {
                                continue;
                            }

                            var itemName = itemDr["ItemName"].ToString().Trim();
                            var itemUrl = itemDr["ItemUrl"].ToString().Trim();
                            var itemImageUrl = itemDr["ImgUrl"].ToString().Trim();
                            var itemTag = itemDr["Tag"].ToString().Trim();
                            var itemReload = itemDr["Reload"].ToString().Trim();
                            // A URL with a query is rewritten so its parameters are AES-encrypted.
                            // For example "Page.aspx?a=1" becomes "Page.aspx?" plus the encryption
                            // of "rawurl=Page.aspx&sid=<guid>&a=1". A URL without '?' is used as
                            // the plain path.
                            var urlParts = itemUrl.Split('?');
                            var queryParam = urlParts[0];
                            if (urlParts.Count() > 1)
                            {
                                var url = string.Format("rawurl={0}&sid={1}&{2}", queryParam, sid, urlParts[1]);
                                url = EncryptUtil.AesEncrypt(url);
                                queryParam = string.Format("{0}?{1}", queryParam, url);
                            }

                            // An item named "*" renders as a horizontal rule. Other items become
                            // links whose id is "nav-menu-item_" plus the tag with spaces turned
                            // into underscores.
                            if (itemName == "*")
                                menu.Append("<li><hr /></li>");
                            else
                                menu.Append("<li style=\"background: url(" + itemImageUrl + ") no-repeat;\"><a id=\"nav-menu-item_" +
                                    itemTag.Replace(" ", "_") + "\" ref=\"#\" href=\"" + queryParam + "\" reload=\"" +
                                    itemReload + "\">" + itemName + "</a></li>");
                            menu.Append("\r\t\t\t");
                        }
                        menu.Append("\r\t\t");
                        menu.Append("</ul>"); menu.Append("\n\r\t");
                        menu.Append("</div>"); menu.Append("\n");
                    }
                    menu.Append("</div>\n\r");

                    //Empty bar
                    menu.Append("<div class=\"column-right\">");
                    menu.Append("</div>");

                    menu.Append("<div style=\"clear: left;\"></div>" + "</div></div>"); menu.Append("\n");
                    //Complete - Generate the Menu div

                    menuIndex = menuIndex + 1;
                }
            }
            sb.Append("</script>");
            // sb holds only an opening and a closing script tag, so an empty script element is
            // placed on a new line after the menu markup.
            return menu.AppendLine(sb.ToString()).ToString();
        }
    }
}
