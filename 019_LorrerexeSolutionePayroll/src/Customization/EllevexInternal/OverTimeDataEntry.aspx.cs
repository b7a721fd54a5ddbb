/*
 * Lets a user enter, save and delete overtime hours per employee for a selected batch, using the
 * logged-in period and the cycle chosen on the page, and serves the page's client script through
 * static web methods. On first load it fills the batch dropdowns and the department and section
 * JSON lists, binds the grid from PayrollAdapter through the user's access query, and hides menu
 * links the user may not view. Grid edits live only in the posted controls until saved. btnHidden
 * appends a client-built row, and btnNew starts add mode, which is marked by
 * btnNew.CommandArgument being "AddNew". btnSave reads the rows back through GetCurrentData and
 * either inserts or updates them. Instance handlers wrap BindGrid in OpenDB and CloseDB, while the
 * static methods open their own connection from the session DbToken.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using System.Web.Services;
using System.Web.Script.Services;
using System.Web.Script.Serialization;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Text;
using FlexCel.XlsAdapter;
using static Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;

using System.Linq.Expressions;
using Lorrerex.Misc;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;



namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class OverTimeDataEntry: Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Running sum of TOTAL_FREQ over the bound data rows, added to in GridView1_RowDataBound
        /// and written to the footer label; BindGrid sets it back to zero before binding.
        /// </summary>
        private decimal totalHourDay = 0.00m;
        /// <summary>
        /// JSON array of {value, label} objects, exposed to the markup. For one Customize_Company
        /// value it is built from the CST category, otherwise from DEP.
        /// </summary>
        protected string DepartmentDataJson;
        /// <summary>
        /// JSON array of {value, label} objects built from the SEC category rows.
        /// </summary>
        protected string SectionDataJson;


        

        /// <summary>
        /// Kept in Session under "casual_old_object", so the value survives postbacks for the same
        /// user session.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["casual_old_object"]; }
            set { Session["casual_old_object"] = value; }
        }

        #region Page Event
        /// <summary>
        /// On a first visit ddlBatchNo ends on its blank first item, so BindGrid only clears the
        /// grid and leaves New, Save, Delete and Cancel disabled. LoadLookupData runs before OpenDB
        /// because it goes through a code service client and does not use DbConn.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                menu_dataentry.Attributes.Add("class", "nav-link active");

                LoadLookupData();
                OpenDB();
                BindGrid();
                UserAccess();

                CloseDB();

                // Seeds the rename dialog's period and cycle lists with the session values at
                // index 0.
                ddlRenamePeriod.Items.Insert(0, new ListItem(LoginSession.Period, LoginSession.Period));
                ddlRenameCycle.Items.Insert(0, new ListItem(LoginSession.Cycle, LoginSession.Cycle));
                ddlCycle.SelectedValue = LoginSession.Cycle;

                hdnIsDirty.Value = string.Empty;
            }
            JqueryConfirmDialog(120);


            // These dialog scripts are registered on every request, postbacks included, not only
            // on first load.
            JqueryAlertBox(
    Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning,
    "DeleteChecking"

);
        }

        /// <summary>
        /// Each filter looks for a row under parent node 10080000 with ALLOW_VIEW 'F'. Any match
        /// hides one anchor: 10080010 hides menu_otsetup, 10080020 menu_dataentry, 10080030
        /// menu_process and 10080040 menu_batch. Without an EPayrollToken in session, nothing is
        /// hidden.
        /// </summary>
        private void UserAccess()
        {
            Core.BaseAdapter _BaseAdapter = new Core.BaseAdapter();
            if (Session["EPayrollToken"] != null)
            {
                System.Data.DataTable table = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView Dv = new DataView(table);

                string strFilter = "PARENT_ID = '10080000' AND NODE_ID='10080010' AND ALLOW_VIEW='F'";
                Dv.RowFilter = strFilter;
                if (Dv.Count > 0)
                {
                    menu_otsetup.Visible = false;
                }

                strFilter = "PARENT_ID = '10080000' AND NODE_ID='10080020' AND ALLOW_VIEW='F'";
                Dv.RowFilter = strFilter;
                if (Dv.Count > 0)
                {
                    menu_dataentry.Visible = false;
                }

                strFilter = "PARENT_ID = '10080000' AND NODE_ID='10080030' AND ALLOW_VIEW='F'";
                Dv.RowFilter = strFilter;
                if (Dv.Count > 0)
                {
                    menu_process.Visible = false;
                }
                strFilter = "PARENT_ID = '10080000' AND NODE_ID='10080040' AND ALLOW_VIEW='F'";
                Dv.RowFilter = strFilter;
                if (Dv.Count > 0)
                {
                    menu_batch.Visible = false;
                }
            }

        }

        /// <summary>
        /// Needs DbConn open, so callers put it between OpenDB and CloseDB. It disables all four
        /// buttons and clears the grid before loading. After a successful load, a non-empty result
        /// enables all four buttons and an empty one enables only New. If loading throws, they stay
        /// disabled and the error is shown.
        /// </summary>
        private void BindGrid()
        {
            // Reset here because GridView1_RowDataBound adds to this field for every row bound
            // below.
            totalHourDay = 0.00m;
            btnSave.Enabled = false;
            btnDelete.Enabled = false;
            btnCancel.Enabled = false;
            btnNew.Enabled = false;

            GridView1.DataSource = null;
            GridView1.DataBind();

            // A blank batch means nothing is loaded: the grid stays empty and the buttons stay
            // disabled.
            if (ddlBatchNo.SelectedValue == "")
            {
                // do nothing
            }
            else
            {
                // Load Data
                try
                {
                    PayrollAdapter _paymentAdapter = new PayrollAdapter();
                    Query _Query = new Query();

                    // 获取权限查询条件
                    _Query.XQuery = GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

                    // 使用权限查询获取OT数据
                    List<OTDATA> dt = _paymentAdapter.GetOTDataByPeriod(DbConn, ddlBatchNo.SelectedValue, LoginSession.Period, ddlCycle.SelectedValue, _Query.XQuery);

                    // Binding fires GridView1_RowDataBound for each row, which fills the footer's
                    // hour total.
                    GridView1.DataSource = dt;
                    GridView1.DataBind();

                    if (dt.Count > 0)
                    {
                        btnNew.Enabled = true;
                        btnDelete.Enabled = true;
                        btnSave.Enabled = true;
                        btnCancel.Enabled = true;
                    }
                    else
                    {
                        btnNew.Enabled = true;
                    }
                }
                catch (Exception ex)
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// A single service call fetches the BAT, DEP, SEC and CST categories packed into one
        /// quoted string. The rows are then split by category with LoadCodeAndBindDropDown. BAT
        /// feeds both batch dropdowns; the department and section categories become the JSON
        /// fields.
        /// </summary>
        private void LoadLookupData()
        {
            Code code = new Code();

            code.IsActive = 1;
            code.Category.Code = "BAT','DEP','SEC', 'CST";


            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient CodeBal = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();

            DataTable _dt = CodeBal.LoadAllCodeByCategoryIn(code, GetAccessToken()).Tables[0];
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Tuple<List<object>, DataTable> result;
            result = LoadCodeAndBindDropDown(_dt, "BAT");

            // Binding the DataTable goes through its DefaultView, so the items appear in the
            // description sort set in LoadCodeAndBindDropDown. The blank item inserted at index 0
            // leaves no batch selected.
            ddlBatchNo.DataSource = result.Item2;
            ddlBatchNo.DataBind();
            ddlBatchNo.Items.Insert(0, new ListItem("", ""));


            // The copy dialog's target list reuses the same BAT table and blank first item.
            ddlCopyNewBatchNo.DataSource = result.Item2;
            ddlCopyNewBatchNo.DataBind();
            ddlCopyNewBatchNo.Items.Insert(0, new ListItem("", ""));


            if(EPayrollSession.Customize_Company == "JFH")
            {
                result = LoadCodeAndBindDropDown(_dt, "CST");
                DepartmentDataJson = serializer.Serialize(result.Item1);
            }
            else
            {
                result = LoadCodeAndBindDropDown(_dt, "DEP");
                DepartmentDataJson = serializer.Serialize(result.Item1);
            }

            result = LoadCodeAndBindDropDown(_dt, "SEC");
            SectionDataJson = serializer.Serialize(result.Item1);
        }


        /// <summary>
        /// Keeps rows whose CATEGORY, trimmed and upper-cased, equals CodeType exactly, so callers
        /// pass the category in upper case. It returns the matching rows as a table plus a list of
        /// {value, label} objects for JSON. When nothing matches, it returns an empty list and a
        /// DataTable with no columns.
        /// </summary>
        private Tuple<List<object>, DataTable> LoadCodeAndBindDropDown(DataTable dt, string CodeType)
        {
            List<object> dataList = new List<object>();

            // Convert the results to a List<DataRow>
            List<DataRow> rowList = dt.AsEnumerable()
                                      .Where(myRow => myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType)
                                      .ToList();

            DataTable result = new DataTable();
            if (rowList != null && rowList.Count > 0)
            {
                // Convert the list of DataRows back to a DataTable
                result = rowList.CopyToDataTable();


                if (result.Rows.Count > 0)
                {
                    // Computed column formed as second column + " [" + first column + "]". For
                    // example, a row whose second column is Sales and first column is S01 gets the
                    // label "Sales [S01]".
                    DataColumn tempColumn = result.Columns.Add("DESC_CODE");
                    tempColumn.Expression = result.Columns[1].ColumnName + "+' ['+" + result.Columns[0].ColumnName + "+']'";
                    // This sort affects only the DefaultView that dropdown binding uses. The JSON
                    // list below walks the table rows in their original order.
                    result.DefaultView.Sort = result.Columns[1].ColumnName.ToString() + " ASC";
                }

                dataList = result.AsEnumerable()
                     .Select(row => new
                     {
                         value = row["CODE"].ToString(),
                         label = row["DESC_CODE"].ToString()

                     }).Cast<object>().ToList();

                return new Tuple<List<object>, DataTable>(dataList, result);
            }
            else
            {
                return new Tuple<List<object>, DataTable>(new List<object>(), new DataTable());
            }
        }

        /// <summary>
        /// Text that does not parse counts as 0. For example, rate "12.5" with hours "3" gives
        /// 37.5, and rate "abc" gives 0.
        /// </summary>
        private decimal CalculateAmount(string rate, string hourDay)
        {
            decimal result = 0m;
            result = ParseDecimal(rate) * ParseDecimal(hourDay);
            return result;
        }

        /// <summary>
        /// Parses with the current culture and returns 0 instead of throwing on bad text.
        /// </summary>
        private decimal ParseDecimal(string value)
        {
            decimal parsedValue;
            return decimal.TryParse(value, out parsedValue) ? parsedValue : 0m;
        }

        private double ParseDoublel(string value)
        {
            double parsedValue;
            return double.TryParse(value, out parsedValue) ? parsedValue : 0;
        }
        /// <summary>
        /// Empty text maps to DateTime.MinValue, which callers treat as "no date". Null also yields
        /// MinValue through Convert.ToDateTime. Other text is parsed with the current culture, and
        /// text that cannot be read as a date throws a FormatException.
        /// </summary>
        private DateTime ParseDateTime(string value)
        {
            if (value == string.Empty)
                return DateTime.MinValue;
            else
                return Convert.ToDateTime(value);
        }

        /// <summary>
        /// Turns each posted grid data row into an OTDATA for BatchInsertOtData or
        /// BatchUpdateOTData. Values come from the controls as the user left them, not from the
        /// database.
        /// </summary>
        private List<OTDATA> GetCurrentData()
        {
            var currData = new List<OTDATA>();
            foreach (GridViewRow item in GridView1.Rows)
            {
                if (item.RowType == DataControlRowType.DataRow)
                {
                    var hfOTFreq = (item.FindControl("hfOTFreq") as HtmlInputHidden)?.Value;

                    // The hidden field must hold at least seven '|'-separated parts. Parts 0 to 6
                    // become FIX1_FREQ to FIX7_FREQ, and anything that does not convert becomes 0.
                    var _arrOTFreq = hfOTFreq.Split('|');
                    decimal x1FreqField = SafeConvertToDouble(_arrOTFreq[0]);
                    decimal x15FreqField = SafeConvertToDouble(_arrOTFreq[1]);
                    decimal x2FreqField = SafeConvertToDouble(_arrOTFreq[2]);
                    decimal x25FreqField = SafeConvertToDouble(_arrOTFreq[3]);
                    decimal x3FreqField = SafeConvertToDouble(_arrOTFreq[4]);
                    decimal x4FreqField = SafeConvertToDouble(_arrOTFreq[5]);
                    decimal HourFreqField = SafeConvertToDouble(_arrOTFreq[6]);

                    decimal total = x1FreqField + x15FreqField + x2FreqField + x25FreqField + x3FreqField + x4FreqField + HourFreqField;

                    DateTime startDateField = default;
                    // An empty start-date box gives MinValue, which then fails the year > 1900
                    // test below.
                    if (ParseDateTime((item.FindControl("txtStartDate") as TextBox)?.Text) == DateTime.MinValue)
                        startDateField = DateTime.MinValue;
                    else
                        startDateField = ParseDateTime((item.FindControl("txtStartDate") as TextBox)?.Text);

                    DateTime endDateField = default;
                    if (ParseDateTime((item.FindControl("txtEndDate") as TextBox)?.Text) == DateTime.MinValue)
                        endDateField = DateTime.MinValue;
                    else
                        endDateField = ParseDateTime((item.FindControl("txtEndDate") as TextBox)?.Text);

                    // Text that TimeSpan.TryParse rejects, including an empty box, leaves the time
                    // null.
                    TimeSpan? timeInField = TimeSpan.TryParse(((TextBox)item.FindControl("txtTimeIn")).Text, out var parsedTimeIn)
                        ? TimeSpan.Parse(((TextBox)item.FindControl("txtTimeIn")).Text)
                        : null;

                    TimeSpan? timeOutField = TimeSpan.TryParse(((TextBox)item.FindControl("txtTimeOut")).Text, out var parsedTimeOut)
                        ? TimeSpan.Parse(((TextBox)item.FindControl("txtTimeOut")).Text)
                        : null;

                    // On a single-day entry with both times given, the first frequency is replaced
                    // by the clock difference in hours, rounded to 2 places. For example, 18:00 to
                    // 20:45 is 165 minutes, giving 2.75. An overnight pair such as 22:00 to 02:00
                    // comes out negative and is clamped to 0.
                    if (startDateField.Year > 1900 && endDateField.Year > 1900 && startDateField == endDateField)
                    {
                        if (timeInField.HasValue && timeOutField.HasValue)
                        {
                            var timeDiff = timeOutField.Value - timeInField.Value;

                            x1FreqField = Convert.ToDecimal(Math.Round(timeDiff.TotalMinutes / 60, 2));

                            if (x1FreqField < 0)
                                x1FreqField = 0;
                        }
                    }

                    // Recomputed because the first frequency may have been replaced above.
                    total = x1FreqField + x15FreqField + x2FreqField + x25FreqField + x3FreqField + x4FreqField + HourFreqField;

                    // Rows whose frequencies sum to zero or less are left out, so they are neither
                    // inserted nor updated.
                    if (total > 0)
                    {
                        var data = new OTDATA();
                        // Reads the key stored for this row index, so the grid's DataKeyNames must
                        // include ID.
                        data.ID = (int)GridView1.DataKeys[item.RowIndex].Values["ID"];
                        data.EMP_NO = ((TextBox)item.FindControl("txtEmpCode")).Text;
                        // Period comes from the session, and cycle and batch come from the page
                        // dropdowns at save time, so every row saved in one postback shares them.
                        data.PERIOD = LoginSession.Period;
                        data.CYCLE = ddlCycle.SelectedValue;
                        data.START_DATE = startDateField;
                        data.END_DATE = endDateField;
                        data.TIMEIN = timeInField;
                        data.TIMEOUT = timeOutField;
                        data.DEPT = ((TextBox)item.FindControl("txtDepartment")).Text;
                        data.SECTION = ((TextBox)item.FindControl("txtSection")).Text;
                        data.FIX1_FREQ = x1FreqField;
                        data.FIX2_FREQ = x15FreqField;
                        data.FIX3_FREQ = x2FreqField;
                        data.FIX4_FREQ = x25FreqField;
                        data.FIX5_FREQ = x3FreqField;
                        data.FIX6_FREQ = x4FreqField;
                        data.FIX7_FREQ = HourFreqField;
                        data.FIX8_FREQ = 0;
                        data.FIX9_FREQ = 0;
                        data.FIX10_FREQ = 0;
                        data.REMARK = ((TextBox)item.FindControl("txtRemark")).Text;
                        data.BATCHNO = ddlBatchNo.SelectedValue;

                        currData.Add(data);
                    }
                }


            }
            return currData;
        }

        /// <summary>
        /// Returns 0m for null, DBNull, an empty string, or anything Convert.ToDecimal rejects.
        /// Otherwise it returns the converted decimal, so "1.5" gives 1.5 under a culture using '.'
        /// as the decimal point.
        /// </summary>
        private decimal SafeConvertToDouble(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0m;

            string str = value as string;
            if (str != null && string.IsNullOrEmpty(str))
                return 0m;

            try
            {
                return Convert.ToDecimal(value);
            }
            catch
            {
                return 0m;
            }
        }

        /// <summary>
        /// Shows zero as an empty box; when the control is not found in the row, nothing happens.
        /// </summary>
        private void SetTextBoxValue(GridViewRow row, string controlID, double value)
        {
            TextBox textBox = (TextBox)row.FindControl(controlID);
            if (textBox != null)
            {
                // Set to empty string if the value is 0, otherwise, use the value as is
                textBox.Text = value == 0 ? string.Empty : value.ToString();
            }
        }


        /// <summary>
        /// The client posts __EVENTARGUMENT as "AddNewRow$" followed by nine '^'-separated fields:
        /// employee number, name, department, section, start date, end date, time in, time out and
        /// the OT rate string. Fewer fields throw an IndexOutOfRangeException.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            string eventArgument = Request["__EVENTARGUMENT"];

            if (!String.IsNullOrEmpty(eventArgument) && eventArgument.StartsWith("AddNewRow$"))
            {
                var _rawData = eventArgument.Replace("AddNewRow$", "").Split('^');
                var _empNoField = _rawData[0];
                var _empNameField = _rawData[1];
                var _deptField = _rawData[2];
                var _sectionField = _rawData[3];
                var _startDateField = _rawData[4];
                var _endDateField = _rawData[5];
                var _timeInField = _rawData[6];
                var _timeOutField = _rawData[7];
                var _otRateAll = _rawData[8];

                var _currData = new List<OTDATA>();
                // Existing rows are rebuilt from their controls rather than reloaded from the
                // database, so unsaved edits survive the rebind that adds the new row.
                foreach (GridViewRow item in GridView1.Rows)
                {
                    if (item.RowType == DataControlRowType.DataRow)
                    {
                        var _data = new OTDATA();
                        _data.EMP_NO = (item.FindControl("txtEmpCode") as TextBox)?.Text;
                        _data.EMP_NAME = (item.FindControl("txtEmpName") as TextBox)?.Text;
                        _data.DEPT = (item.FindControl("txtDepartment") as TextBox)?.Text;
                        _data.SECTION = (item.FindControl("txtSection") as TextBox)?.Text;
                        _data.START_DATE = ParseDateTime((item.FindControl("txtStartDate") as TextBox)?.Text) == DateTime.MinValue ? DateTime.MinValue : ParseDateTime((item.FindControl("txtStartDate") as TextBox)?.Text);
                        _data.END_DATE = ParseDateTime((item.FindControl("txtEndDate") as TextBox)?.Text) == DateTime.MinValue ? DateTime.MinValue : ParseDateTime((item.FindControl("txtEndDate") as TextBox)?.Text);
                        _data.TIMEIN = TimeSpan.TryParse(((TextBox)item.FindControl("txtTimeIn")).Text, out var parsedTimeIn)
                            ? TimeSpan.Parse(((TextBox)item.FindControl("txtTimeIn")).Text)
                            : null;
                        _data.TIMEOUT = TimeSpan.TryParse(((TextBox)item.FindControl("txtTimeOut")).Text, out var parsedTimeOut)
                            ? TimeSpan.Parse(((TextBox)item.FindControl("txtTimeOut")).Text)
                            : null;
                        // The rate and frequency strings are carried through unchanged so the
                        // row's hidden fields hold the same values after the rebind.
                        _data.OT_RATE_ALL = (item.FindControl("hfOTRate") as HtmlInputHidden)?.Value.ToString();
                        _data.OT_FREQ_ALL = (item.FindControl("hfOTFreq") as HtmlInputHidden)?.Value.ToString();
                        _data.TOTAL_FREQ = ParseDecimal((item.FindControl("txtTotalHours") as TextBox)?.Text);
                        _data.REMARK = (item.FindControl("txtRemark") as TextBox)?.Text;
                        _currData.Add(_data);
                    }
                }

                OTDATA newRow = new OTDATA();
                newRow.EMP_NO = _empNoField;
                newRow.EMP_NAME = _empNameField;
                newRow.DEPT = _deptField;
                newRow.SECTION = _sectionField;
                newRow.START_DATE = ParseDateTime(_startDateField) == DateTime.MinValue ? DateTime.MinValue : ParseDateTime(_startDateField);
                newRow.END_DATE = ParseDateTime(_endDateField) == DateTime.MinValue ? DateTime.MinValue : ParseDateTime(_endDateField);
                newRow.TIMEIN = TimeSpan.TryParse(_timeInField, out _)
                            ? TimeSpan.Parse(_timeInField)
                            : null;
                newRow.TIMEOUT = TimeSpan.TryParse(_timeOutField, out _)
                            ? TimeSpan.Parse(_timeOutField)
                            : null;
                // The new row starts with eight zero frequency parts; GetCurrentData reads only
                // the first seven.
                newRow.OT_FREQ_ALL = "0|0|0|0|0|0|0|0";
                newRow.OT_RATE_ALL = _otRateAll;
                _currData.Add(newRow);

                GridView1.DataSource = _currData;
                GridView1.DataBind();
                // Binding a list whose last row is new re-creates the footer, which is hidden
                // while rows are being added.
                GridView1.FooterRow.Visible = false;

            }
        }

        /// <summary>
        /// Replaces the grid with one empty OTDATA row and enters add mode. CommandArgument
        /// "AddNew" is kept across postbacks by the button; it makes btnSave insert rather than
        /// update, and it makes GridView1_RowDataBound disable each row's first cell.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;
            btnNew.CommandArgument = "AddNew";

            var _currData = new List<OTDATA>();

            OTDATA emptRow = new OTDATA();

            hfIsNewAdded.Value = "N";

            _currData.Add(emptRow);
            GridView1.DataSource = _currData;
            GridView1.DataBind();
            GridView1.FooterRow.Visible = false;
        }


        /// <summary>
        /// Takes the insert or update path according to btnNew.CommandArgument. The grid is rebound
        /// and a success message shown only when the adapter reports more than zero rows. A result
        /// of zero shows nothing and leaves the posted rows as they were.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                PayrollAdapter _paymentAdapter = new PayrollAdapter();
                OpenDB();

                System.Collections.Generic.List<OTDATA> currData = GetCurrentData();

                int numOfRecord = 0;
                if (btnNew.CommandArgument == "AddNew")
                    numOfRecord = _paymentAdapter.BatchInsertOtData(currData, DbConn);
                else
                    numOfRecord = _paymentAdapter.BatchUpdateOTData(currData, DbConn);

                if (numOfRecord > 0)
                {
                    // BindGrid runs while CommandArgument is still "AddNew", so RowDataBound
                    // disables each first cell; the loop below turns them back on.
                    BindGrid();
                    if (btnNew.CommandArgument == "AddNew")
                        this.MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    else
                        this.MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                
            }
            catch (Exception ex)
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            // Reached whether the save succeeded or an exception was caught and shown, so the
            // connection opened above is closed on both paths.
            CloseDB();


            // Add mode ends after any save attempt, including a failed one.
            btnNew.CommandArgument = "";
            hfIsNewAdded.Value = "";


            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                GridView1.Rows[i].Cells[0].Enabled = true;
            }
        }

        /// <summary>
        /// An event argument of "delete-by-batch" removes every record of the selected batch in one
        /// call. Otherwise each row whose cbSelectAll_item box is checked is deleted by its
        /// DataKeys ID, one call per row. The success message is shown even when no box was
        /// checked. The grid is rebound from the database after either outcome, while the
        /// connection is still open.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string eventArgument = Request["__EVENTARGUMENT"];

            PayrollAdapter _paymentAdapter = new PayrollAdapter();
            try
            {
                OpenDB();
                if (eventArgument == "delete-by-batch")
                {
                    _paymentAdapter.DeleteOTDataByBatch(ddlBatchNo.SelectedValue, DbConn);
                }
                else
                {
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                       
                        CheckBox cbSelectAll_item = (CheckBox)GridView1.Rows[i].Cells[0].FindControl("cbSelectAll_item");

                        if (cbSelectAll_item.Checked)
                        {

                            _paymentAdapter.DeleteOTData(Convert.ToInt32(GridView1.DataKeys[i].Values["ID"]), DbConn);

                        
                        }
                    }
                    
                }

       
                this.MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            BindGrid();
            CloseDB();

        }

        /// <summary>
        /// Leaves add mode and reloads the batch from the database, discarding rows that were added
        /// or edited but not saved.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            hfIsNewAdded.Value = "";
            btnNew.CommandArgument = string.Empty;
            BindGrid();
            CloseDB();
        }


        /// <summary>
        /// Rebinds the grid for the newly chosen batch under the current cycle.
        /// </summary>
        protected void ddlBatchNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindGrid();
            CloseDB();
        }
        /// <summary>
        /// Resets the rename dialog's cycle list to the single newly chosen cycle before rebinding
        /// the grid.
        /// </summary>
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            ddlRenameCycle.Items.Clear();
            ddlRenameCycle.Items.Insert(0, new ListItem(ddlCycle.SelectedValue, ddlCycle.SelectedValue));
          
            BindGrid();
            CloseDB();
        }

        /// <summary>
        /// Builds the service token from the static session wrappers, since static web methods have
        /// no page instance to call GetAccessToken on.
        /// </summary>
        protected static AccessToken GetAccessTokenStatic()
        {
            AccessToken token = new AccessToken();

            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;


            return token;
        }

        /// <summary>
        /// Returns 0 without calling the service when pdate is empty, and also when the service
        /// throws. pdate must match dd/MM/yyyy exactly to set PayeffectiveDate; otherwise the
        /// lookup still runs with that date left unset on the new Employee.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static double GetSalaryByEmpNoAndDate(string empno, string pdate)
        {
            double result = 0;
            DateTime _pdate = DateTime.Now;
            if (string.IsNullOrEmpty(pdate))
            {
                return result;
            }

            try
            {
                System.Data.DataSet dsEmployee = new System.Data.DataSet();
                AccessToken Token = GetAccessTokenStatic();
                Employee _emp = new Employee();
                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient _empAdapter = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();

                _emp.No = empno;
                if (DateTime.TryParseExact(pdate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _pdate))
                    _emp.Progression.PayeffectiveDate = _pdate;

                result = _empAdapter.GetLatestSalaryByEmpNo(_emp, Token);
                return result;
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return result;
            }
        }

        /// <summary>
        /// Copies or renames a batch for client script, using the connection token stored in the
        /// session. Batch numbers are compared trimmed and case-insensitively, so "B01 " and "b01"
        /// count as the same and are refused. Copy writes into the session period with the same
        /// cycle. "Export" and "Total" make no changes.
        /// </summary>
        [WebMethod]
        public static void ProcessFormData(string batchNo, string period, string cycle, string newBatchNo, string caller)
        {
            if (batchNo.ToLower().Trim() == newBatchNo.ToLower().Trim())
                throw new Exception("Same batch number not allowed");


            PayrollAdapter _paymentAdapter = new PayrollAdapter();

            DbConnect db = new DbConnect();
            DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
            
            db.OpenConnection(token);
            try
            {
                switch (caller)
                {
                    case "Copy":
                        _paymentAdapter.CopyBatchData(batchNo, period, cycle, newBatchNo, LoginSession.Period, cycle, db);
                        break;
                    case "Rename":
                        _paymentAdapter.RenameBatchData(batchNo, period, cycle, newBatchNo, db);
                        break;
                    case "Export":
                        break;
                    case "Total":
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            db.CloseConnection();
        }


        /// <summary>
        /// Sums AMOUNT through AMOUNT5 and TOTAL_AMOUNT over the batch's records into oCasual. It
        /// returns eight values formatted as "n2" in the current culture, joined by '|'. The first
        /// six are the amounts, then TOTAL_AMOUNT, then AMOUNT1 to AMOUNT5 added together without
        /// AMOUNT. A blank batchId, an empty result or an error gives "".
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetGrandTotalByBatch(string batchId, string cycle)
        {
            Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient CasualAllowanceBALClient = new CasualAllowanceBALClient();
            ArrayList al = new ArrayList();
            Casual oCasual = new Casual();
            List<Lorrerex.eSolution.ePayroll.BO.Casual> oCasualList = new List<Lorrerex.eSolution.ePayroll.BO.Casual>();
            if (string.IsNullOrEmpty(batchId))
            {
                return "";
            }
            try
            {
                AccessToken Token = GetAccessTokenStatic();

                oCasual.BATCHNO = batchId;
                oCasual.PERIOD_OBJ.Year = LoginSession.Year;
                oCasual.PERIOD = LoginSession.Period;
                oCasual.CYCLE = cycle;

                oCasualList = CasualAllowanceBALClient.LoadAllDataByBatchNo(oCasual, Token);

                if (oCasualList.Count > 0)
                {

                    for (int i = 0; i < oCasualList.Count; i++)
                    {

                        oCasual.AMOUNT = oCasual.AMOUNT + oCasualList[i].AMOUNT;
                        oCasual.AMOUNT1 = oCasual.AMOUNT1 + oCasualList[i].AMOUNT1;
                        oCasual.AMOUNT2 = oCasual.AMOUNT2 + oCasualList[i].AMOUNT2;
                        oCasual.AMOUNT3 = oCasual.AMOUNT3 + oCasualList[i].AMOUNT3;
                        oCasual.AMOUNT4 = oCasual.AMOUNT4 + oCasualList[i].AMOUNT4;
                        oCasual.AMOUNT5 = oCasual.AMOUNT5 + oCasualList[i].AMOUNT5;
                        oCasual.TOTAL_AMOUNT = oCasual.TOTAL_AMOUNT + oCasualList[i].TOTAL_AMOUNT;

                    }
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT1));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT2));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT3));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT4));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT5));
                    al.Add(string.Format("{0:n2}", oCasual.TOTAL_AMOUNT));
                    al.Add(string.Format("{0:n2}", oCasual.AMOUNT1 + oCasual.AMOUNT2 + oCasual.AMOUNT3 + oCasual.AMOUNT4 + oCasual.AMOUNT5));


                }
                return string.Join("|", (string[])al.ToArray(typeof(string)));
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return "";
            }

        }




        #endregion


        /// <summary>
        /// Fills the OverTimeExportData.xls template through FlexCelReport. The report data is
        /// registered from LoadData's table named "dt", along with Date, UserID and BatchNo values.
        /// Any failure returns null after a message. When the error text contains
        /// "OutOfMemoryException", it forces a garbage collection and shows a size message instead
        /// of the raw error.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string template = "../../Upload/Template/OverTimeExportData.xls";
                if (!string.IsNullOrEmpty(template))
                {
                    xls.Open(MapPath(template));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        System.Data.DataSet dataset = new System.Data.DataSet();
                        dataset = LoadData();
                        if (dataset != null)
                        {
                            fr.AddTable(dataset);
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + ": " + DateTime.Now.ToShortTimeString());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            fr.SetValue("BatchNo", ddlBatchNo.SelectedValue);
                        }
                        else
                        {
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
                int indexOut = ex.Message.IndexOf("OutOfMemoryException");
                if (indexOut >= 0)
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

        public enum ReportFormat { Excel = 1, PDF = 2 };
        /// <summary>
        /// When CreateReport returns null, nothing is written and the page renders normally with
        /// its message. Otherwise the workbook is saved to memory and sent as an attachment;
        /// Response.End ends the request, so nothing after it runs.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (null != xls)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=OverTimeDataEntry.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            // PDF output renders the first sheet on A4 with print-to-fit, after
                            // autofitting rows at a 0.9 factor parsed from text.
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));

                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=OverTimeDataEntry.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;

                    }
                }
            }
        }

        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Opens and closes DbConn itself in the finally block, so DbConn is closed when it
        /// returns. It applies the same access query as BindGrid, and the table is renamed "dt" to
        /// match the name the report data is registered under.
        /// </summary>
        protected DataSet LoadData()
        {
            OpenDB();
            PayrollAdapter _paymentAdapter = new PayrollAdapter();

            DataSet dsData = new DataSet();
            try
            {
                string _Query = GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

                DataTable dr = _paymentAdapter.GetDataForOTEntryReport(
                    DbConn,
                    LoginSession.Period,
                    ddlCycle.SelectedValue,
                    ddlBatchNo.SelectedValue,
                    _Query
                );

                dr.TableName = "dt";

                dsData.Tables.Add(dr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseDB();
            }

            return dsData;
        }


        /// <summary>
        /// Answers with eleven '|'-separated parts: FixOT1 to FixOT7, Hours, Dept, Sec and the
        /// trimmed employee name, all from the first record found. "-2" means the employee number
        /// does not exist, and "-1" means the employee has no OT data for the session period. An
        /// empty empno or an error returns the default string.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetOTRate(string empno)
        {
            string result = "0|0|0|0|0|0|0|0|NONE|NONE|NAME";

            string _Period = LoginSession.Period;
            PayrollAdapter _paymentAdapter = new PayrollAdapter();

         

            if (string.IsNullOrEmpty(empno))
            {
                return result;
            }

            try
            {
                DbConnect db = new DbConnect();
                DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
                db.OpenConnection(token);

                var checkEmpNo = _paymentAdapter.IsExistEmployeeNumber(db, empno);
                if (checkEmpNo.Count == 0)
                {
                    db.CloseConnection();
                    return "-2";
                }

                List<EmployeeOTData> _OTAdapter = _paymentAdapter.GetCombinedEmployeeOTDataByPeriodAndEmpNo(db, _Period, empno);

                db.CloseConnection();

                if (_OTAdapter.Count == 0)
                    return "-1";

                result = _OTAdapter[0].FixOT1.ToString() + "|" + _OTAdapter[0].FixOT2.ToString() + "|" + _OTAdapter[0].FixOT3.ToString() + "|" + _OTAdapter[0].FixOT4.ToString() + "|" + _OTAdapter[0].FixOT5.ToString() + "|" + _OTAdapter[0].FixOT6.ToString() + "|" + _OTAdapter[0].FixOT7.ToString() + "|" + _OTAdapter[0].Hours.ToString() + "|" + _OTAdapter[0].Dept.ToString() + "|" + _OTAdapter[0].Sec.ToString() + "|" + _OTAdapter[0].Emp_Name.Trim();
                return result;
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return result;
            }
        }

        /// <summary>
        /// Static, so it reads the cycle from the session rather than from ddlCycle. It applies the
        /// same access query as BindGrid and returns null when anything throws.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static List<OTDATA> GetSummary(string batchNo)
        {

          
            PayrollAdapter _paymentAdapter = new PayrollAdapter();

            try
            {
                DbConnect db = new DbConnect();
                DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
                db.OpenConnection(token);

                // 获取权限查询条件
                string _Query = GetAllQueryToLastPaymentDateStatic(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());


                List<OTDATA> result = _paymentAdapter.GetEmployeeHoursSummary(db, batchNo, LoginSession.Period, LoginSession.Cycle, _Query);

                db.CloseConnection();

                return result;
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return null;
            }
        }


        public class EmployeeHoursSummary
        {
            public string EMP_NO { get; set; }
            public string EMP_NAME { get; set; }
            public decimal TOTAL_HOURS { get; set; }
        }

        /// <summary>
        /// Null, DBNull and a zero TimeSpan all display as blank. Parseable values are cut to hours
        /// and minutes, so 18:30:00 becomes "18:30". Anything that does not parse also gives blank.
        /// </summary>
        protected string FormatTime(object timeValue)
        {
            if (timeValue == null || timeValue == DBNull.Value)
                return string.Empty;

            if (timeValue is TimeSpan timeSpan && timeValue.ToString() == "00:00:00")
                return string.Empty;

            // 尝试将 timeValue 解析为 TimeSpan
            if (TimeSpan.TryParse(timeValue.ToString(), out TimeSpan parsedTime))
            {
                return parsedTime.ToString(@"hh\:mm"); // 格式为 "小时:分钟"
            }

            return string.Empty; // 解析失败时返回空字符串
        }

        /// <summary>
        /// Data rows add their TOTAL_FREQ to totalHourDay, with unparseable values counting as 0.
        /// The footer is bound after all data rows and shows the sum with two decimals. In add mode
        /// each row's first cell, which holds the delete checkbox, is disabled.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.DataItem != null)
                {
                    decimal hourDay = 0;
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "TOTAL_FREQ")?.ToString(), out hourDay);
                    totalHourDay += hourDay;
                }

                if (btnNew.CommandArgument == "AddNew")
                    e.Row.Cells[0].Enabled = false;
            }
            else if (e.Row.RowType == DataControlRowType.Footer)
            {
                Label lblHourDayTotal = (Label)e.Row.FindControl("lblHourDayTotal");
                if (lblHourDayTotal != null) lblHourDayTotal.Text = totalHourDay.ToString("N2");
            }
        }

        /// <summary>
        /// The header row is still rendered but hidden with an inline display:none style.
        /// </summary>
        protected void GridView1_PreRender(object sender, EventArgs e)
        {
            if (GridView1.HeaderRow != null)
            {
                GridView1.HeaderRow.Style["display"] = "none";
            }
        }




    }
}
