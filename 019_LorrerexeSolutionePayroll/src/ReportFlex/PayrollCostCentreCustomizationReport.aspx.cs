/*
 * Lets a user choose companies, an employee range, pay cycles, a company ID and a payment date,
 * then downloads payroll cost-centre figures as a CSV file. On the first request Page_Load fills
 * the company list, the employee range and the cycle ticks. On the export click, Check validates
 * the two text boxes, GetValue turns the selections into SQL fragments on the period, cycle and
 * report utility objects, and ExportReport streams the file. ExportReport calls CreateReport,
 * which calls LoadData for a DataSet holding "Result" and "TEMPLATE_MAPPING_PAYITEM" tables,
 * writes the CSV to a timestamped file under Upload/GLReport and returns its path. Each request
 * gets a new page instance, so GetValue must run before LoadData reads period, cycleObj and
 * reportUtil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayrollCostCentreCustomizationReport : EPayrollBasePage

    {
        #region Parameters
        /// <summary>
        /// Read on every request and passed to the company service in BindMultiCompany.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        Lorrerex.eSolution.ePayroll.BO.User userObj = null;
        Lorrerex.eSolution.ePayroll.BO.Cycle cycleObj = null;
        /// <summary>
        /// Set only on the first load; ddlEmployee_DataBind reads its XQuery and UQuery to filter
        /// the employee lists.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.Query queryObj = null;
        Lorrerex.eSolution.ePayroll.BO.GL glObj = null;
        Lorrerex.eSolution.ePayroll.BO.Period period = null;
        Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil = null;
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL = null;
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

        /// <summary>
        /// year, FromDate and ToDate are set only on the first load and give the employee lists a 1
        /// January to 31 December span of the login year.
        /// </summary>
        int year;
        int Month;
        DateTime FromDate;
        DateTime ToDate;
        string CompanyID = "";
        CostCentreTemplateMappingAdapter CstTemplateMappingAdapter;

        /// <summary>
        /// Writer for the CSV being built; CreateReport assigns it inside its using statement, so
        /// it is disposed when that block ends.
        /// </summary>
        public StreamWriter StreamWriter { get; set; }

        /// <summary>
        /// Messages keyed by area. Dictionary.Add throws on a duplicate key, so each key can be
        /// added only once per request.
        /// </summary>
        protected Dictionary<string, string> Message { get; set; } = new Dictionary<string, string>();
        #endregion

        #region Page Method

        /// <summary>
        /// The access token is read on every request, but the query object, date range and controls
        /// are built only when the request is not a postback, so the user's selections survive the
        /// export click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            EPayrollToken token = Session["EPayrollToken"] as EPayrollToken;
            if (!IsPostBack)
            {
                queryObj = new Lorrerex.eSolution.ePayroll.BO.Query();
                queryObj.XQuery = EPayrollSession.XQuery;
                queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
                lblPeriod.Text = LoginSession.Period;
                year = LoginSession.Year.ToInt();
                Month = LoginSession.Month.ToInt();
                FromDate = Convert.ToDateTime("01/01/" + year.ToString());
                ToDate = Convert.ToDateTime("31/12/" + year.ToString());

                // An empty query code on the session token is shown as "ALL".
                lblQuerySelect.Text = string.IsNullOrEmpty(token.QueryCode) ? "ALL" : token.QueryCode;
                InitializeControls();
            }
        }

        private void InitializeControls()
        {
            // The connection is opened before the binders that use DbConn and closed after them.
            OpenDB();
            BindMultiCompany();
            ddlEmployee_DataBind();
            PopulateCycle();
            chkHeader.Checked = false;
            CloseDB();
        }

        protected void BindMultiCompany()
        {
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient empServBal = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
            DataTable dtCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];

            // The loop walks the array returned by Select, not the Rows collection, so removing
            // the ALL and NONE rows does not disturb the iteration.
            DataRow[] drow = dtCompany.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
            if (drow.Length > 0)
            {
                foreach (DataRow dr in drow)
                {
                    dtCompany.Rows.Remove(dr);
                }
            }
            // Display text becomes "CODE(Name)": code "A01 " with name "Alpha " becomes
            // "A01(Alpha)".
            foreach (DataRow dr in dtCompany.Rows)
            {
                dr["CompanyName"] = dr["CompanyCode"].ToString().Trim() + "(" + dr["CompanyName"].ToString().Trim() + ")";
            }
            // Commits the removals and edits so the bound table holds no pending row states.
            dtCompany.AcceptChanges();

            mtsddlCompany.DataBind(dtCompany);
        }

        private void ddlEmployee_DataBind()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", queryObj.XQuery, queryObj.UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
            // Selecting the first and last entries makes the default range cover every employee in
            // the list.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, blank items keep both lists bindable, the message records
                // which query filters were applied, and the export button is disabled.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
                string ddpdEmpMsg = string.Empty;
                ddpdEmpMsg += "There is no employee selection available for generating the report. ";
                ddpdEmpMsg += !string.IsNullOrEmpty(queryObj.XQuery) ? "Query Selection Applied. " : "";
                ddpdEmpMsg += !string.IsNullOrEmpty(queryObj.UQuery) ? "Company Select Query Applied. " : "";
                Message.Add("Employee", ddpdEmpMsg);
                btnExportCSV.Enabled = false;
            }
        }

        private void PopulateCycle()
        {
            // The session LoginToken must be present; each checkbox in both lists whose value
            // equals its cycle is ticked, so the current cycle is selected by default.
            string curCycle = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            //Retrieve and settle the pay cycles for the payroll processing
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == curCycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == curCycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// GetValue must run before ExportReport, because LoadData reads the objects GetValue
        /// creates.
        /// </summary>
        protected void btnExportCSV_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                GetValue();
                ExportReport();
            }
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// Check input value is right or not
        /// </summary>
        /// <returns>proper or not</returns>
        public Boolean Check()
        {
            // The company ID is checked first, so when both boxes are empty only the company
            // message is shown.
            if (string.IsNullOrEmpty(txtCompanyID.Text.ToString()))
            {
                MsgBoxPayroll(this, MessageIcon.Error, "Please key in companyID.");
                return false;
            }
            else if (string.IsNullOrEmpty(txtPaymentDate.Text.ToString()))
            {
                MsgBoxPayroll(this, MessageIcon.Error, "Please select payment date.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get selected value of control
        /// </summary> 
        private void GetValue()
        {
            cycleObj = new Lorrerex.eSolution.ePayroll.BO.Cycle();
            glObj = new Lorrerex.eSolution.ePayroll.BO.GL();
            period = new Lorrerex.eSolution.ePayroll.BO.Period();
            userObj = new Lorrerex.eSolution.ePayroll.BO.User();
            reportUtil = new Lorrerex.eSolution.ePayroll.BO.ReportUtility();

            period.Value = LoginSession.Period;
            //Company formatting

            userObj.UserID = EPayrollSession.sUserId;

            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // An empty company selection is treated as all companies: every box is ticked before
            // Value is read.
            if (mtsddlCompany.Value.Trim() == "")
            {

                mtsddlCompany.ClickOnCheckAll(true);
            }
            string[] myinput = mtsddlCompany.Value.Split(',');
            string Value = "";
            string strCompany;
            // Each code is quoted with inner single quotes doubled. For example, "A01,B'2" becomes
            // "'A01','B''2',", and after the trailing comma is removed it becomes "AND P.COMPANY
            // IN ('A01','B''2') ".
            foreach (string a in myinput)
            {
                Value += "'" + a.ToString().Replace("'", "''") + "',";
            }
            strCompany = Value.Remove(Value.Length - 1);
            reportUtil.Company = "AND P.COMPANY IN (" + strCompany.Trim() + ") ";
            cycleObj.sCycle = GetSelectedCycle();  //Pass selected cycles for SQL query
        }

        /// <summary>
        /// Joins the ticked cycles of both lists with "','" and leaves off the outer quotes. For
        /// example, M in the first list and S in the second build "M','S','", and trimming the last
        /// three characters gives "M','S". With nothing ticked it returns an empty string.
        /// </summary>
        private string GetSelectedCycle()
        {
            string str = "";
            string topCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {

                if (ckbCycle1.Items[i].Selected)
                {
                    str = ckbCycle1.Items[i].Value.ToString() + "','";
                    topCycle += str;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {

                if (ckbCycle2.Items[i].Selected)
                {
                    str = ckbCycle2.Items[i].Value.ToString() + "','";
                    topCycle += str;
                }
            }

            if (topCycle.Length > 3)
            {
                topCycle = topCycle.Substring(0, topCycle.Length - 3);
            }

            // Full month overrides any ticked cycles with a fixed list of nine cycle codes.
            if (ckbFullMonth.Checked)
                topCycle = "E','M','S','B','1','2','3','4','5";

            return topCycle;
        }

        /// <summary>
        /// Sends the file built by CreateReport to the browser as an attachment named after the
        /// login period, then deletes the file from disk. Nothing is sent when CreateReport returns
        /// null, because it has already shown a prompt.
        /// </summary>
        public void ExportReport()
        {

            object filePath = CreateReport();
            if (filePath != null)
            {
                try
                {
                    string reportname = "PayrollCostCentreAllocationReport_" + LoginSession.Period + ".csv";
                    using (var outStream = new MemoryStream())
                    {
                        string path = filePath as string;
                        // The whole file is copied into memory so its length is known for the
                        // Content-Length header.
                        FileStream sourceStream = new FileStream(path, FileMode.Open);
                        sourceStream.CopyTo(outStream);
                        outStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + reportname);
                        Response.AddHeader("Content-Length", outStream.Length.ToString());
                        Response.ContentEncoding = Encoding.ASCII;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outStream.ToArray());
                        // Adds a cookie named fileDownloadToken carrying the hidden TokenValue
                        // field's value to the download response.
                        Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        sourceStream.Close();
                        // The source stream is closed before the delete so the file is no longer
                        // held open, and the delete comes only after the response is flushed.
                        File.Delete(path);
                        Response.End();
                    }
                }
                catch (Exception ex)
                {
                    // Out-of-memory is detected from the message text; in that case the size
                    // prompt is shown, followed by the general prompt with the exception text.
                    if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                    {
                        GC.Collect();
                        MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    }
                    MsgBox.ErrPrompt(Page, ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the full path of the written CSV, or null when LoadData returns null, when
        /// Result has no rows, or when any step throws. In the last case the prompt shows
        /// DbConn.ErrMsg rather than the exception text.
        /// </summary>
        private Object CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                DataSet MasterDs = new DataSet();
                MasterDs = LoadData();
                if (MasterDs != null)
                {
                    if (MasterDs.Tables["Result"].Rows.Count > 0)
                    {
                        // The name carries a timestamp to the second, such as
                        // GLReport_20240315093005.csv, and is mapped to a physical path.
                        string strFileName = "../Upload/GLReport/GLReport_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
                        string strPathName = HttpContext.Current.Server.MapPath(strFileName);
                        using (var outStream = new MemoryStream())
                        using (StreamWriter csvFile = StreamWriter = new StreamWriter(outStream, Encoding.ASCII))
                        {
                            DataTable templateData = MasterDs.Tables["TEMPLATE_MAPPING_PAYITEM"];

                            // The first column name and the four fixed names are written as they
                            // are. Any other column is a pay item: its name, stripped of square
                            // brackets, is looked up in TEMPLATE_MAPPING_PAYITEM and replaced by
                            // DESCRIPTION. A pay item with no mapping row makes drTemp[0] throw,
                            // which lands in the catch and returns null.
                            if (chkHeader.Checked)
                            {
                                Boolean FirstCol = true;
                                foreach (DataColumn column in MasterDs.Tables["Result"].Columns)
                                {
                                    if (FirstCol)
                                    {
                                        StreamWriter.Write(column.ToString().Trim());
                                        FirstCol = false;
                                    }
                                    else
                                    {
                                        if (column.ToString().Trim() == "COMPANY" || column.ToString().Trim() == "Payment Date" || column.ToString().Trim() == "Payroll Period" || column.ToString().Trim() == "Cost Centre ID")
                                            StreamWriter.Write("," + column.ToString().Trim());
                                        else
                                        {
                                            DataRow[] drTemp = templateData.Select("PAYITEM='" + column.ToString().Replace("[", "").Replace("]", "").Trim() + "'");
                                            StreamWriter.Write("," + drTemp[0]["DESCRIPTION"].ToString().Trim());
                                        }
                                    }
                                }
                                StreamWriter.Flush();
                                StreamWriter.WriteLine();
                            }

                            // Rows are formatted by position, not by name, so Result must keep
                            // this order: column 0 as it is, columns 1 and 2 as dates, column 3 as
                            // trimmed text, and every later column as a decimal; the last column
                            // ends the line.
                            int ColCount = MasterDs.Tables["Result"].Columns.Count;
                            DataTable dtGlData = MasterDs.Tables["Result"];
                            foreach (DataRow dr in dtGlData.Rows)
                            {
                                for (int x = 0; x <= ColCount - 1; x++)
                                {
                                    if (x < ColCount - 1)
                                    {
                                        if (x == 0)
                                        {
                                            StreamWriter.Write(dr[x].ToString());
                                        }
                                        else if (x == 1 || x == 2 || x == 3)
                                        {
                                            // Dates are written as ddMMyyyy, so 15 March 2024
                                            // becomes "15032024".
                                            StreamWriter.Write("," + (x == 1 || x == 2 ? Convert.ToDateTime(dr[x]).ToString("ddMMyyyy") : dr[x].ToString().Trim()));
                                        }
                                        else
                                            StreamWriter.Write("," + Convert.ToDecimal(dr[x]).ToString("#0.00"));
                                    }
                                    else
                                    {
                                        // Decimals use "#0.00", so 1234.5 becomes "1234.50" and 0
                                        // becomes "0.00"; a value that is not numeric throws and
                                        // ends in the catch.
                                        StreamWriter.Write("," + Convert.ToDecimal(dr[x]).ToString("#0.00"));
                                        StreamWriter.WriteLine();
                                    }
                                }
                                StreamWriter.Flush();
                            }

                            // The target directory, taken as the path up to the last separator, is
                            // created when it does not exist.
                            if (!Directory.Exists(strPathName.Substring(0, strPathName.LastIndexOf(Path.DirectorySeparatorChar))))
                                Directory.CreateDirectory(strPathName.Substring(0, strPathName.LastIndexOf(Path.DirectorySeparatorChar)));
                            using (var file = new FileStream(strPathName, FileMode.Create, FileAccess.ReadWrite))
                            {
                                outStream.Position = 0;
                                // Flush pushes buffered text into the memory stream before it is
                                // copied; MemoryStream.WriteTo writes the whole buffer to the
                                // file.
                                StreamWriter.Flush();
                                outStream.WriteTo(file);
                            }
                            return strPathName;
                        }
                    }
                    else
                    {
                        MsgBox.ErrPrompt(this.Page, "Empty Data");
                        return null;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return null;
            }
        }

        /// <summary>
        /// The value must be a boxed decimal, since unboxing any other type throws
        /// InvalidCastException; for example, 12.5m gives "12.50".
        /// </summary>
        protected object CheckAndGetDecimalStr(object value, string format = "#0.00")
        {
            decimal jj = (decimal)value;
            return jj.ToString(format);
        }

        /// <summary>
        /// Returns the cell text at the given column index; a DBNull cell gives an empty string.
        /// </summary>
        public virtual object GetValue(DataRow drGlData, int column)
        {
            string strValue = drGlData[column].ToString();

            return strValue;
        }
        /// <summary>
        /// Call SP to load data 
        /// </summary>
        /// <returns>DataSet</returns>
        private DataSet LoadData()
        {
            DataSet MasterDs = new DataSet();
            CstTemplateMappingAdapter = new Lorrerex.eSolution.ePayroll.Adapter.CostCentreTemplateMappingAdapter();

            // The payment date is parsed with the current culture. Text that cannot be parsed
            // throws here, before OpenDB, and is caught by CreateReport's catch.
            DateTime paymentDate = Convert.ToDateTime(txtPaymentDate.Text);
            CompanyID = txtCompanyID.Text.Trim();

            OpenDB();
            try
            {
                // Uses the company ID, the payment date and the objects filled by GetValue. Any
                // error text left in DbConn.ErrMsg is shown and turns the result into null.
                MasterDs = CstTemplateMappingAdapter.GetPayrollCostCentreCustomizationReport(CompanyID, paymentDate, period, cycleObj, reportUtil, ref DbConn);

                if (DbConn.ErrMsg != string.Empty)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return null;
                }
                else
                {
                    return MasterDs;
                }
            }
            finally
            {
                // CloseDB runs in finally, so the connection is closed on both return paths and
                // when the adapter throws.
                CloseDB();
            }
        }
        #endregion
    }
}
