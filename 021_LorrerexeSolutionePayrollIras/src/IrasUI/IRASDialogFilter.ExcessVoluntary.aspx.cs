/*
 * Drives the IRAS filter dialog. The employee and company radio handlers unlock or lock the
 * employee range and its options. RefreshFilter rebinds both employee lists from the batch
 * indicator, revision and IR21 exclusion, then turns the generate buttons on only when employees
 * exist. The excess-short and voluntary reports share one flow: an IRAS_REPORT adapter method
 * fills DbConn.dbDataSet from the criteria held in the shared item, and a FlexCel template chosen
 * by item.SORTBY is run over that data set with header values. BindApiStatus lists stored API
 * calls for item.sPeriod, and ImportIrasAPI posts one request and collects its response.
 */
using System;
using System.Data;
using System.Xml.XPath;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Pdf;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Iras.ePayrollAdapter;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        protected int Difference = 0;

        private Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEG = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

        private string SearchString = "";
        private string fileformatname = "";
        private string EMPNAME = "";

        /// <summary>
        /// Shared criteria object that handlers write and adapters read, so call order matters:
        /// LoadDataVoluntaryReport rewrites sFromPeriod, which CreateReportVoluntaryReport later
        /// prints.
        /// </summary>
        private CommonClass item = new CommonClass();

        private DataTable empDT = new DataTable();
        public string IsHasCheckingReport = string.Empty;

        private HttpCookie irasdgcookies = new HttpCookie("IRASdgCookies");

        private string isIrasApi = string.Empty;

        public string Param = "";

        private string ZerorizeList = string.Empty;
        private string CheckList8A = string.Empty;
        private string CheckListAppendix8A = string.Empty;
        private string CheckListAppendix8B = string.Empty;

        private byte[] PdFEncryptedData = null;
        private string lstEmpNo = string.Empty;

        /// <summary>
        /// Re-enables the controls that company mode locks, without changing the current from/to
        /// selections.
        /// </summary>
        protected void rdoEmployee_CheckedChanged(object sender, EventArgs e)
        {
            rdoCompany.Checked = false;
            ddlSortBy.Enabled = true;
            ddlEmployeeFrom.Enabled = true;
            ddlEmployeeTo.Enabled = true;
            chkShowZeroSalary.Enabled = true;
            chkExclude21.Enabled = true;
            chkAESNRIC.Enabled = true;
        }

        protected void rdoCompany_CheckedChanged(object sender, EventArgs e)
        {
            rdoEmployee.Checked = false;
            ddlSortBy.Enabled = false;
            // Company mode points the "from" list at its first entry and the "to" list at its last
            // entry so the whole range is covered while both employee lists are locked.
            ddlEmployeeFrom.SelectedIndex = ddlEmployeeFrom.Items.Count > 0 ? 0 : -1;
            // With an empty list, Count - 1 is -1, which clears the selection, the same as the
            // "from" list's empty case.
            ddlEmployeeTo.SelectedIndex = ddlEmployeeTo.Items.Count - 1;
            ddlEmployeeFrom.Enabled = false;
            ddlEmployeeTo.Enabled = false;
            btnPDFBYEMPNO.Visible = false;
            chkShowZeroSalary.Enabled = false;
            chkExclude21.Enabled = false;
            chkAESNRIC.Enabled = false;
        }

        protected void RefreshFilter(object sender, EventArgs e)
        {            
            // The revision picker and its label appear only for batch indicator "A" or "R".
            ddlRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";
            lblRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";

            item.IsExcludeIr21Emp = chkExclude21.Checked ? true : false;
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            // The revision value is parsed even while the picker is hidden, so it must always hold
            // a numeric value, or Convert.ToInt16 throws.
            item.iRevision = Convert.ToInt16(ddlRevision.SelectedValue);
            // BindEmployee needs the connection open and reads the criteria set just above, so
            // these three assignments must come first.
            OpenDB();
            BindEmployee(ddlEmployeeFrom, ddlEmployeeTo, item);
            CloseDB();
            
                // The four category counters are reset to "0" each time the filter changes.
                lblIR8AAmendment.Text = "0";
                lblIR8AoriginalCount.Text = "0";
                lblIR21Count.Text = "0";
                lblIR8AAdjustmentOriginal.Text = "0";

                if (ddlEmployeeFrom != null)
                {
                    // The total is the number of entries in the "from" list, for example 0 when no
                    // employee matches, which disables both PDF and e-IRAS generation below.
                    lblTotalCount.Text = ddlEmployeeFrom.Items.Count.ToString();
                    if (ddlEmployeeFrom.Items.Count == 0)
                    {
                        btnPDF.Enabled = false;
                        btnGenerateEIras.Enabled = false;
                    }
                    else
                    {
                        btnPDF.Enabled = true;
                        btnGenerateEIras.Enabled = true;
                    }
                }
        }

        #region ExcessReport
        /// <summary>
        /// Reads the COMPANY column of the first company-profile row and trims it, returning ""
        /// when the profile table cannot be opened.
        /// </summary>
        private string GetCompanyName()
        {
            OpenDB();

            string _COMPANY = string.Empty;

            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter adt = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();
            bool result = adt.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!result)
            {
                return "";
            }

            DataRow row = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            _COMPANY = row["COMPANY"].ToString().Trim();

            this.CloseDB();

            return _COMPANY;
        }
        /// <summary>
        /// EMP_NAME selects the name-sorted template, while EMP_NO and any other value, including
        /// null, fall back to the employee-number template.
        /// </summary>
        private string GetExcessFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../IrasTemplate/ExcessShort.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/ExcessShort_Emp_Name.xls";
            }
            else
                return "../IrasTemplate/ExcessShort.xls";

        }

        /// <summary>
        /// Template opened instead of the sorted one when the excess data has no rows in dtCPF_CPF.
        /// </summary>
        public string ExcessFilePathNoRecord
        {
            get
            {
                return "../IrasTemplate/ExcessShort_NoData.xls";
            }
        }

        /// <summary>
        /// "T" asks the adapter to print employee numbers. The adapter fills the connection's
        /// shared data set, and that same instance is returned.
        /// </summary>
        private DataSet LoadDataExcessReport(string fileName, Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT adt)
        {
            item.sHeading = chkPrintEmpNo.Checked ? "T" : "";
            adt.GetExcessShortReport(ref DbConn, true, item);

            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Opens the sorted template when dtCPF_CPF has rows and the no-data template otherwise,
        /// then fills it with the data set and header values. Every failure path returns null, so
        /// callers must check for null before saving or streaming the result.
        /// </summary>
        private ExcelFile CreateReportExcessReport(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string fileNamePath = GetExcessFile();

                if (!string.IsNullOrEmpty(fileNamePath))
                {
                    //open excel template
                    if (dataSet.Tables["dtCPF_CPF"] != null && dataSet.Tables["dtCPF_CPF"].Rows.Count > 0)
                        xls.Open(MapPath(fileNamePath));
                    else
                        xls.Open(MapPath(ExcessFilePathNoRecord));

                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fcr.AddTable(dataSet);
                            fcr.SetValue("dt_Year", item.sYear);
                            fcr.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                            // The print date text is parsed with the server culture, and
                            // unparsable text throws into the catch below, which shows the
                            // message.
                            fcr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fcr.SetValue("dt_companayName", item.sCompanyName);
                            fcr.SetValue("dt_UserID", item.sUserID);

                        }
                        else
                        {
                            return null;
                        }

                        // Run expands the template in memory. The workbook is returned unsaved,
                        // and the caller decides the output format.
                        fcr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (System.Exception ex)
            {
                Log("CreateReportExcessReport method error.", ex);

                // Running out of memory is detected from the message text. A collection is then
                // forced and the user is told to narrow the range instead of seeing the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the voluntary-contribution computation, recalculating excess amounts only when the
        /// checkbox is ticked. It reports success or DbConn.ErrMsg in a message box and returns the
        /// shared data set either way.
        /// </summary>
        private DataSet RecComputVol()
        {
            Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT adt = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();

            item.sHeading = chkPrintEmpNo.Checked ? "T" : "";

            if (adt.ComputVoluntary(ref DbConn, true, item, chkRecalcuateExcessVol.Checked ? true : false))
                MsgBoxPayroll(Page, MessageIcon.Info, "Process done.");
            else
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);

            return this.DbConn.dbDataSet;

        }

        #endregion

        #region Voluntury Report
        /// <summary>
        /// EMP_NAME selects the name-sorted voluntary template, and any other sort value uses the
        /// employee-number one.
        /// </summary>
        private string GetVoluntaryFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../IrasTemplate/VoluntaryReport_EMP_NO.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../IrasTemplate/VoluntaryReport_EMP_NAME.xls";
            }
            else
                return "../IrasTemplate/VoluntaryReport_EMP_NO.xls";
        }
        /// <summary>
        /// Passes the period choice to the adapter through sFromPeriod. For "D", it then rewrites
        /// sFromPeriod as sYear with "01" appended, so the report header shows the range starting
        /// at that value.
        /// </summary>
        private DataSet LoadDataVoluntaryReport(Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT adt)
        {
            item.sHeading = chkPrintEmpNo.Checked ? "T" : "";
            item.sFromPeriod = ddlPeriod.SelectedValue;
            adt.GenerateVoluntryReport(ref DbConn, true, item);
            if (ddlPeriod.SelectedValue == "D")
                item.sFromPeriod = item.sYear + "01";

            return this.DbConn.dbDataSet;
        }

        private ExcelFile CreateReportVoluntaryReport(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string fileNamePath = GetVoluntaryFile();

                if (!string.IsNullOrEmpty(fileNamePath))
                {
                    //open excel template
                    xls.Open(MapPath(fileNamePath));

                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fcr.AddTable(dataSet);
                            fcr.SetValue("dt_Year", item.sYear);
                            fcr.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                            fcr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fcr.SetValue("dt_companayName", item.sCompanyName);
                            // An empty session query code is shown as "ALL".
                            fcr.SetValue("QuerySelection", (!string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL"));
                            fcr.SetValue("PrintDate", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fcr.SetValue("dt_User", PayrollSession.sUserId);

                            // "D" prints an explicit FROM…TO range from item; any other choice
                            // prints the dropdown value itself.
                            if (ddlPeriod.SelectedValue == "D")
                                fcr.SetValue("AsPeriod", "FROM " + item.sFromPeriod + " TO " + item.sToPeriod);
                            else
                                fcr.SetValue("AsPeriod", ddlPeriod.SelectedValue);

                            // Head count is the number of distinct EMP_NO values: rows for
                            // employees A, A and B give 2.
                            DataView empView = new DataView(dataSet.Tables["dtCPF_CPF"]);
                            DataTable empTable = new DataTable();
                            if (empView != null)
                            { empTable = empView.ToTable(true, "EMP_NO"); fcr.SetValue("dt_HeadCount", empTable.Rows.Count); }
                            else
                                fcr.SetValue("#dt_HeadCount", 0);
                        }
                        else
                        {
                            return null;
                        }

                        fcr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (System.Exception ex)
            {
                Log("CreateReportVoluntaryReport method error.", ex);

                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }
        #endregion

        #region IRASCheckList

        /// <summary>
        /// Same template flow as the other reports, but the path comes from GetIrasCheckList and
        /// the header date is the server's current date rather than the print-date box.
        /// </summary>
        private ExcelFile CreateIrasCheckList(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string fileNamePath = GetIrasCheckList();

                if (!string.IsNullOrEmpty(fileNamePath))
                {
                    //open excel template
                    xls.Open(MapPath(fileNamePath));

                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fcr.AddTable(dataSet);
                            fcr.SetValue("dt_Date", System.DateTime.Now.ToShortDateString());
                            fcr.SetValue("UserID", item.sUserID);
                            fcr.SetValue("QuerySelection", (!string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL"));
                            fcr.SetValue("CompanyName", item.sCompanyName);
                        }
                        else
                        {
                            return null;
                        }

                        fcr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (System.Exception ex)
            {
                Log("CreateIrasCheckList method error.", ex);

                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        #endregion


        /// <summary>
        /// Maps sPARAM "A" to "Appendix 8A" and "IR8A" to "IR8A", leaving any other value as an
        /// empty category. It loads the stored API calls for item.sPeriod and binds only the rows
        /// whose request matches that category.
        /// </summary>
        private void BindApiStatus()
        {
            OpenDB();

            string category = string.Empty;

            if (item.sPARAM == "A")
            {
                category = "Appendix 8A";
            }
            else if(item.sPARAM == "IR8A")
            {
                category = "IR8A";
            }

            var adapter = new Lorrerex.eSolution.ePayroll.Adapters.IRASAdapter();
            var dtStatus = adapter.GetApiStatusFromWebApiStatus(DbConn, item.sPeriod);

            // Clone copies the schema only, so matching rows are imported one by one below.
            var dtFiltered = dtStatus.Clone();
            foreach (DataRow dataRow in dtStatus.Rows)
            {
                var argument = dataRow["ARGUMENT"].ToString().Trim();
                var apiContent = JsonConvert.DeserializeObject<EVVIRIOIrasAPIRequest>(argument);
                // The JSON argument is replaced with its formatted text before filtering, so the
                // grid shows readable content rather than raw JSON.
                dataRow["ARGUMENT"] = apiContent.ConvertToFormattedString();

                if (apiContent.CheckIsCurrentCategory(category))
                {
                    dtFiltered.ImportRow(dataRow);
                }
            }
            
            dtStatus.AcceptChanges();
            dtFiltered.AcceptChanges();

            // The connection can close before binding because the filtered table is held in
            // memory.
            CloseDB();

            gvApiStatus.DataSource = dtFiltered;
            gvApiStatus.DataBind();
        }

        /// <summary>
        /// Builds a WebAPIAdapter for the client with the page's connection, access token, period
        /// and cycle. It posts the request as JSON to the "Iras" endpoint and appends the response
        /// to the caller's list.
        /// </summary>
        protected void ImportIrasAPI<TObject, TResponse>(string clientName, TObject request, ref List<WebApiResponse<TResponse>> responses)
            where TObject : class
            where TResponse : class
        {
            try
            {
                var webApiAdapter = new WebAPIAdapter(clientName, DbConn, accessToken, item.sPeriod, item.sCycle, WebApiType.Iras);
                var response = webApiAdapter.SendRequest<TObject, TResponse>("Iras", WebApiRequestMethod.Post, request, WebApiContentType.Json, null, null);
                responses.Add(response);
            }
            catch (System.Exception ex)
            {
                // Rethrows with the same message, keeping the original exception as the inner
                // exception.
                throw new System.Exception(ex.Message, ex);
            }
        }
    }
}
