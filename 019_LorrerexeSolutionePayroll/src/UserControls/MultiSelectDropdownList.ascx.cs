/*
 * Implements a drop-down made of a DataList of checkboxes, where each row carries a checkbox
 * "chkbItem" and a hidden "ValueItem". The chosen values live in the hidden field txtValue as a
 * comma-separated string, and their labels live in txtText. DataBind fills the list, and
 * ClickOnCheckAll checks or clears every row. On each render, OnPreRender re-checks the rows whose
 * values appear in txtValue and rebuilds the label text. The word "All" stands for no selection:
 * it is written to the value, reported as empty by Value, and shown as the text when nothing
 * matches. OnInit injects loaders for jQuery and scrollTo on the client.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections;
using Lorrerex.eSolution.Class;
using System.Web.UI.WebControls.WebParts;
using System.Configuration;
namespace Lorrerex.eSolution.ePayroll.UserControls
{
    [Serializable()]
    public class MultiSelectDropDownList : System.Web.UI.UserControl
    {
        protected HtmlGenericControl divMain;
        protected HtmlGenericControl dvDisplay;
        protected TextBox txtText;
        protected HiddenField txtValue;
        protected ImageButton btnShow;
        protected HtmlGenericControl Container;
        protected HtmlGenericControl dvBtnHeader;
        protected HtmlInputCheckBox chkbSelectAll;
        protected HtmlInputText TxTSearch;
        protected ImageButton lnkbtnSelect;
        protected HtmlGenericControl divList;
        protected DataList dltControl;

        /// <summary>
        /// Relative prefix of "../" segments computed once in the constructor by GetJsPath.
        /// </summary>
        private string sJsPath = string.Empty;
        private string sErrorMsg = string.Empty;
        private string sTextFieldName = string.Empty;
        private string sValueFieldName = string.Empty;
        /// <summary>
        /// Number of columns, kept at 1 or more by the RepeatColumns setter.
        /// </summary>
        private int sRepeatColumns = 4;
        private bool bIsSearch = false;

        /// <summary>
        /// Delegate for ClickDone, which the select button raises on postback.
        /// </summary>
        public delegate bool SelectEventHandle();
        public event SelectEventHandle ClickDone;

        public bool DoCloseButtonPostBack
        {
            get
            {
                try
                {
                    // Convert.ToBoolean(null) gives false, so this is false until it is set; the
                    // catch also turns a stored value that cannot be converted into false.
                    return Convert.ToBoolean(ViewState["DoCloseButtonPostBack"]);
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                ViewState["DoCloseButtonPostBack"] = value;
            }
        }


        public bool Enabled
        {
            get
            {
                // Defaults to enabled until a value is stored; Page_Load copies the value to the
                // text box and the show button.
                if (ViewState["Enabled"] == null) return true;
                return Convert.ToBoolean(ViewState["Enabled"]);
            }
            set { ViewState["Enabled"] = value; }
        }
                
        public string ControlWidth
        {
            get
            {
                return txtText.Width.ToString();
            }
            set
            {
                // Empty input is ignored. The text box is 26 px narrower than the given width, so
                // "200px" gives a 174 px box and a 200 px header. The list and its container only
                // grow: they are widened to 200 px only when the DataList is narrower.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int _width = (value.Replace("px", "")).ToInt();
                        txtText.Width = Unit.Pixel(_width - 26);
                        dvBtnHeader.Style.Remove("width");
                        dvBtnHeader.Style.Add("width", Unit.Pixel(_width).ToString());
                        if (dltControl.Width.Value.ToInt() < _width)
                        {
                            dltControl.Width = Unit.Pixel(_width);
                            Container.Style.Remove("width");
                            Container.Style.Add("width", Unit.Pixel(_width).ToString());
                        }
                    }
                    catch { }
                }
            }
        }

        public string DisplayWidth
        {
            get
            {
                return txtText.Width.ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // Unlike ControlWidth, this sets the list and container width exactly,
                        // even if the new width is smaller.
                        int _width = (value.Replace("px", "")).ToInt();
                        dltControl.Width = Unit.Pixel(_width);
                        Container.Style.Remove("width");
                        Container.Style.Add("width", Unit.Pixel(_width).ToString());
                    }
                    catch { }
                }
            }
        }

        public string height
        {
            get
            {
                return Container.Style["height"].ToString().ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // The parsed number is stored in the DataList's ToolTip, while the getter
                        // reads Container's inline "height" style.
                        int _height = (value.Replace("px", "")).ToInt();
                        dltControl.ToolTip = _height.ToString();
                    }
                    catch { }
                }
            }
        }

        public int RepeatColumns
        {
            get
            {
                return sRepeatColumns;
            }
            set
            {
                // Values below 2, including zero and negatives, are stored as 1.
                if (value > 1) sRepeatColumns = value;
                else sRepeatColumns = 1;
            }
        }

        public string ValueFieldName
        {
            get
            {
                return sValueFieldName;
            }
            set
            {
                sValueFieldName = value;
            }
        }

        public string TextFieldName
        {
            get
            {
                return sTextFieldName;
            }
            set
            {
                sTextFieldName = value;
            }
        }

        public string ErrorMsg
        {
            get
            {
                return sErrorMsg;
            }
            set
            {
                sErrorMsg = value;
            }
        }

        public string Value
        {
            get
            {
                // The "All" sentinel, in any case and with surrounding spaces, is reported as an
                // empty string, so callers never see it.
                if (txtValue.Value.Trim().ToUpper() == "ALL") return string.Empty;
                return txtValue.Value;
            }
            set
            {
                txtValue.Value = value;
            }
        }

        public string JsPath
        {
            get
            {
                return sJsPath;
            }
            set
            {
                sJsPath = value;
            }
        }

        public bool IsSearch
        {
            get
            {
                return bIsSearch;
            }
            set
            {
                bIsSearch = value;
            }
        }

        public string Text
        {
            get
            {
                return txtText.Text;
            }
            set
            {
                txtText.Text = value;
            }
        }

        /// <summary>
        /// The constructor reads the current request through GetJsPath, so it needs an active
        /// HttpContext.
        /// </summary>
        public MultiSelectDropDownList()
        {
            txtText = new TextBox();
            txtValue = new HiddenField();
            TxTSearch = new HtmlInputText();
            sJsPath = GetJsPath();
        }

        protected override void OnInit(EventArgs e)
        {
            // The client code appends a script tag for jquery.min.js under the solution's Payroll
            // folder only when "$" is undefined, so a page that already has jQuery does not load
            // it twice.
            string _jQuery = "function LoadJQuery() {\r\nif(typeof ($) == \"undefined\")" +
                                "{var jscript = document.createElement(\"script\");jscript.setAttribute(\"language\", \"javascript\");jscript.setAttribute(\"type\", \"text/javascript\");jscript.setAttribute(\"src\", \"/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Payroll/JavaScript/jquery.min.js\");document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\nLoadJQuery();";
            // The key is tied to the page type, so several instances of this control on one page
            // register the block only once.
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "JQueryScript", "<script>" + _jQuery + "</script>");

            // Follows the same pattern for jquery.scrollTo.js, guarded by a check on the global
            // "$scrollTo".
            string _JQScrollTo = "function LoadScrollTo() {\r\nif(typeof ($scrollTo) == \"undefined\")" +
                                "{var jscript = document.createElement(\"script\");jscript.setAttribute(\"language\", \"javascript\");jscript.setAttribute(\"type\", \"text/javascript\");jscript.setAttribute(\"src\", \"/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Payroll/JavaScript/jquery.scrollTo.js\");document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\nLoadScrollTo();";
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "ScrollToScript", "<script>" + _JQScrollTo + "</script>");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty value or the "All" sentinel shows "All" as the text before any rendering
            // logic runs.
            if (string.IsNullOrEmpty(txtValue.Value.Trim()) || txtValue.Value.Trim().ToUpper() == "ALL") txtText.Text = "All";
            TxTSearch.Visible = IsSearch;
            txtText.Enabled = Enabled;
            btnShow.Enabled = Enabled;
        }

        protected void Page_UnLoad(object sender, System.EventArgs e)
        {

        }
        
        /// <summary>
        /// Bind the multiselect dropdown list
        /// </summary>
        public bool DataBind(DataTable dtDataSource)
        {
            // Both field names must be set before binding; otherwise ErrorMsg is set and false is
            // returned without touching the list.
            if (string.IsNullOrEmpty(sTextFieldName) || string.IsNullOrEmpty(sValueFieldName))
            {
                ErrorMsg = "Please set the field name first";
                return false;
            }
            if (dtDataSource == null)
            {
                ErrorMsg = "The data source is null";
                return false;
            }
            dltControl.DataSource = dtDataSource;
            dltControl.DataBind();
            // Select-all is cleared on every rebind; OnPreRender sets it again if every row turns
            // out to be checked.
            chkbSelectAll.Checked = false;
            return true;
        }

        /// <summary>
        /// Same checks and reset as the DataTable overload, for any IList source.
        /// </summary>
        public bool DataBind(IList dtDataSource)
        {
            if (string.IsNullOrEmpty(sTextFieldName) || string.IsNullOrEmpty(sValueFieldName))
            {
                ErrorMsg = "Please set the field name first";
                return false;
            }
            if (dtDataSource == null)
            {
                ErrorMsg = "The data source is null";
                return false;
            }
            dltControl.DataSource = dtDataSource;
            dltControl.DataBind();
            chkbSelectAll.Checked = false;
            return true;
        }

        protected void lnkbtnSelect_Click(object sender, EventArgs e)
        {
            // Raises ClickDone only when a handler is attached. The handler's return value is not
            // used.
            if (ClickDone != null) ClickDone();
        }

        /// <summary>
        /// Counts the slashes after the solution segment of the URL. For example,
        /// "/eSolution/Payroll/Page.aspx" has its text cut after "eSolution/", which leaves
        /// "Payroll/Page.aspx"; that contains one "/", so the result is "../". The solution name
        /// comes from the "SolutionName" app setting, or "eSolution" when that is empty.
        /// </summary>
        private string GetJsPath()
        {
            string sJsPath = string.Empty;
            string sURL = HttpContext.Current.Request.ServerVariables["URL"];
            string sSolutionName = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["SolutionName"]) ? ConfigurationManager.AppSettings["SolutionName"] : "eSolution";
            int _iIndex = sURL.IndexOf(sSolutionName) + sSolutionName.Length;
            sURL = sURL.Substring(_iIndex + 1);
            foreach (char c in sURL.ToCharArray())
            {
                if (c == '/') sJsPath += "../";
            }
            return sJsPath;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Splits the stored values on commas and compares them after trimming, so "A, B"
            // matches rows whose hidden values are "A" and "B". Labels are joined in row order,
            // not in the order of the stored values.
            string[] sValues = txtValue.Value.Split(',');
            string sText = string.Empty;
            bool IsAllChecked = true;
            foreach (DataListItem item in dltControl.Items)
            {
                HiddenField hdValue = (HiddenField)item.FindControl("ValueItem");
                CheckBox chkb = (CheckBox)item.FindControl("chkbItem");
                if (hdValue != null && chkb != null)
                {
                    foreach (string sValue in sValues)
                    {
                        if (sValue.Trim() == hdValue.Value.Trim())
                        {
                            sText += !string.IsNullOrEmpty(sText) ? "," + chkb.Text.Trim() : chkb.Text.Trim();
                            // Rows are only ever checked here, never unchecked, so a row keeps
                            // whatever checked state it already had if its value is not in the
                            // list.
                            chkb.Checked = true;
                            break;
                        }
                    }
                }
                if (!chkb.Checked) IsAllChecked = false;
            }
            // IsAllChecked starts true, so an empty list also sets select-all. The text falls back
            // to "All" when no value matched.
            if (IsAllChecked) chkbSelectAll.Checked = true;
            Text = !string.IsNullOrEmpty(sText) ? sText : "All";            
        }

        protected void dltControl_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // Unless DoCloseButtonPostBack is true, the select button hides the list on the client
            // and returns false, which cancels the postback, so ClickDone is not raised.
            if (!DoCloseButtonPostBack) lnkbtnSelect.Attributes.Add("OnClick", "javascript:HideSelectList(this);return false;");
        }
        
        /// <summary>
        /// Sets every row to bCheck and collects the labels and values of checked rows into
        /// matching comma-joined strings.
        /// </summary>
        public void ClickOnCheckAll(bool bCheck)
        {
            chkbSelectAll.Checked = bCheck;
            string sText = string.Empty;
            string sValue = string.Empty;
            foreach (DataListItem item in dltControl.Items)
            {
                CheckBox chkb = (CheckBox)item.FindControl("chkbItem");
                HiddenField hdValue = (HiddenField)item.FindControl("ValueItem");                
                chkb.Checked = bCheck;
                if (chkb != null && chkb.Checked && hdValue != null)
                {
                    if(string.IsNullOrEmpty(sText) && string.IsNullOrEmpty(sValue))
                    {
                        sText = chkb.Text.Trim();
                        sValue = hdValue.Value.Trim();
                    }
                    else
                    {
                        sText = sText + "," + chkb.Text.Trim();
                        sValue = sValue + "," + hdValue.Value.Trim();
                    }
                }
            }
            // Unchecking writes the "All" sentinel into both the text and the value, instead of
            // leaving them empty.
            if (bCheck)
            {
                txtText.Text = sText;
                txtValue.Value = sValue;
            }
            else
            {
                txtText.Text = "All";
                txtValue.Value = "All";
            }
        }
    }
}
