/*
 * Code-behind for a payroll report page that compares two pay periods employee by employee and
 * downloads the result as an xlsx workbook built from a FlexCel template. On the first load it
 * fills the two period lists from the login year and the year before, fills the From and To
 * employee lists for the To period, and ticks every pay cycle. When the export button is clicked,
 * GetValue turns the form into per-request fields: a quoted cycle list, a quoted employee list and
 * a two-entry period list. CreateReport then calls LoadData. LoadData fetches TRXTABLE through the
 * variance adapter and derives EMPTABLE, and MYDataTableNew adds TRXTABLEMY: a reshaped copy with
 * fixed descriptions, sort keys, zero placeholder lines and per-employee totals. The whole DataSet
 * goes to the template, and ExportReport streams the finished workbook to the browser. Database
 * work runs through the shared DbConn object, which Page_Load and LoadData open and close around
 * their steps.
 */
using System;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmpServService;

using Lorrerex.eSolution.Class;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayVarianceIndexCustomize : EPayrollBasePage
    {
        #region * * Declaration * *

        /// <summary>
        /// Fills TRXTABLE for LoadData. The adapter writes into DbConn's DataSet through the ref
        /// argument instead of returning a table, which is why LoadData reads the result back from
        /// DbConn.dbDataSet.
        /// </summary>
        PayHisVarianceAdapter adpPayhisVariance = new PayHisVarianceAdapter();
        /// <summary>
        /// Used by EMPSERVValidation to get the employee numbers in the selected range that have no
        /// EMPSERV record.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();

        /// <summary>
        /// Service clients are created at the point of use, in BindDDLPeriod and CreateReport. They
        /// stay null until those methods run in the current request.
        /// </summary>
        PeriodBALClient periodBAL;
        CompanyBALClient companyBAL;

        /// <summary>
        /// Reassigned at the start of every Page_Load, so event handlers that run later in the same
        /// request can pass it to the period and company clients.
        /// </summary>
        AccessToken accessToken;

        /// <summary>
        /// Holds two entries, [0] for the From period and [1] for the To period, read by index in
        /// CreateReport and LoadData. A page object lives for one request, so the list is only
        /// filled after GetValue has run earlier in the same postback.
        /// </summary>
        List<Period> sPeriodList = new List<Period>();

        /// <summary>
        /// Bounds of the login year, rebuilt in every Page_Load from the year field.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;

        string sDeptFromTo = string.Empty;

        /// <summary>
        /// GetValue appends to these with +=, so they rely on starting empty in each request.
        /// strCycle holds values joined as E','M, which SQL text later wraps in ('...'). strMonth
        /// holds the matching labels joined with a slash.
        /// </summary>
        protected string strCycle = string.Empty;
        protected string strMonth = string.Empty;
        /// <summary>
        /// Comma-and-space separated list of single-quoted employee numbers, such as 'A001',
        /// 'A002'. LoadData strips the quotes and rebuilds the list in its own form.
        /// </summary>
        protected string sEmp = string.Empty;
        /// <summary>
        /// Login period and the period before it, in yyyyMM form, both set by GetcPeriodAndpPeriod.
        /// </summary>
        private string cPeriod = string.Empty;
        private string pPeriod = string.Empty;
        /// <summary>
        /// Rebuilt in every Page_Load from the global and session settings. empddlDatabinding
        /// declares its own local Query with the same name and does not read this field.
        /// </summary>
        Query query;

        /// <summary>
        /// Login year. GetcPeriodAndpPeriod uses it to roll a January period back to December of
        /// the previous year.
        /// </summary>
        private int year = 0;

        EMSGlobal adtEmsGlobal = new EMSGlobal();
        #endregion

        #region * * Page Load * *
        /// <summary>
        /// Runs on every request, so the year, access token and query are rebuilt each time. The
        /// list binding and default selections happen only on the first GET, and postbacks keep the
        /// user's choices through view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Convert.ToInt16 throws if the login year is not numeric or does not fit in a short,
            // and it would do so before any control is bound.
            year = Convert.ToInt16(((LoginToken)HttpContext.Current.Session["LoginToken"]).Year);
            // The strings are written day/month/year and are parsed with the current culture, so
            // 31/12 only reads as a date where the day comes first.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());

            accessToken = GetAccessToken();

            query = new Query();

            query.UQuery = adtEmsGlobal.EmsGlobalQuery();
            // Both session tokens must be present. A missing entry casts to null and the property
            // read then throws.
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            query.IsHideWage = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            query.WageQuery = ReportEngine.HideWage();

            if (!Page.IsPostBack)
            {
                // BindDDLPeriod and empddlDatabinding call service clients, and the connection
                // opened here is closed again after the defaults are set.
                OpenDB();

                // Only Value is set, from the login period. BindDDLPeriod then reads this object's
                // Year to work out the previous year.
                Period period = new Period();

                period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

                // Both period lists get the same items, covering the login year and the year
                // before.
                BindDDLPeriod(ddlPeriodFrom, period);
                //define Period
                BindDDLPeriod(ddlPeriodTo, period);
                // The To list selects the login period. The From list then takes the entry just
                // before it in the order LoadbyYears returned. For example, To at index 5 gives
                // From at index 4. At index 0 the result is -1, which clears the From selection.
                ddlPeriodTo.SelectedValue = period.Value;
                ddlPeriodFrom.SelectedIndex = ddlPeriodTo.SelectedIndex - 1;

                // Fills cPeriod and pPeriod from the login period and the year field set above.
                GetcPeriodAndpPeriod();

                // Must run after the To period is selected, because the employee list is loaded
                // for ddlPeriodTo.SelectedValue.
                empddlDatabinding();
                // Starts the form with Full Month ticked, so the export works without the user
                // picking any cycles.
                CheckBoxList_AutoSelect();

                CloseDB();
            }
        }

        /// <summary>
        /// Both period handlers rebuild the employee lists. That resets the range to the first and
        /// last employee even though only the To period affects which employees are loaded.
        /// </summary>
        protected void ddlPeriodFrom_OnChange(object sender, EventArgs e)
        {
            empddlDatabinding();
        }
        protected void ddlPeriodTo_OnChange(object sender, EventArgs e)
        {
            empddlDatabinding();
        }

        /// <summary>
        /// Loads the employees for the selected To period from the EmpServ service and puts the
        /// same items in both employee lists. It selects the first and last entries so the default
        /// range covers everyone, and saves the From list in session.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal emm = new EMSGlobal();
            Query query = new Query();
            // Company filters written against EMPLOYEE columns are mapped onto EMPSERV.COMPANY,
            // because this list is drawn from EMPSERV.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            // The session's hide-wage flag is passed as WageQuery here. Page_Load instead puts
            // this flag in IsHideWage and a ReportEngine value in WageQuery.
            query.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            query.Period = ddlPeriodTo.SelectedValue;

            EmployeeBALClient adt = new EmployeeBALClient();
            EmpServBALClient EmpServ = new EmpServBALClient();
            AccessToken accessToken = GetAccessToken();

            DataTable dt = new DataTable();

            // The service returns EmpNoAndEmpName objects, which are turned into a DataTable. The
            // first column is taken as the employee number and the second as the name.
            dt = ((IList<EmpNoAndEmpName>)EmpServ.LoadEmployeeForDropdownList(query, accessToken)).ToTable();

            if (dt.Rows.Count > 0)
            {
                // Renaming by position depends on the service keeping number then name as the
                // first two columns.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";

                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> FromOptionsCollection = new List<ListItem>();
                List<ListItem> ToOptionsCollection = new List<ListItem>();

                foreach (DataRow row in dt.Rows)
                {
                    // Each ListItem gets only a Value. ListItem.Text falls back to Value, so the
                    // lists show employee numbers, and both lists hold identical items in the same
                    // order.
                    FromOptionsCollection.Add(new ListItem { Value = row["EMP_NO"].ToString().Trim() });
                    ToOptionsCollection.Add(new ListItem { Value = row["EMP_NO"].ToString().Trim() });
                }
                // Clearing before AddRange stops a period change from stacking a second copy of
                // the employees.
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                ddlFromEmployee.Items.AddRange(FromOptionsCollection.ToArray());
                ddlToEmployee.Items.AddRange(ToOptionsCollection.ToArray());

                // Stores the From items in session under PayrollEmployeeList only when the service
                // returned employees.
                if (FromOptionsCollection.Count > 0)
                    Session["PayrollEmployeeList"] = FromOptionsCollection;
            }

            // When the service returns no rows, the lists keep their previous items and this block
            // either resets the range over them or adds a blank entry.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                // Selecting the last item in the To list makes the default range span every listed
                // employee.
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // The blank item has an empty value, so GetValue builds an empty sEmp from it.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Binds the periods of two years to ddl: the year of the given period and the year before
        /// it. LoadbyYears receives both Period objects and the access token.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new PeriodBALClient();
            List<Period> periodList = new List<Period>();

            periodList.Add(period);
            periodList.Add(new Period());
            // The second entry's Year is one less than the first entry's, for example "2024" gives
            // "2023". int.Parse throws if the passed period's Year is null or not numeric.
            periodList[periodList.Count - 1].Year = (int.Parse(periodList[periodList.Count - 2].Year) - 1).ToString();

            ddl.DataSource = periodBAL.LoadbyYears(periodList.ToArray(), accessToken);
            ddl.DataBind();
        }

        /// <summary>
        /// Puts the cycle controls into Full Month mode: every cycle is selected and both lists are
        /// disabled. ckbFullMonth_CheckedChanged does the same when the box is ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            ckbFullMonth.Checked = true;

            for (int id = 0; id < ckbCycle1.Items.Count; id++)
            {
                ckbCycle1.Items[id].Selected = true;
            }
            for (int id2 = 0; id2 < ckbCycle2.Items.Count; id2++)
            {
                ckbCycle2.Items[id2].Selected = true;
            }

            // Disabled lists make the ticked Full Month box the only cycle choice, and GetValue
            // then replaces the cycle list with its fixed set.
            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;
        }

        #endregion

        #region * * Button Click * *
        /// <summary>
        /// Collects the form values first, because the export reads strCycle, sEmp and sPeriodList
        /// from fields that are only filled by GetValue.
        /// </summary>
        protected void btnNewExcel_Click(object sender, EventArgs e)
        {
            GetValue();

            // An empty strCycle means Full Month is off and no cycle is ticked. In that case the
            // user gets a prompt and no query runs.
            if (!string.IsNullOrEmpty(strCycle))
            {
                ExportReport(ReportFormat.Excel);
            }
            else
            {
                MsgBox.MsgPrompt(this, "Please Select a Pay Cycle!");
            }
        }

        #endregion

        #region * * Export Report * *

        /// <summary>
        /// Exports a report of the given reportFormat.
        /// </summary>
        /// <param name="reportFormat"></param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport returns null when there are no rows or when it has already shown an
            // error, and then nothing is written to the response.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                //Export to a stream
                using (MemoryStream stream = new MemoryStream())
                {
                    string genratedfilename = GetGenerateFilename();

                    // The sheet name ends with the To period's value, for example
                    // PAYVARIANCE_RPT_202406, and the download filename below uses the same
                    // suffix.
                    xls.SheetName = "PAYVARIANCE_RPT_" + ddlPeriodTo.SelectedItem.Value;
                    // Autofits row heights across the whole workbook so that filled cells are not
                    // clipped. The adjustment factor is 1.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(stream, TFileFormats.Xlsx);
                    // The stream is rewound after the save. BinaryWrite uses ToArray, which copies
                    // the whole buffer regardless of position.
                    stream.Position = 0;
                    // Clearing the response drops any page markup already buffered, so the body
                    // contains only the workbook bytes.
                    Response.Clear();
                    // The value of the hidden TokenValue field is sent back as the
                    // fileDownloadToken cookie together with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance_Excel_Rpt_" + ddlPeriodTo.SelectedItem.Value + ".xlsx");
                    // Content-Length comes from the stream after the save, so it matches the bytes
                    // written below.
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(stream.ToArray());
                    Response.Flush();
                    // Response.End stops the request at this point, so no page rendering follows
                    // the file. The using block still disposes the stream as the call unwinds.
                    Response.End();
                }


            }
        }

        /// <summary>
        /// Opens the template, loads the data, registers it with a FlexCelReport together with the
        /// company name and the two period labels, and runs the report into the workbook. Every
        /// failure path shows its own message and returns null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The workbook takes its layout and report tags from the template opened below.
                // The data only fills those tags when Run executes.
                XlsFile xls = new XlsFile(true);
                string genratedfilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(genratedfilename))
                {
                    // The template path is relative to the current page, so Server.MapPath turns
                    // it into a file path before FlexCel opens it.
                    xls.Open(Server.MapPath(genratedfilename));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        // A null DataSet means LoadData hit a database error and already prompted.
                        // An empty TRXTABLE returns null without a message, so the user simply
                        // gets no file.
                        if (ds != null && ds.Tables["TRXTABLE"].Rows.Count != 0)
                        {
                            companyBAL = new CompanyBALClient();
                            Company comp = new Company();
                            comp.Code = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

                            // AddTable with a DataSet registers each of its tables under its own
                            // name, so the template can use TRXTABLE, EMPTABLE and TRXTABLEMY.
                            fr.AddTable(ds);
                            // The company code comes from the session token, trimmed of trailing
                            // spaces, and the company service looks up its display name.
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(comp, accessToken));
                            List<Period> pl = sPeriodList;

                            // Both labels are built from the MonthName and Year of the Period
                            // objects that GetValue stored in sPeriodList.
                            fr.SetValue("PeriodFrom", pl[0].MonthName + " " + pl[0].Year);
                            fr.SetValue("PeriodTo", pl[1].MonthName + " " + pl[1].Year);
                            // Run fills the template in memory. The filled workbook is returned to
                            // ExportReport, which names the sheet and saves it.
                            fr.Run(xls);

                            return xls;
                        }
                        else
                        {
                            return null;
                        }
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
                // The check looks for the text OutOfMemoryException inside the message, not at the
                // exception type. A match triggers a collection and asks the user to narrow the
                // range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the DataSet for the report in DbConn.dbDataSet. It contains TRXTABLE from the
        /// variance adapter with its text columns trimmed, EMPTABLE with the distinct employees,
        /// and TRXTABLEMY added by MYDataTableNew. It returns null only when the adapter reports an
        /// error.
        /// </summary>
        private DataSet LoadData()
        {
            bool bNewCopyMethod = false;

            // The appSetting temp_table_copymethodnew equal to "1" switches on the adapter's new
            // copy method. A missing or different value keeps the default of false.
            string copyMethodKey = ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (copyMethodKey == "1") bNewCopyMethod = true;

            #region Normal

            PayhisProfileItem item = new PayhisProfileItem();
            PayhisProfileItem item1 = new PayhisProfileItem();

            List<Period> pl = sPeriodList;

            //get period
            item.PeriodFrom = pl[0].Value;
            // Both period values come from sPeriodList, so GetValue must have run in the same
            // request or the indexing throws.
            item.PeriodTo = pl[1].Value;

            // strCycle is still in its quoted E','M form and is passed on unchanged.
            item.Cycle = strCycle;
            item.Company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            // Printby is set to "E" and passed to the adapter as it stands.
            item.Printby = "E";

            OpenDB();

            // The quotes are removed, so 'A001', 'A002' becomes A001, A002. The replacements below
            // then rebuild it as A001','A002, ready to be wrapped in ('...').
            string s0 = sEmp.Replace("'", "");

            item.EmpNoFrom = s0;

            item1.EmpNoFrom = s0;
            // The second profile carries the To period as its PeriodFrom, together with the same
            // employee list. Sort 0 also picks the number-first ordering of EMPTABLE below.
            item1.PeriodFrom = pl[1].Value;
            item1.Sort = int.Parse("0");

            item.EmpNoFrom = item.EmpNoFrom.Replace(",", "','").Replace(" ", "");
            item1.EmpNoFrom = item1.EmpNoFrom.Replace(",", "','").Replace(" ", "");
            // Fills TRXTABLE in DbConn.dbDataSet. The table name given here is the one every later
            // lookup in this method and in MYDataTableNew uses.
            adpPayhisVariance.OpenTrxTableByEmpNO_Andrew_SOLRIVAN(ref DbConn, false, item, item1, "TRXTABLE", bNewCopyMethod);

            // An error reported by the adapter stops the build here. CreateReport sees the null
            // and returns without opening the report.
            if (DbConn.ErrMsg != "")
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                return null;
            }
            else
            {
                #region * * payhisTable * *
                // Every non-null string cell is trimmed in place. Without this, padded values such
                // as "A001 " would appear as separate employees in the distinct EMPTABLE and would
                // not match trimmed keys later on.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["TRXTABLE"].Rows)
                {
                    foreach (DataColumn dc in DbConn.dbDataSet.Tables["TRXTABLE"].Columns)
                    {
                        if ((dc.DataType == typeof(string)))
                        {
                            Object oValue = dr[dc];
                            if (!(Convert.IsDBNull(oValue) || oValue == null))
                            {
                                dr[dc] = oValue.ToString().Trim();
                            }
                        }
                    }
                }
                #endregion

                #region * * empTable * *
                // ToTable(true, ...) keeps one row for each distinct pair of EMPNO and EMP_NAME.
                // This gives MYDataTableNew the list of employees it loops over.
                DataTable dt = DbConn.dbDataSet.Tables["TRXTABLE"].DefaultView.ToTable(true,
                                                                                                            new string[] { "EMPNO", "EMP_NAME" });

                DataView dvSort = dt.DefaultView;

                // item1.Sort was set to 0 above, so the employees are ordered by number and then
                // by name.
                dvSort.Sort = ((item1.Sort == 1) ? "EMP_NAME,EMPNO" : "EMPNO,EMP_NAME");

                DataTable dtNew = dvSort.ToTable();
                dtNew.TableName = "EMPTABLE";

                // EMPTABLE joins the same DataSet, which makes it available to the template as
                // well as to MYDataTableNew.
                DbConn.dbDataSet.Tables.Add(dtNew);

                int r, r1;
                r = DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count;
                r1 = DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count;
                #endregion

                // The returned DataSet is not used here. MYDataTableNew adds TRXTABLEMY to
                // DbConn.dbDataSet itself, and that DataSet is returned below.
                MYDataTableNew(DbConn.dbDataSet.Tables["TRXTABLE"],
                               DbConn.dbDataSet.Tables["EMPTABLE"],
                               pl[0].Value,
                               pl[1].Value,
                               strCycle);

                // The connection stays open until MYDataTableNew has finished, because it runs its
                // own EMPLOYEE and P_HTRX queries through DbConn.
                CloseDB();

                return DbConn.dbDataSet;
            }

            #endregion
        }

        #endregion

        #region * * Validation * *
        /// <summary>
        /// Turns the form into the fields the export reads: strCycle and strMonth from the ticked
        /// cycles, sEmp from the employee range, and sPeriodList from the two period lists. It also
        /// copies the query code into session.
        /// </summary>
        protected void GetValue()
        {
            string s = "";

            for (int id1 = 0; id1 < ckbCycle1.Items.Count; id1++)
            {
                if (ckbCycle1.Items[id1].Selected)
                {
                    // Each ticked value gets "','" appended. For example, E and M give E','M',',
                    // and the trailing three characters are cut off below.
                    s = ckbCycle1.Items[id1].Value.ToString() + "','";
                    strCycle += s;
                    strMonth += ckbCycle1.Items[id1].Text.ToString() + "/";
                }
            }
            for (int id2 = 0; id2 < ckbCycle2.Items.Count; id2++)
            {
                if (ckbCycle2.Items[id2].Selected)
                {
                    s = ckbCycle2.Items[id2].Value.ToString() + "','";
                    strCycle += s;
                    strMonth += ckbCycle2.Items[id2].Text.ToString() + "/";
                }
            }

            // Drops the trailing slash, so "Jan/Feb/" becomes "Jan/Feb".
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            // Cutting the last three characters turns E','M',' into E','M. A single value such as
            // E',' (length 4) becomes E.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full Month replaces whatever the cycle lists produced with the fixed nine-value set
            // and the label Full Month.
            if (ckbFullMonth.Checked)
            {
                strCycle = "E','M','S','B','1','2','3','4','5";
                strMonth = "Full Month";
            }

            GetcPeriodAndpPeriod();

            // The range is walked from the lower selected index to the higher one, so picking the
            // To employee above the From employee still gives the same set.
            if (ddlFromEmployee.SelectedIndex <= ddlToEmployee.SelectedIndex)
            {
                for (int i = ddlFromEmployee.SelectedIndex; i <= ddlToEmployee.SelectedIndex; i++)
                {
                    // Each value is wrapped in single quotes, with embedded quotes doubled. The
                    // blank placeholder item adds nothing.
                    sEmp += @"" + ((!string.IsNullOrEmpty(ddlFromEmployee.Items[i].Value)) ?
                        "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "") + @"";
                    // Items are separated with a comma and a space, but none follows the last one.
                    // For example, indexes 0 to 2 over A001, A002 and A003 give 'A001', 'A002',
                    // 'A003'.
                    sEmp += @"" + ((i == ddlToEmployee.SelectedIndex) ? "" : ", ") + @"";
                }
            }
            else
            {
                for (int i = ddlToEmployee.SelectedIndex; i <= ddlFromEmployee.SelectedIndex; i++)
                {
                    sEmp += @"" + ((!string.IsNullOrEmpty(ddlToEmployee.Items[i].Value)) ?
                        "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "") + @"";
                    sEmp += @"" + ((i == ddlFromEmployee.SelectedIndex) ? "" : ", ") + @"";
                }
            }

            // The two Period objects carry only Value: [0] is the From period and [1] is the To
            // period. CreateReport and LoadData read them by these indexes.
            List<Period> pl = new List<Period>();
            pl.Add(new Period());
            pl[pl.Count - 1].Value = ddlPeriodFrom.SelectedItem.Value;
            pl.Add(new Period());
            pl[pl.Count - 1].Value = ddlPeriodTo.SelectedItem.Value;
            sPeriodList = pl;
            // Copies EPayrollSession.QueryCode into the session entry QuerySelection.
            Session["QuerySelection"] = EPayrollSession.QueryCode;

        }

        #endregion

        #region * * Common Function * *
        /// <summary>
        /// The template path is fixed and relative to the page folder. CreateReport maps it with
        /// Server.MapPath before opening it.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../CustomizeReport/Template/PayVarianceSOLRIVAN.xlsx";
        }

        /// <summary>
        /// Asks the payroll adapter for employees in the selected range and To period that have no
        /// EMPSERV record. A non-empty answer shows a warning that lists them and returns 1.
        /// Otherwise the method closes the connection and returns 0.
        /// </summary>
        int EMPSERVValidation()
        {
            OpenDB();
            string empno = adpPayRoll.GetEMPSERV(ref DbConn,
                                                                ddlPeriodTo.SelectedValue,
                                                                ddlFromEmployee.SelectedValue.Trim(),
                                                                ddlToEmployee.SelectedValue.Trim());

            // GetEMPSERV returns an empty string when no employee is missing.
            if (empno != string.Empty)
            {
                string sMessage = "Employee[s] is missing in EMPSERV.</br> " + 
                    "Please contact support for assistance.</br>Emp no:" + empno;
                MsgBoxPayroll(Page, MessageIcon.Warning, sMessage, false, null);
                return 1;
            }
            CloseDB();
            return 0;
        }
        /// <summary>
        /// Ticking Full Month selects and locks every cycle. Unticking clears and unlocks them, so
        /// the user must pick at least one cycle before the export will run.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked == true)
            {
                for (int id = 0; id < ckbCycle1.Items.Count; id++)
                {
                    ckbCycle1.Items[id].Selected = true;
                }
                for (int id2 = 0; id2 < ckbCycle2.Items.Count; id2++)
                {
                    ckbCycle2.Items[id2].Selected = true;
                }

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                // All cycles are cleared, not just unlocked. An export straight after unticking
                // therefore gets an empty strCycle and the pay cycle prompt.
                for (int id = 0; id < ckbCycle1.Items.Count; id++)
                {
                    ckbCycle1.Items[id].Selected = false;
                }
                for (int id2 = 0; id2 < ckbCycle2.Items.Count; id2++)
                {
                    ckbCycle2.Items[id2].Selected = false;
                }

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Sets cPeriod from the login session period and pPeriod to the period before it. The
        /// period text must be at least six characters long for the month check.
        /// </summary>
        protected void GetcPeriodAndpPeriod()
        {
            cPeriod = LoginSession.Period;

            // Characters 4–5 hold the month. "202401" with a login year of 2024 gives "202312",
            // and "202407" gives 202406 by subtracting one from the number.
            if (cPeriod.Substring(4, 2) == "01")
            {
                pPeriod = (year - 1).ToString() + "12";
            }
            else
            {
                pPeriod = (Convert.ToInt32(cPeriod) - 1).ToString();
            }
        }

        /// <summary>
        /// Report format passed by btnNewExcel_Click to ExportReport. The button passes Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Takes the adapter's rows and produces TRXTABLEMY, one line per employee and pay code.
        /// The first pass copies each transaction with a fixed description and sort key. The second
        /// pass, per employee, adds zero lines for missing statutory codes, an employer EPFVOL line
        /// from P_HTRX, and the TOTAL lines. It returns null, adding nothing, when dtCurrent is
        /// empty.
        /// </summary>
        protected DataSet MYDataTableNew(DataTable dtCurrent, DataTable dtEmp, string sPeriodFrom, string sPeriodTo, string sCycle)
        {
            if (dtCurrent.Rows.Count > 0)
            {
                string s = string.Empty;
                DataTable dtMy = new DataTable();
                DataRow drNew = null;
                dtMy.Clear();
                double minus = 0;

                // The later lookups read AMOUNT1, AMOUNT2 and VARIANCES by ordinal 9, 10 and 11.
                // Adding or reordering columns before them would shift those reads.
                dtMy.Columns.Add("EMPNO", typeof(String));
                dtMy.Columns.Add("EMP_NAME", typeof(String));
                dtMy.Columns.Add("COSTCODE", typeof(String));
                dtMy.Columns.Add("COSTNAME", typeof(String));
                dtMy.Columns.Add("CATEGORY", typeof(String));
                dtMy.Columns.Add("HIRED_DATE", typeof(DateTime));
                dtMy.Columns.Add("RESIGN_DATE", typeof(DateTime));
                dtMy.Columns.Add("PAYCODE", typeof(String));
                dtMy.Columns.Add("CODEDESCR", typeof(String));
                dtMy.Columns.Add("AMOUNT1", typeof(Double));
                dtMy.Columns.Add("AMOUNT2", typeof(Double));
                dtMy.Columns.Add("VARIANCES", typeof(Double));
                dtMy.Columns.Add("INTSORT", typeof(int));

                string cEmpNo = string.Empty;

                // First pass: one output row for each transaction row, in input order.
                for (int i = 0; i < dtCurrent.Rows.Count; i++)
                {
                    // Rows with EIS_WAGE, EPF_WAGE or SOCSO_WAGE are skipped. They stay in
                    // TRXTABLE but never reach TRXTABLEMY.
                    if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "EIS_WAGE" && 
                        dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "EPF_WAGE" && 
                        dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() != "SOCSO_WAGE")
                    {
                        drNew = dtMy.NewRow();

                        // The employee's cost centre, category and dates are fetched once for
                        // every transaction row. The cost-centre name comes from the CODE table
                        // under category CST.
                        s = "SELECT EMP_NO,EMP_NAME,COST_CENTRE_CODE, (SELECT [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = COST_CENTRE_CODE) AS COST_CENTRE_NAME,HIRED_DATE, TERMINATION_STATUS, TERMINATION_DATE, CATEGORY_CODE FROM EMPLOYEE WHERE EMP_NO = '" + dtCurrent.Rows[i]["EMPNO"].ToString().Trim().Replace("'", "''") + "'";
                        bool T = DbConn.OpenTable(s, false, "EmpDetails");
                        if (!T) ErrMsg = DbConn.ErrMsg;

                        drNew["EMPNO"] = dtCurrent.Rows[i]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtCurrent.Rows[i]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = dtCurrent.Rows[i]["PAYCODE"].ToString().Trim();
                        drNew["AMOUNT1"] = dtCurrent.Rows[i]["AMOUNT1"];
                        drNew["AMOUNT2"] = dtCurrent.Rows[i]["AMOUNT2"];

                        // A blank variance leaves the column null. Otherwise the sign is flipped
                        // and the value rounded to two places, so 25 becomes -25 and -150.5
                        // becomes 150.5.
                        if (!string.IsNullOrEmpty(dtCurrent.Rows[i]["VARIANCES"].ToString()))
                        {
                            minus = Convert.ToDouble(dtCurrent.Rows[i]["VARIANCES"].ToString());
                            minus *= -1;
                            drNew["VARIANCES"] = Math.Round(minus, 2);
                        }

                        // Employee details are filled only when EMPLOYEE returned a row. Otherwise
                        // the cost, category and date columns stay null.
                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            // Dates are set only when the source text is not blank. They are
                            // parsed and then formatted as dd/MM/yyyy before being stored in the
                            // DateTime column.
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        if (i == 0)
                        {
                            cEmpNo = dtCurrent.Rows[i]["EMPNO"].ToString().Trim();
                        }

                        // Known pay codes get fixed labels and sort keys: 100–102 for pay lines,
                        // 111–115 for employee deductions, 121–125 for employer contributions, and
                        // 131–135 for totals. The final sort by INTSORT places them in that order
                        // within each employee.
                        if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                        {
                            drNew["CODEDESCR"] = "Basic Pay";
                            drNew["INTSORT"] = 100;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                        {
                            drNew["CODEDESCR"] = "Gross Pay";
                            drNew["INTSORT"] = 101;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                        {
                            drNew["CODEDESCR"] = "Net Pay";
                            drNew["INTSORT"] = 102;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "PCB")
                        {
                            drNew["CODEDESCR"] = "Employee Income Tax";
                            drNew["INTSORT"] = 111;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EPF_E")
                        {
                            drNew["CODEDESCR"] = "Employee EPF";
                            drNew["INTSORT"] = 112;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EPFVOL_EMP")
                        {
                            drNew["CODEDESCR"] = "Employee EPF VOL";
                            drNew["INTSORT"] = 113;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "SOCSO_E")
                        {
                            drNew["CODEDESCR"] = "Employee SOCSO";
                            drNew["INTSORT"] = 114;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EIS_E")
                        {
                            drNew["CODEDESCR"] = "Employee EIS";
                            drNew["INTSORT"] = 115;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EPF_R")
                        {
                            drNew["CODEDESCR"] = "Employer EPF";
                            drNew["INTSORT"] = 121;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EPFVOL_R")
                        {
                            drNew["CODEDESCR"] = "Employer EPF VOL";
                            drNew["INTSORT"] = 122;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "SOCSO_R")
                        {
                            drNew["CODEDESCR"] = "Employer SOCSO";
                            drNew["INTSORT"] = 123;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "EIS_R")
                        {
                            drNew["CODEDESCR"] = "Employer EIS";
                            drNew["INTSORT"] = 124;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "HRD")
                        {
                            drNew["CODEDESCR"] = "Employer Levy";
                            drNew["INTSORT"] = 125;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_PCB")
                        {
                            drNew["CODEDESCR"] = "Total Income Tax";
                            drNew["INTSORT"] = 131;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_EPF")
                        {
                            drNew["CODEDESCR"] = "Total EPF";
                            drNew["INTSORT"] = 132;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_SOCSO")
                        {
                            drNew["CODEDESCR"] = "Total SOCSO";
                            drNew["INTSORT"] = 133;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_EIS")
                        {
                            drNew["CODEDESCR"] = "Total EIS";
                            drNew["INTSORT"] = 134;
                        }
                        else if (dtCurrent.Rows[i]["PAYCODE"].ToString().Trim() == "TOTAL_HRD")
                        {
                            drNew["CODEDESCR"] = "Total Levy";
                            drNew["INTSORT"] = 135;
                        }
                        else
                        {
                            // Any other pay code keeps the description and sort key that came with
                            // it in TRXTABLE.
                            drNew["CODEDESCR"] = dtCurrent.Rows[i]["CODEDESCR"].ToString().Trim();
                            drNew["INTSORT"] = dtCurrent.Rows[i]["INTSORT"];
                        }

                        dtMy.Rows.Add(drNew);
                        // Dropping EmpDetails after each row means the next row's lookup reads
                        // only that row's employee. Rows skipped by the wage-code filter never
                        // open it.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["EmpDetails"]);
                    }
                }

                // Second pass: for each distinct employee, fill in missing statutory lines and
                // build the totals from what the first pass produced.
                for (int dr = 0; dr < dtEmp.Rows.Count; dr++)
                {
                    DataRow[] drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "'");

                    s = "SELECT EMP_NO,EMP_NAME,COST_CENTRE_CODE, (SELECT [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = COST_CENTRE_CODE) AS COST_CENTRE_NAME,HIRED_DATE, TERMINATION_STATUS, TERMINATION_DATE, CATEGORY_CODE FROM EMPLOYEE WHERE EMP_NO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim().Replace("'", "''") + "'";
                    // EmpDetails is opened again here and is removed at the end of each pass, so
                    // the next OpenTable can reuse the same table name.
                    bool T = DbConn.OpenTable(s, false, "EmpDetails");
                    if (!T) ErrMsg = DbConn.ErrMsg;

                    // The accumulators start at zero for each employee, so a code that is missing
                    // adds nothing to its total.
                    double TaxFrom = 0;
                    double TaxTo = 0;
                    double TaxVar = 0;

                    double EpfeFrom = 0;
                    double EpfeTo = 0;
                    double EpfeVar = 0;

                    double SocsoeFrom = 0;
                    double SocsoeTo = 0;
                    double SocsoeVar = 0;

                    double EiseFrom = 0;
                    double EiseTo = 0;
                    double EiseVar = 0;

                    double EpferFrom = 0;
                    double EpferTo = 0;
                    double EpferVar = 0;

                    double SocsoerFrom = 0;
                    double SocsoerTo = 0;
                    double SocsoerVar = 0;

                    double EiserFrom = 0;
                    double EiserTo = 0;
                    double EiserVar = 0;

                    double HrdFrom = 0;
                    double HrdTo = 0;
                    double HrdVar = 0;

                    double TaxErFrom = 0;
                    double TaxErTo = 0;
                    double TaxErVar = 0;

                    double TaxEwFrom = 0;
                    double TaxEwTo = 0;
                    double TaxEwVar = 0;

                    // A missing PCB line gets a zero placeholder row. An existing one has its
                    // three figures read as they are, with no sign change.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'PCB'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "PCB";
                        drNew["CODEDESCR"] = "Employee Income Tax";
                        drNew["INTSORT"] = 111;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        // Placeholder rows carry zeros rather than nulls, so the template shows 0
                        // for codes the employee did not have.
                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        TaxFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        TaxTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        TaxVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                    }
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EPF_E'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EPF_E";
                        drNew["CODEDESCR"] = "Employee EPF";
                        drNew["INTSORT"] = 112;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        // The employee EPF figures are turned positive, so -440 is read as 440.
                        // The same is done for EPF_R, SOCSO, EIS and HRD, while PCB, CP38 and CP39
                        // keep their signs.
                        EpfeFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if(EpfeFrom < 0)
                            EpfeFrom *= -1;

                        EpfeTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (EpfeTo < 0)
                            EpfeTo *= -1;

                        EpfeVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (EpfeVar < 0)
                            EpfeVar *= -1;
                    }
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EPF_R'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EPF_R";
                        drNew["CODEDESCR"] = "Employer EPF";
                        drNew["INTSORT"] = 121;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        EpferFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (EpferFrom < 0)
                            EpferFrom *= -1;

                        EpferTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (EpferTo < 0)
                            EpferTo *= -1;

                        EpferVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (EpferVar < 0)
                            EpferVar *= -1;
                    }

                    // The first pass labels employee voluntary EPF as EPFVOL_EMP. When present,
                    // its amounts are added to the employee parts of TOTAL_EPF.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EPFVOL_EMP'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EPFVOL_EMP";
                        drNew["CODEDESCR"] = "Employee EPF VOL";
                        drNew["INTSORT"] = 113;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        // Math.Abs is applied here as well. EPF_E 440 with EPFVOL_EMP 100 gives an
                        // employee EPF figure of 540 for each column.
                        EpfeFrom += Math.Abs(Convert.ToDouble(drSearch[0][9].ToString().Trim()));
                        EpfeTo += Math.Abs(Convert.ToDouble(drSearch[0][10].ToString().Trim()));
                        EpfeVar += Math.Abs(Convert.ToDouble(drSearch[0][11].ToString().Trim()));
                    }

                    // When there is no EPFVOL_R line, the employer amount is summed from AMT_ER on
                    // the employee's EPFVOL_EMP rows in P_HTRX, once for each period. When the
                    // line exists, nothing is done here. Either way the figures are not added to
                    // TOTAL_EPF.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EPFVOL_R'");
                    if (drSearch.Length == 0)
                    {
                        // The period goes in as an unquoted number and the cycle list is wrapped
                        // in ('...'), for example PERIOD = 202406 AND CYCLE IN ('E','M').
                        s = "SELECT SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PAYCODE = 'EPFVOL_EMP' AND PERIOD = " + sPeriodFrom + " AND EMPCODE = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim().Replace("'", "''") + "' AND CYCLE IN ('" + sCycle + "')";
                        T = DbConn.OpenTable(s, false, "EPFVOLR_FROM");
                        if (!T) ErrMsg = DbConn.ErrMsg;

                        s = "SELECT SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PAYCODE = 'EPFVOL_EMP' AND PERIOD = " + sPeriodTo + " AND EMPCODE = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim().Replace("'", "''") + "' AND CYCLE IN ('" + sCycle + "')";
                        T = DbConn.OpenTable(s, false, "EPFVOLR_TO");
                        if (!T) ErrMsg = DbConn.ErrMsg;
                            
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EPFVOL_R";
                        drNew["CODEDESCR"] = "Employer EPF VOL";
                        drNew["INTSORT"] = 122;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        double d1 = 0;
                        double d2 = 0;

                        // SUM over no rows gives a single NULL row. Its empty text leaves d1 at 0,
                        // and the same holds for d2 below.
                        if (DbConn.dbDataSet.Tables["EPFVOLR_FROM"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EPFVOLR_FROM"].Rows[0];
                            if (!string.IsNullOrEmpty(ddr["AMT_ER"].ToString().Trim()))
                            {
                                d1 = Convert.ToDouble(ddr["AMT_ER"].ToString().Trim());
                            }
                        }

                        if (DbConn.dbDataSet.Tables["EPFVOLR_TO"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EPFVOLR_TO"].Rows[0];
                            if (!string.IsNullOrEmpty(ddr["AMT_ER"].ToString().Trim()))
                            {
                                d2 = Convert.ToDouble(ddr["AMT_ER"].ToString().Trim());
                            }
                        }

                        drNew["AMOUNT1"] = d1;
                        drNew["AMOUNT2"] = d2;
                        // The variance is To minus From. For example, d1 0 and d2 120 give 120.
                        drNew["VARIANCES"] = d2 - d1;
                        dtMy.Rows.Add(drNew);
                        // Both temporary tables are removed so that the next employee's OpenTable
                        // calls can create them again under the same names.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["EPFVOLR_FROM"]);
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["EPFVOLR_TO"]);
                    }

                    // SOCSO_E, SOCSO_R, EIS_E, EIS_R and HRD follow the EPF pattern: a zero
                    // placeholder row if the code is missing, otherwise the three figures made
                    // positive for the totals.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'SOCSO_E'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "SOCSO_E";
                        drNew["CODEDESCR"] = "Employee SOCSO";
                        drNew["INTSORT"] = 114;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        SocsoeFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (SocsoeFrom < 0)
                            SocsoeFrom *= -1;

                        SocsoeTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (SocsoeTo < 0)
                            SocsoeTo *= -1;

                        SocsoeVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (SocsoeVar < 0)
                            SocsoeVar *= -1;
                    }
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'SOCSO_R'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "SOCSO_R";
                        drNew["CODEDESCR"] = "Employer SOCSO";
                        drNew["INTSORT"] = 123;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        SocsoerFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (SocsoerFrom < 0)
                            SocsoerFrom *= -1;

                        SocsoerTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (SocsoerTo < 0)
                            SocsoerTo *= -1;

                        SocsoerVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (SocsoerVar < 0)
                            SocsoerVar *= -1;
                    }

                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EIS_E'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EIS_E";
                        drNew["CODEDESCR"] = "Employee EIS";
                        drNew["INTSORT"] = 115;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        EiseFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (EiseFrom < 0)
                            EiseFrom *= -1;

                        EiseTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (EiseTo < 0)
                            EiseTo *= -1;

                        EiseVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (EiseVar < 0)
                            EiseVar *= -1;
                    }

                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'EIS_R'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "EIS_R";
                        drNew["CODEDESCR"] = "Employer EIS";
                        drNew["INTSORT"] = 124;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        EiserFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (EiserFrom < 0)
                            EiserFrom *= -1;

                        EiserTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (EiserTo < 0)
                            EiserTo *= -1;

                        EiserVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (EiserVar < 0)
                            EiserVar *= -1;
                    }

                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'HRD'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "HRD";
                        drNew["CODEDESCR"] = "Employer Levy";
                        drNew["INTSORT"] = 125;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        drNew["AMOUNT1"] = 0;
                        drNew["AMOUNT2"] = 0;
                        drNew["VARIANCES"] = 0;
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        HrdFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        if (HrdFrom < 0)
                            HrdFrom *= -1;

                        HrdTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        if (HrdTo < 0)
                            HrdTo *= -1;

                        HrdVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        if (HrdVar < 0)
                            HrdVar *= -1;
                    }

                    // CP38 and CP39 get no placeholder rows. When present, their signed figures
                    // are added into TOTAL_PCB.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'CP38'");
                    if (drSearch.Length != 0)
                    {
                        TaxErFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        TaxErTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        TaxErVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        
                    }
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'CP39'");
                    if (drSearch.Length != 0)
                    {
                        TaxEwFrom = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        TaxEwTo = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        TaxEwVar = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                    }

                    // TOTAL_PCB is appended for every employee with no lookup for an existing row,
                    // unlike the EPF, SOCSO and EIS totals below.
                    drNew = dtMy.NewRow();

                    drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                    drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                    drNew["PAYCODE"] = "TOTAL_PCB";
                    drNew["CODEDESCR"] = "Total Income Tax";
                    drNew["INTSORT"] = 131;

                    if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                    {
                        DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                        drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                        drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                        drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                        if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                        {
                            DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                            drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                        }
                        if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                        {
                            DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                            drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                        }
                    }

                    // Each column is PCB plus CP38 plus CP39. For example, PCB 300/320/20 with
                    // CP38 50/50/0 and no CP39 gives 350/370/20.
                    drNew["AMOUNT1"] = TaxFrom + TaxErFrom + TaxEwFrom;
                    drNew["AMOUNT2"] = TaxTo + TaxErTo + TaxEwTo;
                    drNew["VARIANCES"] = TaxVar + TaxErVar + TaxEwVar;

                    dtMy.Rows.Add(drNew);

                    // TOTAL_EPF is added only when the first pass did not already bring one in
                    // from TRXTABLE. The SOCSO and EIS totals below follow the same rule.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'TOTAL_EPF'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "TOTAL_EPF";
                        drNew["CODEDESCR"] = "Total EPF";
                        drNew["INTSORT"] = 132;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        // Employer plus employee EPF, rounded to two places. For example, EPF_R
                        // 520 with employee EPF 540 gives 1060.
                        drNew["AMOUNT1"] = Math.Round((EpferFrom + EpfeFrom), 2);
                        drNew["AMOUNT2"] = Math.Round((EpferTo + EpfeTo), 2);
                        drNew["VARIANCES"] = Math.Round((EpferVar + EpfeVar), 2);
                        dtMy.Rows.Add(drNew);
                    }

                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'TOTAL_SOCSO'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "TOTAL_SOCSO";
                        drNew["CODEDESCR"] = "Total SOCSO";
                        drNew["INTSORT"] = 133;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        // Employer plus employee SOCSO, using the positive figures gathered above
                        // and rounded to two places.
                        drNew["AMOUNT1"] = Math.Round((SocsoerFrom + SocsoeFrom), 2);
                        drNew["AMOUNT2"] = Math.Round((SocsoerTo + SocsoeTo), 2);
                        drNew["VARIANCES"] = Math.Round((SocsoerVar + SocsoeVar), 2);
                        dtMy.Rows.Add(drNew);
                    }


                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'TOTAL_EIS'");
                    if (drSearch.Length == 0)
                    {
                        drNew = dtMy.NewRow();

                        drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                        drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                        drNew["PAYCODE"] = "TOTAL_EIS";
                        drNew["CODEDESCR"] = "Total EIS";
                        drNew["INTSORT"] = 134;

                        if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                        {
                            DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                            drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                            drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                            drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                                drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                            {
                                DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                                drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                            }
                        }

                        // Employer plus employee EIS, using the positive figures gathered above
                        // and rounded to two places.
                        drNew["AMOUNT1"] = Math.Round((EiserFrom + EiseFrom), 2);
                        drNew["AMOUNT2"] = Math.Round((EiserTo + EiseTo), 2);
                        drNew["VARIANCES"] = Math.Round((EiserVar + EiseVar), 2);
                        dtMy.Rows.Add(drNew);
                    }

                    // Only an HRD row with a non-zero amount in either period counts here. The
                    // zero placeholder added earlier never matches.
                    drSearch = dtMy.Select("EMPNO = '" + dtEmp.Rows[dr]["EMPNO"].ToString().Trim() + "' AND PAYCODE = 'HRD' AND (AMOUNT1 <> 0 OR AMOUNT2 <> 0)");
                    drNew = dtMy.NewRow();

                    drNew["EMPNO"] = dtEmp.Rows[dr]["EMPNO"].ToString().Trim();
                    drNew["EMP_NAME"] = dtEmp.Rows[dr]["EMP_NAME"].ToString().Trim();
                    drNew["PAYCODE"] = "TOTAL_HRD";
                    drNew["CODEDESCR"] = "Total Levy";
                    drNew["INTSORT"] = 135;

                    if (DbConn.dbDataSet.Tables["EmpDetails"].Rows.Count > 0)
                    {
                        DataRow ddr = DbConn.dbDataSet.Tables["EmpDetails"].Rows[0];

                        drNew["COSTCODE"] = ddr["COST_CENTRE_CODE"].ToString().Trim();
                        drNew["COSTNAME"] = ddr["COST_CENTRE_NAME"].ToString().Trim();
                        drNew["CATEGORY"] = ddr["CATEGORY_CODE"].ToString().Trim();
                        if (!string.IsNullOrEmpty(ddr["HIRED_DATE"].ToString().Trim()))
                        {
                            DateTime T1 = Convert.ToDateTime(ddr["HIRED_DATE"].ToString().Trim());
                            drNew["HIRED_DATE"] = T1.ToString("dd/MM/yyyy");
                        }
                        if (!string.IsNullOrEmpty(ddr["TERMINATION_DATE"].ToString().Trim()))
                        {
                            DateTime T1 = Convert.ToDateTime(ddr["TERMINATION_DATE"].ToString().Trim());
                            drNew["RESIGN_DATE"] = T1.ToString("dd/MM/yyyy");
                        }
                    }

                    // When such an HRD row exists, the else branch copies its amounts into
                    // TOTAL_HRD.
                    if (drSearch.Length == 0)
                    {
                        // Without a qualifying HRD row, the figures gathered earlier are used.
                        // They stay at zero when HRD was only added as a placeholder.
                        drNew["AMOUNT1"] = Math.Round(HrdFrom, 2);
                        drNew["AMOUNT2"] = Math.Round(HrdTo, 2);
                        drNew["VARIANCES"] = Math.Round(HrdVar, 2);
                        dtMy.Rows.Add(drNew);
                    }
                    else
                    {
                        drNew["AMOUNT1"] = Convert.ToDouble(drSearch[0][9].ToString().Trim());
                        drNew["AMOUNT2"] = Convert.ToDouble(drSearch[0][10].ToString().Trim());
                        drNew["VARIANCES"] = Convert.ToDouble(drSearch[0][11].ToString().Trim());
                        dtMy.Rows.Add(drNew);
                    }
                    // EmpDetails was opened once for this employee and served every row added
                    // above. It is removed so the next employee can reopen it under the same name.
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["EmpDetails"]);
                }

                // Sorting by employee and then INTSORT groups each employee's lines and orders
                // them by the sort keys set above. The new lines are appended after the first-pass
                // rows, so this sort is what places them.
                DataView dvSort = dtMy.DefaultView;

                dvSort.Sort = "EMPNO,EMP_NAME,INTSORT";

                dtMy = dvSort.ToTable();
                dtMy.TableName = "TRXTABLEMY";

                // TRXTABLEMY is added to the same DataSet as TRXTABLE and EMPTABLE, which is the
                // set LoadData returns to CreateReport.
                DbConn.dbDataSet.Tables.Add(dtMy);

                return DbConn.dbDataSet;
            }
            else
            {
                // With no input rows nothing is added, and LoadData still returns the DataSet.
                // CreateReport then stops on the empty TRXTABLE.
                return null;
            }
        }
        #endregion
    }
}
