/*
 * A user control for picking several items from a DataList of checkboxes, bound from a DataTable
 * or an IList. A text box shows the selected captions and a hidden field holds their values, both
 * joined with commas. Callers set ValueFieldName and TextFieldName before calling DataBind. On
 * each request, OnPreRender re-checks the items whose value appears in the hidden field and
 * rebuilds the caption text, while ClickOnCheckAll writes both fields directly. OnInit registers
 * scripts that load jQuery and scrollTo when the page lacks them, and the select button raises
 * ClickDone.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll
{
	[Serializable()]
	public class MultiSelectDropDownList : System.Web.UI.UserControl
	{	
		#region Fields

		private int sRepeatColumns = 4;
		/// <summary>
		/// These names are plain fields, not ViewState, so they must be set again on every request
		/// before DataBind is called.
		/// </summary>
		private string sValueFieldName = string.Empty;
		private string sTextFieldName = string.Empty;
		/// <summary>
		/// Holds a run of "../" segments, computed once in the constructor by GetJsPath.
		/// </summary>
		private string sJsPath = string.Empty;
		private string sErrorMsg = string.Empty;
		private bool bIsSearch = false;

		protected HtmlGenericControl divMain;
		protected HtmlGenericControl dvDisplay;
		protected TextBox txtText;
		protected HiddenField txtValue;
		protected ImageButton btnShow;
		protected HtmlGenericControl Container;
		protected HtmlGenericControl dvBtnHeader;
		protected HtmlInputCheckBox chkbSelectAll;
		protected Label lblSellectAll;
		protected ImageButton lnkbtnSelect;
		protected HtmlInputText TxTSearch;
		protected HtmlGenericControl divList;
		protected DataList dltControl;
		
		#endregion Fields 



        /// <summary>
        /// Raised by lnkbtnSelect_Click; the bool the handler returns is ignored.
        /// </summary>
        public event SelectEventHandle ClickDone;
        public delegate bool SelectEventHandle();

        public bool DoCloseButtonPostBack
        {
            // An unset entry converts to false, and any value that Convert rejects also reads as
            // false.
            get
            {
                try
                {
                    return System.Convert.ToBoolean(ViewState["DoCloseButtonPostBack"]);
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
                // An unset entry means enabled; Page_Load copies this flag onto the text box and
                // the show button.
                if (ViewState["Enabled"] == null)
                    return true;

                return Convert.ToBoolean(ViewState["Enabled"]);

            }
            set
            {
                ViewState["Enabled"] = value;

            }
        }
		#region Constructors


		public MultiSelectDropDownList()
		{
            this.txtText = new TextBox();
            this.txtValue = new HiddenField();
            this.TxTSearch = new HtmlInputText();
			// GetJsPath reads HttpContext.Current, so the control can only be constructed during a
			// request.
			sJsPath = GetJsPath();
		}


		#endregion Constructors 

		#region Properties


        //Set the control width
        public String ControlWidth
        {
            get
            {
                return this.txtText.Width.ToString();

            }
            set
            {
                // A null or empty value leaves every width unchanged.
                if (string.IsNullOrEmpty(value))
                    return;
                
                try
                {
                    // The "px" suffix is stripped, so "200px" gives 200; any exception from here
                    // on is swallowed by the empty catch, which can leave the widths partly
                    // applied.
                    int iWith = value.Replace("px", "").ToInt();
                    
                    // The text box gets 26 pixels less than the header, so "200px" gives a
                    // 174-pixel box under a 200-pixel header.
                    this.txtText.Width = Unit.Pixel(iWith - 26);
                    this.dvBtnHeader.Style.Remove("width");
                    this.dvBtnHeader.Style.Add("width", Unit.Pixel(iWith).ToString());
                    // The list and its container only grow here: they are widened to iWith when
                    // narrower and are never shrunk.
                    if (this.dltControl.Width.Value.ToInt() < iWith)
                    {
                        
                        this.dltControl.Width = Unit.Pixel(iWith);
                        this.Container.Style.Remove("width");
                        this.Container.Style.Add("width", Unit.Pixel(iWith).ToString());
                    }

                    

                }
                catch
                { 
                }

            }
        }

        public String DisplayWidth
        {
            get
            {
                return this.txtText.Width.ToString();

            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                try
                {
                    int iWith = value.Replace("px", "").ToInt();


                    // Unlike ControlWidth, this sets the list and container widths unconditionally
                    // and leaves the text box and header as they are.
                    this.dltControl.Width = Unit.Pixel(iWith);
                    this.Container.Style.Remove("width");
                    this.Container.Style.Add("width", Unit.Pixel(iWith).ToString());
                }
                catch
                {
                }

            }
        }

        public String height
        {
            get
            {
                return this.Container.Style["height"].ToString().ToString();

            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                try
                {
                    int iheight = value.Replace("px", "").ToInt();
                    this.dltControl.ToolTip = iheight.ToString();
                }
                catch
                {
                }

            }
        }

        public int RepeatColumns
		{
			get { return sRepeatColumns; }
			// Values below 2 clamp to 1, so 0 or -3 becomes 1.
			set
			{
				if(value <= 1)
				{
					sRepeatColumns = 1;
				}
				else
				{
					sRepeatColumns = value;
				}
			}
		}
		public string ValueFieldName
		{
			get { return sValueFieldName;}
			set{sValueFieldName = value;}
		}
		public string TextFieldName
		{
			get { return sTextFieldName;}
			set{sTextFieldName = value;}
		}
		public string ErrorMsg
		{
			get { return sErrorMsg;}
			set{sErrorMsg = value;}
		}
		public string Value
		{
			get
			{
				// "ALL" in any letter case, with surrounding spaces, is reported as an empty
				// string, meaning no filter.
				if(this.txtValue.Value.Trim().ToUpper() == "ALL")
					return string.Empty;

				return this.txtValue.Value;
			}
			set
			{
				this.txtValue.Value = value;
			}
		}
		public string JsPath
		{
			get{return sJsPath;}
			set{sJsPath = value;}
		}
		public bool IsSearch
		{
			get{return bIsSearch;}
			set{bIsSearch = value;}
		}

        public string Text
        {
            get
            {
                return this.txtText.Text;

            }
            set
            {
                this.txtText.Text = value;
            }  
        }
		#endregion Properties 
    

		
		#region Methods


		protected override void OnInit(EventArgs e)
		{
            //jQuery ini
            string jqScript = "function LoadJQuery() {\r\n" +
                        "if(typeof ($) == \"undefined\")" +
                       "{var jscript = document.createElement(\"script\");" +
                       "jscript.setAttribute(\"language\", \"javascript\");" +
                       "jscript.setAttribute(\"type\", \"text/javascript\");" +
                      "jscript.setAttribute(\"src\", \"/" + Lorrerex.DataUtil.PathUtil.GetSolutionName()
                        + "/js/jquery.min.js\");" +
                       "document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\n" +
                       "LoadJQuery();";

            Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "JQueryScript", "<script>" + jqScript + "</script>");

            //jQuery scrollTo ini
            string jqScrollTo = "function LoadScrollTo() {\r\n" +
                             "if(typeof ($scrollTo) == \"undefined\")" +
                            "{var jscript = document.createElement(\"script\");" +
                            "jscript.setAttribute(\"language\", \"javascript\");" +
                            "jscript.setAttribute(\"type\", \"text/javascript\");" +
                           "jscript.setAttribute(\"src\", \"/" + Lorrerex.DataUtil.PathUtil.GetSolutionName()
                             + "/js/jquery.scrollTo.js\");" +
                            "document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\n" +
                            "LoadScrollTo();";


            Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "ScrollToScript", "<script>" + jqScrollTo + "</script>");

        }

		protected void Page_Load(object sender, EventArgs e)
		{
			// An empty or "All" value shows the "All" caption; OnPreRender later overwrites Text
			// in any case.
			if(string.IsNullOrEmpty(this.txtValue.Value.Trim()) || this.txtValue.Value.Trim().ToUpper() == "ALL")
			{
				this.txtText.Text = "All";
			}

			// IsSearch is not kept in ViewState, so it must be set on every request for the search
			// box to stay visible.
			this.TxTSearch.Visible = IsSearch;

            this.txtText.Enabled = Enabled;
            this.btnShow.Enabled = Enabled;

		}

		protected void Page_UnLoad(object sender, EventArgs e)
		{

		}

		public bool DataBind(DataTable dtDataSource)
		{
            
			//must set the field name first
			if(string.IsNullOrEmpty(sTextFieldName) || string.IsNullOrEmpty(sValueFieldName))
			{
				ErrorMsg = "Please set the field name first";
				return false;
			}

			//the can be null,otherwise there would have a wrong message
			if(dtDataSource == null)
			{
				ErrorMsg = "The data source is null";
				return false;
			}

			this.dltControl.DataSource = dtDataSource;
			this.dltControl.DataBind();

			// Select-all is cleared on rebind; OnPreRender checks it again if every item ends up
			// checked.
			this.chkbSelectAll.Checked = false;

			return true;
		}

		/// <summary>
		/// Applies the same checks and binding as the DataTable overload, for any IList source.
		/// </summary>
		public bool DataBind(IList dtDataSource)
		{
			//must set the field name first
			if(string.IsNullOrEmpty(sTextFieldName) || string.IsNullOrEmpty(sValueFieldName))
			{
				ErrorMsg = "Please set the field name first";
				return false;
			}

			//the can be null,otherwise there would have a wrong message
			if(dtDataSource == null)
			{
				ErrorMsg = "The data source is null";
				return false;
			}

			this.dltControl.DataSource = dtDataSource;
			this.dltControl.DataBind();

            this.chkbSelectAll.Checked = false;

			return true;
		}

		protected void lnkbtnSelect_Click(object sender, EventArgs e)
		{
		    if(ClickDone != null) 
			    ClickDone();
	    }
       
		private string GetJsPath()
		{
			string displayPath = string.Empty;
			string url = HttpContext.Current.Request.ServerVariables["URL"];

			string sp = !string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["SolutionName"]) ?
				System.Configuration.ConfigurationManager.AppSettings["SolutionName"] : "eSolution";

			// Example: with SolutionName "eSolution" and URL "/eSolution/ePayroll/Report/x.aspx",
			// i points just past the name and Substring(i + 1) skips the slash, leaving
			// "ePayroll/Report/x.aspx". Its two slashes give "../../". If the name is absent,
			// IndexOf returns -1 and the substring starts at sp.Length.
			int i = url.IndexOf(sp) + sp.Length;
			string rs = url.Substring(i + 1);
			foreach(char c in rs.ToCharArray())
			{
				if(c == '/')
					displayPath += "../";
			}

			return displayPath;
		}

		#endregion Methods 

		protected override void OnPreRender(EventArgs e)
		{
			// Each comma-separated part is compared trimmed; items with no match are not
			// unchecked, so they keep whatever state the postback gave them.
			string[] svalue = this.txtValue.Value.Split(new char[]{','});
			string sText = string.Empty;
			bool bSelectAll = true;
			// Example: value "3,7" with items 3/"A", 5/"B" and 7/"C" checks A and C and gives the
			// text "A,C"; select-all stays off unless B was already checked.
			foreach(DataListItem dItem in this.dltControl.Items)
			{
				HiddenField hValue = (HiddenField)dItem.FindControl("ValueItem");
				CheckBox chkb = (CheckBox)dItem.FindControl("chkbItem");

				if(hValue != null && chkb != null)
				{
					foreach(string value in svalue)
					{
						if(value.Trim() == hValue.Value.Trim())
						{
							sText += !string.IsNullOrEmpty(sText) ? "," + chkb.Text.Trim() : chkb.Text.Trim();                        
							chkb.Checked = true;
							break;
						}
					}
				}

				//pre render must compare all the checkbox to decide 
				if(!chkb.Checked)
				{
					bSelectAll = false;
				}
			}

			if(bSelectAll)
			{
				chkbSelectAll.Checked = true;
			}

			// When nothing matched, the caption shows "All" even if the hidden field holds values.
			this.Text = !string.IsNullOrEmpty(sText) ? sText : "All";
		}

		protected void dltControl_ItemDataBound(object sender, DataListItemEventArgs e)
		{

		    // Without close-button postback, the select button gets a client handler that calls
		    // HideSelectList and returns false, which cancels the postback so ClickDone is not
		    // raised; the same attribute key is written again for each bound item.
		    if(!DoCloseButtonPostBack)
				this.lnkbtnSelect.Attributes.Add("OnClick", "javascript:HideSelectList(this);return false;");
		}

		/// <summary>
		/// Sets the select-all box and every item to bCheck, then rewrites the caption and the
		/// hidden value together.
		/// </summary>
		public void ClickOnCheckAll(bool bCheck)
		{
			this.chkbSelectAll.Checked = bCheck;
			string svalue = string.Empty;
			string sText = string.Empty;

			foreach (DataListItem dItem in this.dltControl.Items)
			{
				CheckBox chkb = (CheckBox)dItem.FindControl("chkbItem");
				HiddenField hValue = (HiddenField)dItem.FindControl("ValueItem");
				chkb.Checked = bCheck;

				// Builds comma lists in item order, so items A/1 and B/2 give "A,B" and "1,2".
				if(chkb != null && chkb.Checked && hValue != null)
				{
					if(string.IsNullOrEmpty(svalue) && string.IsNullOrEmpty(sText))
					{
						sText = chkb.Text.Trim();
						svalue = hValue.Value.Trim();
					}
					else
					{
						sText = sText + "," + chkb.Text.Trim();
						svalue = svalue + "," + hValue.Value.Trim();
					}
				}
			}

			// Clearing stores the literal "All" in both fields, which the Value property then
			// reports as empty.
			if (bCheck)
			{
				this.txtText.Text = sText;
			    this.txtValue.Value = svalue;
			}
		    else
		    {
		        this.txtText.Text = "All";
                this.txtValue.Value = "All";
            }
		}
	}
}
