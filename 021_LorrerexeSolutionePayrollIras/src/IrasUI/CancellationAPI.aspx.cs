/*
 * Shows IRAS API submissions already made for the logged-in year and company, and lets the user
 * cancel chosen employees from one submission. Page_Load fills gvSubmitted. Clicking a row's edit
 * button parses that submission's stored JSON into a list of Ir8aSummary rows, keeps the list in
 * Session, and keeps the record ID, document indicator and revision in ViewState. The paging
 * buttons, the page drop-down and the search box all slice that Session list using counters that
 * GetPage derives from ViewState, and the search text is reapplied on every page move. Saving
 * pairs the checked employee numbers on the visible page with the stored record ID and sends them
 * to CancelSubmittedData inside a database transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class CancellationAPI : EPayrollBasePage
    {
        //variables for paging
        int rowcount = 0;               //number of rows in table
        /// <summary>
        /// A page size of 10 applies in btnEdit_Click and btnSearch_Click; MoveRecord and the
        /// drop-down handler overwrite it with 8 before paging.
        /// </summary>
        int psize = 10;                 //number of records per page
        int pstart = 0;                 //position of table to start retrieving
        int pend = 0;                   //position of table to end retrieving
        int pcount = 0;                 //number of pages
        /// <summary>
        /// One-based current page number. The fields reset on every request, so this value survives
        /// postbacks only through ViewState["startcount"].
        /// </summary>
        int startcount = 1;             //start of pagecount
        int intCurIndex = 0;            //useful in moving records

        #region Page Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // Years below 2022 only get the warning: the return skips both the grid load and the
            // alert box call at the end.
            if (Convert.ToInt32(LoginSession.Year) < 2022)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "This feature only support 2023 assessment onward.");
                return;
            }

            if (!IsPostBack)
            {
                GetData();
            }

            JqueryAlertBox(MessageIcon.Warning);
        }

        /// <summary>
        /// Formats a date for grid display. Null, DBNull, the default DateTime, and any date whose
        /// short-date text is "01/01/1900" under the current culture all render as an empty string.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// Maps the one-letter document indicator after trimming: O, A and R become Original,
        /// Amendment and Revision. Other values come back untrimmed as they are, and null or DBNull
        /// gives an empty string.
        /// </summary>
        public string GetDocumentType(object value)
        {
            if (value == DBNull.Value || value == null)
                return "";
            else if (value.ToString().Trim() == "O")
                return "Original";
            else if (value.ToString().Trim() == "A")
                return "Amendment";
            else if (value.ToString().Trim() == "R")
                return "Revision";
            else
                return value.ToString();
        }

        /// <summary>
        /// Treats a missing or blank value as active and returns "Y". Any other value is returned
        /// untrimmed, so " N " stays " N ".
        /// </summary>
        public string CheckActive(object value)
        {
            if(value == DBNull.Value || value == null)
                return "Y";
            else if (value.ToString().Trim() == "")
                return "Y";
            else
                return value.ToString();
        }

        protected void GetData()
        {
            IrasApiAdapter adapter = new IrasApiAdapter();
            IrasApi bo = new IrasApi();

            bo.YEAR = LoginSession.Year;
            // The three indicators O, A and R are held in one string joined by quote-comma-quote
            // and passed as a single DOCUMENT_IND value.
            bo.DOCUMENT_IND = "O','A','R";
            bo.COMPANY_CODE = PayrollSession.sCompanyCode;
            bo.USERID = PayrollSession.sUserId;
            bo.apiLog.STATUS = "Pass";

            AccessToken accesstoken = GetAccessToken();

            OpenDB();
            DataTable dt = adapter.GetSubmittedData(bo, DbConn);
            dt.AcceptChanges();
            CloseDB();

            // A null or empty result leaves gvSubmitted without a new data source.
            if (dt != null && dt.Rows.Count > 0)
            {
                gvSubmitted.DataSource = dt;
                gvSubmitted.DataBind();
            }
            
            // Saving and all detail paging controls stay disabled until a submission is picked
            // through btnEdit_Click and its details are bound.
            btnSave.Enabled = false;
            btnPreviousNPO.Enabled = false;
            btnFirstNPO.Enabled = false;
            btnNextNPO.Enabled = false;
            btnLastNPO.Enabled = false;
            ddlNextPageNo.Enabled = false;
        }

        /// <summary>
        /// Derives the page count and the zero-based start offset from the stored row count, psize
        /// and startcount. Integer division already floors, and a remainder adds one page: 23 rows
        /// with psize 10 give 2 + 1 = 3 pages, and startcount 3 gives pstart (3 - 1) * 10 = 20.
        /// With no stored row count, rowcount stays 0 and so does pcount.
        /// </summary>
        protected void GetPage()
        {
            if (this.ViewState["rowcount"] != null)
                rowcount = (int)this.ViewState["rowcount"];

            //get number of pages
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
                pcount++;
            
            pstart = (startcount - 1) * psize;

            //store startcount and pagecount in a state variable
            this.ViewState["startcount"] = startcount;
            // Stored so that MoveRecord, gvDetails_DataBound and later postbacks see the page
            // state, because the fields are reset on each request.
            this.ViewState["pcount"] = pcount;
        }  

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // The clicked button's naming container is its grid row, and that row's RowIndex
            // selects the data keys RECORDID, DOCUMENT_IND and REVISION.
            Button btn = sender as Button;
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;
            int recordId = Convert.ToInt32(gvSubmitted.DataKeys[gvr.RowIndex].Values["RECORDID"]);
            string batchId = gvSubmitted.DataKeys[gvr.RowIndex].Values["DOCUMENT_IND"].ToString();
            string revision = gvSubmitted.DataKeys[gvr.RowIndex].Values["REVISION"].ToString();

            // Clears the highlight on every row before marking the chosen row's second cell, so
            // only one submission appears selected.
            for (int i = 0; i < gvSubmitted.Rows.Count; i++)
            {
                gvSubmitted.Rows[i].Cells[1].BackColor = System.Drawing.Color.Transparent;
            }

            gvSubmitted.Rows[gvr.RowIndex].Cells[1].BackColor = System.Drawing.Color.LightGreen;

            // Kept in ViewState for btnSave_Click, which refuses to run without the record ID.
            this.ViewState["recordId-cancelApi"] = recordId;
            this.ViewState["batchId-cancelApi"] = batchId;
            this.ViewState["revision-cancelApi"] = revision;

            IrasApiDocumentData documentData = GetApiDocumentData(recordId);
            // If loading or parsing fails, the helpers have already shown a message, so the
            // handler stops and leaves the detail grid as it was.
            if (documentData == null) return;
            List<Ir8aSummary> ir8aSummarys = GetIr8aSummary(documentData, recordId);

            if (ir8aSummarys == null) return;

            // The full list goes into Session because the paging and search handlers re-slice it
            // on later postbacks instead of re-reading the JSON.
            Session["iras_summary_details_ds"] = ir8aSummarys;

            this.ViewState["rowcount"] = ir8aSummarys.Count();
            // Clearing the search keeps an earlier submission's filter off this list. startcount
            // is still 1 here because the fields reset each request, so the first page of 10 is
            // shown.
            this.ViewState["searchQuery"] = null;
            GetPage();

            List<Ir8aSummary> resultSet = ir8aSummarys.Skip(pstart).Take(psize).ToList();

            gvDetails.DataSource = resultSet;
            gvDetails.DataBind();

            if (gvDetails.Rows.Count > 0)
            {
                btnSave.Enabled = true;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            IrasApiAdapter adapter = new IrasApiAdapter();
            IrasApi bo = new IrasApi();

            bo.YEAR = LoginSession.Year;
            bo.USERID = PayrollSession.sUserId;
            bo.RCB_NO = PayrollSession.CompanyRegistrationNumber;
            bo.apiLog.STATUS = "Pass";

            try
            {
                // Only the rows currently bound to gvDetails, which is one page, are inspected.
                // Each checked row contributes the stored record ID and its trimmed employee
                // number.
                if (gvDetails.Rows.Count > 0)
                {
                    List<Tuple<int, string>> tuples = new List<Tuple<int, string>>();

                    int recordId = 0;
                    if (this.ViewState["recordId-cancelApi"] != null)
                        recordId = Convert.ToInt32(this.ViewState["recordId-cancelApi"]);
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "System error. Please refresh the page.");
                        return;
                    }

                    string batchId = this.ViewState["batchId-cancelApi"].ToString();
                    string revision = this.ViewState["revision-cancelApi"].ToString();

                    bo.DOCUMENT_IND = batchId;
                    bo.REVISION = revision;

                    for (int i = 0; i < gvDetails.Rows.Count; i++)
                    {
                        var cbSelectDetails = (CheckBox)gvDetails.Rows[i].FindControl("cbSelectAll_item");

                        if (cbSelectDetails.Checked)
                        {
                            string empNo = ((Label)gvDetails.Rows[i].FindControl("lblEmpNo")).Text.Trim();
                            tuples.Add(new Tuple<int, string>(Convert.ToInt32(recordId), empNo));
                        }
                    }

                    if (tuples.Count > 0)
                    {
                        // The adapter call runs inside a transaction that is committed only after
                        // the call returns. An exception skips the commit and lands in the catch,
                        // which shows its message.
                        OpenDB();
                        DbConn.TransBegin();

                        adapter.CancelSubmittedData(tuples, bo, DbConn);

                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Cancellation is successful");
                        // GetPage only recomputes the page counters from ViewState; gvDetails is
                        // not rebound here.
                        GetPage();

                        DbConn.TransCommit();

                        CloseDB();
                    }
                    else
                    {
                        DbConn.TransRollback();
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please checked for cancel record.");
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }
        #endregion

        #region Control Methods
        /// <summary>
        /// Handles the first, prev, next and last commands by moving the one-based startcount
        /// within 1..pcount, then re-slicing the Session list with the stored search applied. Page
        /// size is forced to 8 first, so GetPage recomputes pcount with 8.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            psize = 8;

            //get new startcount and pagecount from state variable
            if (this.ViewState["pcount"] != null)
                pcount = (int)this.ViewState["pcount"];

            if (this.ViewState["startcount"] != null)
                startcount = (int)this.ViewState["startcount"];

            // intCurIndex is the zero-based current page and is used for the bounds. With pcount 3
            // and startcount 3, intCurIndex is 2, which is not below pcount - 1, so next leaves
            // startcount at 3; likewise prev on page 1 stays put. An unknown command argument
            // changes nothing.
            intCurIndex = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case ("first"):
                    startcount = 1;
                    break;
                case ("prev"):
                    if (intCurIndex > 0)
                    {
                        startcount--;
                    }
                    break;
                case ("next"):
                    if (intCurIndex < pcount - 1)
                    {
                        startcount++;
                    }
                    break;
                case ("last"):
                    startcount = pcount;
                    break;
            }
            
            GetPage();

            // Reapplying the search keeps the pages in line with the filtered row count that
            // btnSearch_Click stored. Contains is case-sensitive, and an empty query means no
            // filter. For example, with psize 8, page 2 skips 8 items and takes the next 8.
            List<Ir8aSummary> ir8aSummarys = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
            string searchQuery = this.ViewState["searchQuery"] as string;
            if (!string.IsNullOrEmpty(searchQuery))
                ir8aSummarys = ir8aSummarys.Where(emp => emp.EmployeeNo.Contains(searchQuery)).ToList();
            
            List<Ir8aSummary> resultSet = ir8aSummarys.Skip(pstart).Take(psize).ToList();

            gvDetails.DataSource = resultSet;
            gvDetails.DataBind();

            ViewState["pstart-canelApi"] = pstart;
            ViewState["pend-cancelApi"] = pend;
        }

        /// <summary>
        /// Runs after each bind of gvDetails. PageIndex is set from startcount and is then read to
        /// select the drop-down item and to decide which navigation buttons stay enabled.
        /// </summary>
        protected void gvDetails_DataBound(object sender, EventArgs e)
        {
            gvDetails.PageIndex = startcount - 1;
            
            //Disable Previous, First, Next, Last but and enable the pager DropDownList
            if (gvDetails.Rows.Count == 0)
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
                btnNextNPO.Enabled = false;
                btnLastNPO.Enabled = false;
            }
            else
            {
                ddlNextPageNo.Enabled = true;

                //Populate the DropDownList and set the page no
                if (ddlNextPageNo != null)
                {
                    if (this.ViewState["pcount"] != null)
                        pcount = (int)this.ViewState["pcount"];

                    // The drop-down is rebuilt on every bind with one item per page, values
                    // 1..pcount. The item whose zero-based position equals PageIndex is selected.
                    ddlNextPageNo.Items.Clear();
                    for (int i = 0; i < pcount; i++)
                    {
                        int newPageNo = i + 1;
                        ListItem newItem = new ListItem(newPageNo.ToString(), newPageNo.ToString());
                        ddlNextPageNo.Items.Add(newItem);
                        if (i == gvDetails.PageIndex)
                            newItem.Selected = true;
                    }
                }

                if (lblPageCount != null)
                    lblPageCount.Text = pcount.ToString();

                btnPreviousNPO.Enabled = true;
                btnFirstNPO.Enabled = true;
                btnNextNPO.Enabled = true;
                btnLastNPO.Enabled = true;

                // A single page disables all four buttons. Otherwise the first page disables first
                // and prev, the last page disables next and last, and a middle page keeps all four
                // enabled: with pcount 3, page 2 has PageIndex 1 and matches neither check.
                if (ddlNextPageNo.Items.Count == 1)
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    btnLastNPO.Enabled = false;
                }
                else
                {
                    if (gvDetails.PageIndex == 0)
                    {
                        // Page == 1
                        btnPreviousNPO.Enabled = false;
                        btnFirstNPO.Enabled = false;
                        btnLastNPO.Enabled = true;
                        btnNextNPO.Enabled = true;
                    }

                    if ((gvDetails.PageIndex + 1) == pcount)
                    {
                        // Page == pages
                        btnPreviousNPO.Enabled = true;
                        btnFirstNPO.Enabled = true;
                        btnLastNPO.Enabled = false;
                        btnNextNPO.Enabled = false;
                    }
                } 
            }
        }

        /// <summary>
        /// SelectedIndex is zero-based, so the third item gives startcount 3. With psize 8, GetPage
        /// then sets pstart to 16, and the slice takes items 16 to 23 of the filtered list.
        /// </summary>
        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = 8;

            startcount = ddlNextPageNo.SelectedIndex + 1;
            GetPage();

            List<Ir8aSummary> ir8aSummarys = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
            string searchQuery = this.ViewState["searchQuery"] as string;
            if (!string.IsNullOrEmpty(searchQuery))
                ir8aSummarys = ir8aSummarys.Where(emp => emp.EmployeeNo.Contains(searchQuery)).ToList();

            List<Ir8aSummary> resultSet = ir8aSummarys.Skip(pstart).Take(psize).ToList();

            gvDetails.DataSource = resultSet;
            gvDetails.DataBind();

            ViewState["pstart-canelApi"] = pstart;
            ViewState["pend-cancelApi"] = pend;
        }

        #endregion

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                string searchQuery = txtSearch.Text.Trim();

                List<Ir8aSummary> ir8aSummarys = (List<Ir8aSummary>)Session["iras_summary_details_ds"];
                
                // Filters by employee numbers that contain the trimmed text, case-sensitive; an
                // empty box matches every row. The query is deferred, so Count and the later
                // ToList each run the filter over the Session list.
                IEnumerable<Ir8aSummary> filtersData = 
                    ir8aSummarys.AsEnumerable()
                    .Where(emp => emp.EmployeeNo.Contains(searchQuery));

                // The row count becomes the filtered count, and paging filters the Session list
                // by the same search.
                this.ViewState["rowcount"] = filtersData.Count();
                // The query text is kept so that MoveRecord and the drop-down handler reapply it.
                // The search restarts at page 1 with the field page size of 10.
                this.ViewState["searchQuery"] = searchQuery;
                startcount = 1;
                GetPage();

                filtersData = filtersData.ToList().Skip(pstart).Take(psize);

                gvDetails.DataSource = filtersData.ToList();
                gvDetails.DataBind();

                if (gvDetails.Rows.Count > 0)
                {
                    btnSave.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // If the Session list is missing, for example when no submission was chosen, the
                // filter throws and the handler ends here with the exception message.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            
        }

        /// <summary>
        /// Get API Request JSON Data By ID
        /// </summary>
        private IrasApiDocumentData GetApiDocumentData(int ID)
        {
            IrasApiAdapter adapter = new IrasApiAdapter();

            OpenDB();
            DataTable dt = adapter.GetIrasApiById(ID, ref DbConn);
            CloseDB();

            if (!String.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return null;
            }
            else if (dt == null || dt.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Cannot get details from this ID");
                return null;
            }

            return ConvertToIrasApiDocumentData(dt.Rows[0]["DOCUMENTDATA"].ToString());
        }

        /// <summary>
        /// Convert JSON string to IrasApiDocumentData
        /// </summary>
        private IrasApiDocumentData ConvertToIrasApiDocumentData(string documentData)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Converters.Add(new NullToDefaultConverter<int>());
            jsonSerializerSettings.Converters.Add(new NullToDefaultConverter<DateTime>());
            jsonSerializerSettings.Converters.Add(new NullToDefaultConverter<decimal>());

            // Deserializes with converters registered for int, DateTime and decimal. Both
            // orgAndSubmissionInfo and employeePersonalParticulars must be present; if either is
            // missing, a warning is shown and null is returned.
            IrasApiDocumentData irasAPI = JsonConvert.DeserializeObject<IrasApiDocumentData>(documentData, jsonSerializerSettings);

            if (irasAPI == null || irasAPI.orgAndSubmissionInfo == null || irasAPI.employeePersonalParticulars == null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "There is some error in processing the JSON.");
                return null;
            }

            // Row.97(a) and Row.97(b) default to "0" when empty.
            foreach (var l in irasAPI.employeePersonalParticulars)
            {
                // Each employee must have an ir8a section, because its fields are read and written
                // here.
                l.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission = String.IsNullOrEmpty(l.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission) ? "0" : l.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission;
                l.ir8a.pensionRetirementBenefitsAccruedFrom1993 = String.IsNullOrEmpty(l.ir8a.pensionRetirementBenefitsAccruedFrom1993) ? "0" : l.ir8a.pensionRetirementBenefitsAccruedFrom1993;
            }

            return irasAPI;
        }

        /// <summary>
        /// Convert the IrasApiDocumentData to List Ir8aSummary
        /// </summary>
        private List<Ir8aSummary> GetIr8aSummary(IrasApiDocumentData documentData, int ID)
        {
            List<Ir8aSummary> ir8aSummarys = new List<Ir8aSummary>();

            OpenDB();

            IrasApiAdapter adapter = new IrasApiAdapter();
            DataTable dtSubmittedGrid = adapter.GetSubmittedDetailsByRecordID(ID, ref DbConn);

            if (!String.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            var employeeParticular = documentData.employeePersonalParticulars;

            if (employeeParticular != null)
            {
                for (int i = 0; i < employeeParticular.Count; i++)
                {
                    //Look up the employee number and hired date by ID number
                    DataTable dtEmpNoHiredDate = adapter.GetEmpNoHiredDateByIC(employeeParticular[i].idNumber, ref DbConn);
                    if (!String.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }

                    if (dtEmpNoHiredDate == null || dtEmpNoHiredDate.Rows.Count == 0)
                    {
                        continue;
                    }

                    // The ACTIVE flag comes from the submitted-details row whose trimmed ID equals
                    // the trimmed ID number; with no such row it stays empty.
                    var row = dtSubmittedGrid.AsEnumerable().FirstOrDefault(r => r["ID"].ToString().Trim() == employeeParticular[i].idNumber.Trim());
                    string act = String.Empty;

                    if (row != null)
                    {
                        act = row["ACTIVE"].ToString().Trim();
                    }

                    // The JSON commencement date wins; the database HIRED_DATE is used only when
                    // it is null or empty.
                    string hiredDate = String.IsNullOrEmpty(employeeParticular[i].commencementDate) ? dtEmpNoHiredDate.Rows[0]["HIRED_DATE"].ToString().Trim() : employeeParticular[i].commencementDate;

                    // Each flag is true only when the appendix exists and holds at least one
                    // record: accommodation records for 8A, eebr records for 8B.
                    bool riskCA = employeeParticular[i].appendix8A != null && employeeParticular[i].appendix8A.accommodationRecords != null && employeeParticular[i].appendix8A.accommodationRecords.Count > 0;

                    bool riskVBE = employeeParticular[i].appendix8B != null && employeeParticular[i].appendix8B.eebrRecords != null && employeeParticular[i].appendix8B.eebrRecords.Count > 0;

                    // EMP_NO comes from the first row the lookup returns, so if several rows match
                    // one ID number, only the first is used.
                    Ir8aSummary ir8a = Ir8aSummary.Create(employeeParticular[i].ir8a, dtEmpNoHiredDate.Rows[0]["EMP_NO"].ToString().Trim(), 
                        employeeParticular[i].idType, employeeParticular[i].name, hiredDate, 
                        employeeParticular[i].cessationDate, riskCA, riskVBE, act);
                    ir8aSummarys.Add(ir8a);
                }
            }

            CloseDB();

            return ir8aSummarys;
        }
    }
}
