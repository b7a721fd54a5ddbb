using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    /// <summary>
    /// The members the import page's pieces call and that stand nowhere, written from their callers:
    /// the template lists and header, the Excel upload, and the helpers of the handlers that run the
    /// import procedures (PayConnection, messages, the login values).
    /// </summary>
    public partial class WebImportModOS : EPayrollBasePage
    {
        #region "Template lists and header"
        /// <summary>The import types the page's runs tell apart (DDLType).</summary>
        protected void BindDropdownlistType()
        {
            string selected = DDLType.SelectedValue;
            DDLType.Items.Clear();
            foreach (string type in new string[] { "ALLOWANCE", "EMPLOYEE", "CAREER", "OT", "PAYROLL", "DYNAMICPAYROLL", "INCENTIVES" })
                DDLType.Items.Add(new ListItem(type, type));
            if (DDLType.Items.FindByValue(selected) != null)
                DDLType.SelectedValue = selected;
        }

        /// <summary>The templates (IMPORTTRXHD) in the header list and in the process page's list.</summary>
        protected void BindDropdownlistTempID()
        {
            string selected = DDLTempID.SelectedValue;
            string selectedProc = ddlTempIDProc.SelectedValue;
            OpenDB();
            DataTable dt = new DataTable();
            DbConn.FillTable("Select TEMPID, TEMPNAME from IMPORTTRXHD order by TEMPID", false, ref dt);
            CloseDB();
            DDLTempID.Items.Clear();
            ddlTempIDProc.Items.Clear();
            foreach (DataRow r in dt.Rows)
            {
                DDLTempID.Items.Add(new ListItem(r["TEMPID"].ToString().TrimEnd(), r["TEMPID"].ToString().TrimEnd()));
                ddlTempIDProc.Items.Add(new ListItem(r["TEMPID"].ToString().TrimEnd(), r["TEMPID"].ToString().TrimEnd()));
            }
            if (DDLTempID.Items.FindByValue(selected) != null)
                DDLTempID.SelectedValue = selected;
            if (ddlTempIDProc.Items.FindByValue(selectedProc) != null)
                ddlTempIDProc.SelectedValue = selectedProc;
        }

        /// <summary>Shows the header of the template chosen in DDLTempID.</summary>
        protected void RefreshAndGetData()
        {
            if (DDLTempID.Items.Count == 0)
                return;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", DDLTempID.SelectedValue);
            OpenDB();
            DataTable dt = new DataTable();
            DbConn.FillTable("Select * from IMPORTTRXHD Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID", false, ref dt, DbConn.GetParamDictionary(param));
            CloseDB();
            if (dt.Rows.Count == 0)
                return;
            DataRow r = dt.Rows[0];
            txtTempID.Text = r["TEMPID"].ToString().TrimEnd();
            txtTempName.Text = r["TEMPNAME"].ToString().TrimEnd();
            SelectValue(DDLType, r["TEMPTYPEID"].ToString().TrimEnd());
            txtType.Text = DDLType.SelectedItem != null ? DDLType.SelectedItem.Text : "";
            SelectValue(DDLFormat, r["TEMPFILEFORMAT"].ToString().TrimEnd());
            txtFormat.Text = DDLFormat.SelectedItem != null ? DDLFormat.SelectedItem.Text : "";
            SelectValue(ddlFormatFormula, r["TEMPFORMAT"].ToString().TrimEnd());
            ListItem ws = ddlWS.Items.FindByText(r["TEMPWORKSHEET"].ToString().TrimEnd());
            if (ws != null) ddlWS.SelectedIndex = ddlWS.Items.IndexOf(ws);
            chkActive.Checked = r["TEMPISACTIVE"].ToString().TrimEnd() == "T";
            txtFileName.Text = r["TEMPFILENAME"].ToString().TrimEnd();
        }

        private static void SelectValue(DropDownList ddl, string value)
        {
            if (ddl.Items.FindByValue(value) != null)
                ddl.SelectedValue = value;
        }

        /// <summary>Deletes the template chosen in DDLTempID with its columns.</summary>
        protected void DeleteData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TEMPID", DDLTempID.SelectedValue);
            OpenDB();
            DbConn.ExecuteNonQuery("Delete from IMPORTTRXDT Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID", false, DbConn.GetParamDictionary(param));
            DbConn.ExecuteNonQuery("Delete from IMPORTTRXHD Where TEMPID=" + DbConn.GetParamSyntax() + "TEMPID", false, DbConn.GetParamDictionary(param));
            CloseDB();
            txtTempID.Text = "";
            BrowseMode();
        }
        #endregion

        #region "Upload"
        /// <summary>
        /// Loads the chosen worksheet of an uploaded Excel file into its own table (IMPFL_user_file,
        /// one text column per heading of the first row) and records the file in IMPFLLOG; false when
        /// the file can't be read.
        /// </summary>
        private bool GetExcelDataSet(string filename, string orifilename)
        {
            string CompCode = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
            string TempTable = "IMPFL_" + CompCode + "_" + System.IO.Path.GetFileNameWithoutExtension(orifilename);
            TempTable = new string(TempTable.Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
            try
            {
                XlsFile xls = new XlsFile(true);
                xls.Open(filename);
                int sheet = Convert.ToInt32(ddlWS.SelectedValue.ToString().TrimEnd());
                if (sheet >= 1 && sheet <= xls.SheetCount) xls.ActiveSheet = sheet;
                int cols = xls.ColCount;
                List<string> statements = new List<string>();
                string create = "CREATE TABLE [" + TempTable + "] (";
                for (int c = 1; c <= cols; c++)
                    create += (c > 1 ? ", " : "") + "[" + Convert.ToString(xls.GetCellValue(1, c)).Trim().Replace("]", "]]") + "] NVARCHAR(255) NULL";
                statements.Add(create + ")");
                for (int r = 2; r <= xls.RowCount; r++)
                {
                    string values = "";
                    for (int c = 1; c <= cols; c++)
                    {
                        object v = xls.GetCellValue(r, c);
                        values += (c > 1 ? ", " : "") + (v == null ? "NULL" : "'" + Convert.ToString(v).Replace("'", "''") + "'");
                    }
                    statements.Add("INSERT INTO [" + TempTable + "] VALUES (" + values + ")");
                }
                csWebImportMod cFunct = new csWebImportMod();
                OpenDB();
                ReportFlexAdapter RptAdap = new ReportFlexAdapter();
                RptAdap.UpdateQuery2(ref DbConn, "Drop table [" + TempTable + "]");
                RptAdap.UpdateQuery2(ref DbConn, "Delete from IMPFLLOG where TempTable= '" + TempTable + "'");
                bool result = RptAdap.UpdateQuery2(ref DbConn, string.Join("; ", statements));
                if (result)
                    result = RptAdap.UpdateQuery2(ref DbConn, cFunct.GetSQLFileStatus(TempTable, orifilename, ddlTempIDProc.SelectedValue.ToString().TrimEnd(), CompCode));
                CloseDB();
                return result;
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, "Please check excel import file. " + ex.Message);
                return false;
            }
        }
        #endregion

        #region "Helpers of the handlers that run the import procedures"
        protected enum enumMessage { ConfirmDelete, itemRequired, categoryRequired, Warning, notSelected, Error, Information }

        protected static class MessageCode
        {
            public static string Message(enumMessage message)
            {
                switch (message)
                {
                    case enumMessage.ConfirmDelete: return "Are you sure you want to delete this record?";
                    case enumMessage.itemRequired: return "Pay code is required.";
                    case enumMessage.categoryRequired: return "Category is required.";
                    case enumMessage.notSelected: return "No record selected.";
                    default: return message.ToString();
                }
            }
        }

        protected static class MessagesCodes
        {
            public const int ERR_REMOVE_SUCCESS = 0;
        }

        /// <summary>A procedure's result message: "number|text" or a text alone (number -1).</summary>
        protected class QueryMessage
        {
            private string message = "";
            public string Message
            {
                get { return message; }
                set { message = value ?? ""; }
            }
            public int ErrNumber
            {
                get
                {
                    int n;
                    string head = message.Split('|')[0].Trim();
                    return int.TryParse(head, out n) ? n : -1;
                }
            }
            public string Text
            {
                get { int i = message.IndexOf('|'); return i >= 0 ? message.Substring(i + 1) : message; }
            }
        }

        protected QueryMessage QueryMsg = new QueryMessage();

        protected string GetMessage(enumMessage message)
        {
            return MessageCode.Message(message);
        }

        protected string GetMessage(int errNumber)
        {
            return errNumber == MessagesCodes.ERR_REMOVE_SUCCESS ? "Removed." : QueryMsg.Text;
        }

        protected string GetFieldLabel(string name)
        {
            return name;
        }

        protected void Alert(string title, string message)
        {
            MsgBox.MsgPrompt(this.Page, title + ": " + message);
        }

        protected void Alert(string title, string message, bool isError)
        {
            if (isError)
                MsgBox.ErrPrompt(this.Page, title + ": " + message);
            else
                MsgBox.MsgPrompt(this.Page, title + ": " + message);
        }

        /// <summary>Asks in the remove panel; its OK button runs the action named by key.</summary>
        protected void popupConfirmDelete(string message, string key)
        {
            Label4.Text = message;
            hfRemove.Value = key;
            DivRemoveDoc.Visible = true;
        }

        protected static class StringUtility
        {
            public static bool IsEmptyOrSpace(string value)
            {
                return value == null || value.Trim().Length == 0;
            }

            public static string CheckValue(object value)
            {
                return value == null || value == DBNull.Value ? "" : value.ToString().Trim();
            }

            public static string CheckValueExt(object value)
            {
                return CheckValue(value);
            }

            public static int CheckValueExt(object value, int defaultValue)
            {
                int n;
                return int.TryParse(CheckValue(value), out n) ? n : defaultValue;
            }
        }

        protected string CurrentCompanyID()
        {
            return ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
        }

        protected string CurrentUserID()
        {
            return ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper();
        }

        protected string CurrentPeriod()
        {
            return ((LoginToken)Session["LoginToken"]).Period.ToUpper();
        }

        protected string CurrentCycle()
        {
            return ((LoginToken)Session["LoginToken"]).Cycle.ToUpper();
        }

        protected string CurrentPayCode()
        {
            return ddlPayCode.SelectedValue;
        }

        /// <summary>Runs the page's stored procedures on a connection of its own.</summary>
        protected class ProcConnection
        {
            private readonly WebImportModOS page;
            public ProcConnection(WebImportModOS page) { this.page = page; }

            private Dictionary<string, object> Params(DbConnect db, Dictionary<string, object> param)
            {
                return db.GetParamDictionary(param);
            }

            public DataTable ExecuteProc(string procedure, Dictionary<string, object> param)
            {
                DataTable dt = new DataTable();
                page.OpenDB();
                page.DbConn.ExecuteStoredProcedure(procedure, ref dt, Params(page.DbConn, param));
                page.CloseDB();
                return dt;
            }

            public void ExecuteNonQueryProc(string procedure, Dictionary<string, object> param)
            {
                page.OpenDB();
                page.DbConn.ExecuteStoredProcedure(procedure, Params(page.DbConn, param));
                page.CloseDB();
            }

            /// <summary>The procedure's first row as pRetVal, vResultMsg and vReturn ("1" when it fails).</summary>
            public Hashtable ExecuteProcOutput(string procedure, Dictionary<string, object> param)
            {
                Hashtable result = new Hashtable();
                DataTable dt = new DataTable();
                page.OpenDB();
                bool ok = page.DbConn.ExecuteStoredProcedure(procedure, ref dt, Params(page.DbConn, param));
                string error = page.DbConn.ErrMsg;
                page.CloseDB();
                DataRow r = ok && dt.Rows.Count > 0 ? dt.Rows[0] : null;
                result["pRetVal"] = r != null && dt.Columns.Contains("pRetVal") ? r["pRetVal"].ToString() : (ok ? "0" : "1");
                result["vResultMsg"] = r != null && dt.Columns.Contains("vResultMsg") ? r["vResultMsg"].ToString() : (ok ? "" : "-1|" + error);
                result["vReturn"] = r != null && dt.Columns.Contains("vReturn") ? r["vReturn"].ToString() : "";
                return result;
            }

            /// <summary>The date columns named as text dd/MM/yyyy.</summary>
            public DataTable CleanTypeDate(DataTable data, string[] columns)
            {
                foreach (string column in columns)
                {
                    if (!data.Columns.Contains(column) || data.Columns[column].DataType != typeof(DateTime))
                        continue;
                    DataColumn text = new DataColumn(column + "_TEXT", typeof(string));
                    data.Columns.Add(text);
                    foreach (DataRow r in data.Rows)
                        r[text] = r[column] == DBNull.Value ? "" : ((DateTime)r[column]).ToString("dd/MM/yyyy");
                    int ordinal = data.Columns[column].Ordinal;
                    data.Columns.Remove(column);
                    text.ColumnName = column;
                    text.SetOrdinal(ordinal);
                }
                return data;
            }
        }

        private ProcConnection payConnection;
        protected ProcConnection PayConnection
        {
            get { return payConnection ?? (payConnection = new ProcConnection(this)); }
        }

        /// <summary>Enables or disables the template header while a column is being set up.</summary>
        protected void ToggleEnable(bool enable)
        {
            DivBtnHeader.Visible = enable;
            DDLTempID.Enabled = enable;
        }

        /// <summary>Back from the setup form to the mapping list: the list's buttons take input again.</summary>
        protected void ToggleEnableSetup()
        {
            btnAddMapCode.Enabled = true;
            btnEditMapCode.Enabled = true;
            btnDelMapCode.Enabled = true;
        }

        /// <summary>A column with no description takes the pay code's.</summary>
        protected void SetAllowanceToPayCode()
        {
            if (StringUtility.IsEmptyOrSpace(txtColumnDesc.Text) && ddlPayCode.SelectedItem != null)
                txtColumnDesc.Text = ddlPayCode.SelectedItem.Text;
        }

        /// <summary>The allowances of the login year, filtered by the search text, in the popup list.</summary>
        protected void BindAllowDeducPopup()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("YEAR", CurrentPeriod().Substring(0, 4));
            param.Add("SEARCH", "%" + txtSearchAllowDeduc.Text.Trim() + "%");
            OpenDB();
            DataTable dt = new DataTable();
            string p = DbConn.GetParamSyntax();
            DbConn.FillTable("Select ALLOW_CODE, [DESC] from ALLOWNCE Where RTRIM(YEAR)=" + p + "YEAR and (ALLOW_CODE like " + p + "SEARCH or [DESC] like " + p + "SEARCH) order by ALLOW_CODE", false, ref dt, DbConn.GetParamDictionary(param));
            CloseDB();
            gvAllowDeducPopup.DataSource = dt;
            gvAllowDeducPopup.DataBind();
            mpeEmpAlloDeduc.Show();
        }

        /// <summary>The process page's list of uploaded files of the chosen template.</summary>
        protected void LoadDataImportProcessForm()
        {
            DDLTempIDProc_SelectedIndexChanged(ddlTempIDProc, null);
        }
        #endregion
    }
}
