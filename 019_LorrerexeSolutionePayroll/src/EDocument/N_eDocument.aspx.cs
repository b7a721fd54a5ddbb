/*
 * Lets a user choose an employee, move between employees, and upload, list, download and delete
 * that employee's documents. The employee list comes from EmployeeBALClient and is cached in
 * session under "employeedata_session". In large-count mode that cache holds one row, and
 * navigation asks the service for the neighbouring employee. Page_Init binds the first employee
 * and loads the document grid, and Page_Load then reads setup parameters and Azure credentials on
 * every request. Uploads are checked, staged in a per-user, per-employee folder, and saved through
 * SaveDocument, with the bytes optionally moved to a blob and replaced by an "azure" marker.
 * Downloads write the selected files to that folder and stream them back as one zip.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.WebUtil;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.UI;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using Lorrerex.DataUtil;
using System.Net.Mail;
using EO.Web;
using Aspose.Cells;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.ServiceModel;
using System.Security.Authentication;
using Lorrerex.Solution.Shared.Util.Exceptions;
using Lorrerex.Solution.Shared.Util.Exceptions.Handlers;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
	public partial class N_eDocument : EPayrollBasePage
    {
        /// <summary>
        /// Holds "1" when the save_files_to_azure setup parameter is on. It is only compared
        /// against "1", so any other value, including empty, means document bytes stay in the
        /// database. The value is set in Page_Load on every request because fields do not survive a
        /// postback.
        /// </summary>
        public string isSaveToAzure = String.Empty;
        /// <summary>
        /// When this and isSaveToAzure are both "1", LoadUploadedFiles purges old blob-backed
        /// documents while it lists them.
        /// </summary>
        string isAutoDeleteFiles = String.Empty;
        /// <summary>
        /// A new adapter is created for each request, and Page_Load loads its credentials before
        /// any upload, download or delete handler uses it. After each call its ErrorMessage is
        /// checked, and "" means success.
        /// </summary>
        AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();
        /// <summary>
        /// Only filled by LoadEmployeeData.
        /// </summary>
        private AccessToken accesstoken;

		#region "Properties"

		/// <summary>
		/// Returns the list cached in session. On a miss it calls GetEmployeeForAutoComplete, which
		/// fills the key only in search-box mode ("F") and only when the service returns rows, so
		/// this getter can still return null. In large-count mode the list holds a single row, the
		/// current employee.
		/// </summary>
		public List<EmployeeAutoComplete> AutoCompleteObj
        {
            get
            {
                if (HttpContext.Current.Session["employeedata_session"] == null)
                {
                    GetEmployeeForAutoComplete();
                }
                return (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
            }
        }

        /// <summary>
        /// Total head count that GetEmployeeForAutoComplete stores in large-count mode, where the
        /// cached list has only one row. It returns 0 when the key was never set.
        /// </summary>
        public int MyHaeadCount
        {
            get {
                return HttpContext.Current.Session["head-count-lorrevex"] != null ? (int)HttpContext.Current.Session["head-count-lorrevex"] : 0;
            }
        }

        /// <summary>
        /// Reads and writes the same session key as AutoCompleteObj, so whatever one stores the
        /// other sees.
        /// </summary>
        public DataTable dtEmployeeDropdownSession
        {
            get
            {
                if (HttpContext.Current.Session["employeedata_session"] != null) return (DataTable)HttpContext.Current.Session["employeedata_session"];
                else return null;
            }
            set
            {
                HttpContext.Current.Session["employeedata_session"] = value;
            }
        }

		//Count to use for Next/Prev button action
		private int Count = 0;
        #endregion

        #region "Properties"
        private bool m_NoRecordFound = false;
        #endregion

        #region "Properties"
		
        /// <summary>
        /// Flag exposed to the markup, backed by m_NoRecordFound.
        /// </summary>
        public bool bNoRecordFound
        {
            get { return m_NoRecordFound; }
            set { m_NoRecordFound = value; }
        }
		#endregion

		#region "Custom properties"

		/// <summary>
		/// Reads from or writes to whichever control is visible for the current mode. "F" means the
		/// free-text search boxes, and any other value means the dropdown.
		/// </summary>
		public string EMPNO
		{
			get
			{
				if (EPayrollSession.ShowDropdownList == "F")
					return txtEmployeeIDSearch.Text;
				else
					return ddlEmployeeID.SelectedValue;
			}
			set
			{
				if (EPayrollSession.ShowDropdownList == "F")
				{
					txtEmployeeIDSearch.Text = value;
				}
				else
				{
					ddlEmployeeID.SelectedValue = value;
				}
			}
		}

		/// <summary>
		/// In dropdown mode the getter returns "", because the dropdown text already carries the
		/// name. The setter always writes the name box, even while that box is hidden.
		/// </summary>
		public string EMPNAME
		{
			get
			{
				if (EPayrollSession.ShowDropdownList == "F")
					return txtEmployeeSearchName.Text;
				else
					return "";
			}
			set
			{
				txtEmployeeSearchName.Text = value;
			}
		}
		#endregion

		#region "Page Events"

		/// <summary>
		/// Runs on every request, after Page_Init. It marks the menu entry, loads setup flags and
		/// Azure credentials, and computes the upload size limit that the browser side reads from
		/// hfFileSize.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{       
            // Highlights this page's menu entry by giving its anchor the "pressed" class.
            HtmlAnchor linkEDocumentsearch = (HtmlAnchor)Page.FindControl("linkEDocument");
            linkEDocumentsearch.Attributes.Add("class", "pressed");

            var baseAdapter = new BaseAdapter();
            isSaveToAzure = baseAdapter.LoadSetupParam("save_files_to_azure", "ePayroll");
            isAutoDeleteFiles = baseAdapter.LoadSetupParam("del_180d_files_on_login", "ePayroll");
            // Copies the mode into a hidden field so the browser side can tell which employee
            // input is in use.
            hidFlagShowDropdown.Value = EPayrollSession.ShowDropdownList;

            // Credentials are loaded on postbacks as well, because the adapter is new for each
            // request and the upload, download and delete handlers all depend on it.
            if (isSaveToAzure == "1")
            {
                var accessToken = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(accessToken);
            }

            if (!Page.IsPostBack)
            {
				// The container is only checked on first load. A failure is shown to the user, but
				// the page still renders.
				if (isSaveToAzure == "1")
				{
					azureStorageAdapter.CreateContainerIfNotExist();
					if (azureStorageAdapter.ErrorMessage != "")
					{
						MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
					}
				}

				// Resetting to "F" matters in large-count mode:
				// SetBackGroundColorForEmpSelectionByDate refetches the current record when the
				// flag is "T" and then sets it back to "F".
				hidFlag.Value = "F";
                // Exactly one input style is visible at a time: the ID and name search boxes for
                // "F", otherwise the dropdown.
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    ShowHideControl(false);
                }
                else
                {
                    ShowHideControl(true);
                }
            }

			// Default limit of 1,048,576 bytes, which CalculateFileSize reports as "1 MB".
			hfFileSize.Value = "1048576";
			// The session setting is in megabytes. For example, "5" becomes 5 × 1,048,576 =
			// 5,242,880 bytes. An empty setting leaves the field at 0, and 0 or any value of 1 or
			// less falls back to 1,048,576.
			if (!String.IsNullOrEmpty(EPayrollSession.max_upload_size))
			{
                dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }
            if (dmaxuploadsize > 1)
                dmaxuploadsize = dmaxuploadsize * 1048576;
            else
                dmaxuploadsize = 1048576;
            // hfFileSize carries the limit in bytes, and the label shows the same number
            // formatted. For example, 5,242,880 gives 5,242,880 / 1024 / 1024 = 5, shown as "5
            // MB".
            hfFileSize.Value = dmaxuploadsize.ToString();
            lblMaxSize.Text = "Max upload size per document: " + CalculateFileSize(Convert.ToDouble(hfFileSize.Value));

            JQueryDialog("divEmployeeSearch", btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");

            JqueryAlertBox(MessageIcon.Warning, null);
        }

        /// <summary>
        /// true shows the dropdown and hides both search boxes; false does the reverse.
        /// </summary>
        protected void ShowHideControl(bool b)
        {
            ddlEmployeeID.Visible = b;
            txtEmployeeIDSearch.Visible = !b;
            txtEmployeeSearchName.Visible = !b;
        }

        #endregion

        #region "Background Color (5)"

        /// <summary>
        /// In search-box mode both text boxes are coloured and i is ignored. In dropdown mode item
        /// i and the whole control are coloured, so i must be a valid item index there.
        /// </summary>
        public void SetBackGroundColor(int i, string color)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "background-color:" + color);
                txtEmployeeSearchName.Attributes.Add("style", "background-color:" + color);
            }
            else
            {
                ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:" + color);
                ddlEmployeeID.BackColor = System.Drawing.Color.FromName(color);
            }
        }

        /// <summary>
        /// Returns the employee inputs to a white background. As with SetBackGroundColor, i is only
        /// used in dropdown mode.
        /// </summary>
        private void ResetBG(int i)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                txtEmployeeSearchName.Attributes.Add("style", "color:black");
                txtEmployeeIDSearch.Attributes.Add("style", "background-color:White");
                txtEmployeeSearchName.Attributes.Add("style", "background-color:White");
            }
            else
            {
                ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:White");
                ddlEmployeeID.BackColor = System.Drawing.Color.FromName("White");
            }
        }

		/// <summary>
		/// Upload limit in bytes for the current request. It starts at 0, Page_Load sets it, and
		/// btnUpdate_Click recomputes it for each posted file.
		/// </summary>
		private double dmaxuploadsize = 0d;

		/// <summary>
		/// Works out the current employee, either from empID or, when empID is empty, from the
		/// position in txtsrno. It sets Count to the last valid position, fills the name and pay
		/// group, and colours the selection. New hires of the login period are shown light green,
		/// and employees whose termination date has passed are shown pink. It then sets the
		/// navigation buttons and shows Count + 1 as the head count.
		/// </summary>
		public void SetBackGroundColorForEmpSelectionByDate(string empID)
        {
            EmployeeAutoComplete objEMP = new EmployeeAutoComplete();

            // When the session flag "zero_employee_count_first_tab" is "1", the dropdown is
            // rebuilt. It keeps the employee typed in the ID box if that employee is listed,
            // otherwise it selects the first item.
            if (Session["zero_employee_count_first_tab"] != null && Session["zero_employee_count_first_tab"].ToString() == "1" && EPayrollSession.ShowDropdownList != "F")
            {
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();
                    if (ddlEmployeeID.Items.FindByValue(txtEmployeeIDSearch.Text) != null) ddlEmployeeID.SelectedValue = txtEmployeeIDSearch.Text;
                    else
                        if (ddlEmployeeID.Items.Count > 0) ddlEmployeeID.SelectedIndex = 0;
                }
            }

            if (EPayrollSession.ShowDropdownList != "F")
            {
                // With an empty dropdown nothing can be selected, so the method stops before
                // touching any labels or buttons.
                if (ddlEmployeeID.Items.Count == 0)
                    return;
                if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                    objEMP = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                // Count is the last zero-based position, so 10 employees give Count 9.
                Count = ddlEmployeeID.Items.Count - 1;
            }
            else
            {
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    // In large-count mode, a "T" flag or an empty id means the single cached row
                    // must be refetched. An empty id first restores the previous employee from
                    // session, so Session["selected_previous_empNO"] must already have been set by
                    // GetEmployeeForAutoComplete or Paginate.
                    if (hidFlag.Value == "T" || empID == string.Empty)
                    {
                        if (empID == string.Empty)
                            EPayrollSession.SelectedEmpNo = Session["selected_previous_empNO"].ToString();

                        GetEmployeeForAutoComplete();
                        if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                            Count = AutoCompleteObj.Count - 1;
                        else
                            return;
                        hidFlag.Value = "F";
                    }
                }

                // In search-box mode the cache is filled if it is missing. If it is still empty,
                // there is no employee to show and the method returns.
                if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                {
                    GetEmployeeForAutoComplete();
                    if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                        Count = AutoCompleteObj.Count - 1;
                    else
                        return;
                }
                else
                {
                    if (EPayrollSession.IsLargeEmpCount != "1")
                    {
                        Count = AutoCompleteObj.Count - 1;
                    }
                }
            }

            // The large-count cache holds only one row, so the last position comes from the stored
            // head count instead. For example, 250 employees give Count 249.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                Count = this.MyHaeadCount - 1;
            }

            // With no id supplied, the employee is chosen by position, using txtsrno, instead of
            // by employee number.
            if (empID == string.Empty)
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    // When ViewState["vdelete"] is true, the position is kept after a removal. In
                    // large-count mode it comes from the session, and in list mode it steps back
                    // one only if it pointed past the new end.
                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((Boolean)this.ViewState["vdelete"])
                        {
                            if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                                return;

							if (EPayrollSession.IsLargeEmpCount == "1")
							{
								txtsrno.Text = Session["selected_srno"].ToString();
							}
							else
							if (AutoCompleteObj.Count == Convert.ToInt32(txtsrno.Text)) txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }
                    else
                    {
                        // Moves the position back one step, and turns "0" into "1". With 10
                        // employees, "9" becomes "8" and "4" becomes "3". The row found at that
                        // position becomes the current employee.
                        if (AutoCompleteObj.Count == Convert.ToInt32(txtsrno.Text) + 1) txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        else
                        {
                            if (txtsrno.Text == "0") txtsrno.Text = "1";
                            else
                                txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }

                    // SRNO values are zero-based positions in the cached list, and
                    // FirstEmployeeBindNew looks up SRNO 0 as the first row. The position must
                    // exist in the list, because the result is used without a null check.
                    objEMP = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));
                    txtEmployeeIDSearch.Text = objEMP.EMP_NO;
                    txtEmployeeSearchName.Text = objEMP.EMP_NAME;
                    empID = objEMP.EMP_NO;
                }
                else
                {
                    // In dropdown mode txtsrno is an item index. A value of 0 or less picks the
                    // first item.
                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((Boolean)this.ViewState["vdelete"])
                        {
							if (EPayrollSession.IsLargeEmpCount == "1")
							{
								txtsrno.Text = Session["selected_srno"].ToString();
							}
							else
								txtsrno.Text = (Convert.ToInt32(txtsrno.Text) - 1).ToString();
                        }
                    }

                    if (Convert.ToInt64(txtsrno.Text) > 0) objEMP.EMP_NO = ddlEmployeeID.Items[Convert.ToInt32(txtsrno.Text)].Value;
                    else
                        objEMP.EMP_NO = ddlEmployeeID.Items[0].Value;

                    empID = objEMP.EMP_NO;
                }
            }
            else
            {
                // With an id supplied, large-count mode uses the single cached row. List mode
                // looks the id up, and an id that is not found resets the position to "0".
                if (EPayrollSession.ShowDropdownList == "F")
                {
					if (EPayrollSession.IsLargeEmpCount == "1")
					{
						objEMP = AutoCompleteObj[0];
					}

					if (EPayrollSession.IsLargeEmpCount == "1")
						objEMP = AutoCompleteObj[0];
					else
						objEMP = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);

					if (objEMP != null) txtsrno.Text = objEMP.SRNO.ToString();
                    else
                        txtsrno.Text = "0";
                }
                else
                {
                    // In dropdown mode the position is simply the selected index.
                    if (ddlEmployeeID.Items.Count > 0) txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    else
                        txtsrno.Text = "0";
                }
            }

            // The row at the current position supplies the displayed name. A non-empty
            // Session["emp_full_name"] overrides a differing name once and is then cleared, so the
            // override lasts for a single request.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                if (txtsrno.Text != string.Empty)
                {
                    objEMP = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(txtsrno.Text));
                    txtEmployeeSearchName.Text = objEMP.EMP_NAME;

                    if (Session["emp_full_name"] != null && Session["emp_full_name"].ToString().Trim() != string.Empty)
                    {
                        if (Session["emp_full_name"].ToString().ToUpper().Trim() != objEMP.EMP_NAME.Trim().ToUpper())
                        {
                            txtEmployeeSearchName.Text = Session["emp_full_name"].ToString();
                            objEMP.EMP_NAME = txtEmployeeSearchName.Text;
                            Session["emp_full_name"] = null;
                        }
                    }
                }
            }

			// The pay group comes from the cached row for the employee, and "STD" is shown when
			// the id is not in the cache.
			if (EPayrollSession.ShowDropdownList == "F")
			{
				objEMP = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);

				if (objEMP != null)
				{
					lblEmpPayGroup.Text = objEMP.PAY_GROUP;
				}
				else
				{
					lblEmpPayGroup.Text = "STD";
				}

				// On first load a blank position becomes "0", so the later integer conversions
				// have a value.
				if (!IsPostBack)
				{
					if (txtsrno.Text == string.Empty)
					{
						txtsrno.Text = "0";
					}
				}
			}
			else
            {
                if (!IsPostBack)
                {
                    if (txtsrno.Text == string.Empty)
                    {
                        txtsrno.Text = "0";
                    }
                }
            }

            string strTerminationStatus = string.Empty;
            string strTerminateDate = string.Empty;
            string strHireDate = string.Empty;
            string payPeriod = string.Empty;
            string lightgreen = "lightgreen";
            string pink = "pink";
            string statusFlag = "";
            Int32 selSrno = -1;

            // Month and year are joined and compared with the hire date, which is formatted as a
            // two-digit month followed by the four-digit year. For example, a hire month of 3
            // gives "03" plus the year, so the match needs LoginSession.Month in the same
            // zero-padded form.
            payPeriod = LoginSession.Month + LoginSession.Year;

            if (objEMP != null)
            {
                strTerminationStatus = objEMP.TERMINATION_STATUS;
                strTerminateDate = objEMP.TERMINATION_DATE.ToString();
                strHireDate = objEMP.HIRED_DATE.ToString();

                // srno is the dropdown item index of the current employee. In search-box mode it
                // stays 0, and SetBackGroundColor ignores it there.
                Int32 srno = 0;
                if (EPayrollSession.ShowDropdownList == "T")
                {
                    if (ddlEmployeeID.Items.Count > 0)
                    {
                        srno = ddlEmployeeID.Items.IndexOf(ddlEmployeeID.Items.FindByValue(this.EMPNO));
                    }
                }

                if (string.IsNullOrEmpty(strHireDate))
                {
                    ResetBG(srno);
                }
                strHireDate = Convert.ToDateTime(strHireDate).Month.ToString().PadLeft(2, '0') + Convert.ToDateTime(strHireDate).Year.ToString();

                // A hire in the login month counts as a new hire only if the termination status is
                // neither "TD" nor "RE".
                if (payPeriod == strHireDate && strTerminationStatus != "TD" && strTerminationStatus != "RE")
                {
                    SetBackGroundColor(srno, lightgreen);
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        statusFlag = "HD";
                        selSrno = 0;
                    }
                    else
                    {
                        // In dropdown mode the flag is only recorded when the item at srno really
                        // holds the current employee.
                        if (ddlEmployeeID.Items[srno].Value == EMPNO)
                        {
                            statusFlag = "HD";
                            selSrno = srno;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(strTerminateDate))
                {
                    // These two short-date strings mean "no termination date", so the background
                    // is reset rather than coloured pink.
                    if (Convert.ToDateTime(strTerminateDate).ToShortDateString() == "01/01/1900" ||
                    Convert.ToDateTime(strTerminateDate).ToShortDateString() == "01/01/0001")
                    {
                        ResetBG(srno);
                    }
                    else if (Convert.ToDateTime(Convert.ToDateTime(strTerminateDate).ToShortDateString()) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        SetBackGroundColor(srno, pink);
                        if (EPayrollSession.ShowDropdownList == "F")
                        {
                            statusFlag = "TD";
                            selSrno = 0;
                        }
                        else
                        {
                            if (ddlEmployeeID.Items[srno].Value == EMPNO)
                            {
                                statusFlag = "TD";
                                selSrno = srno;
                            }
                        }
                    }
                }
                else
                {
                    // With no termination date and no new-hire match, no flag is set and the
                    // selection keeps the default background.
                    statusFlag = "";
                    ResetBG(srno);
                    selSrno = srno;
                }
            }

            // Sets the first/previous and next/last buttons from the current position and the last
            // position.
            MoveButtonDisable(ConvertUtil.ConvertObjToInt(txtsrno.Text), Count);

            // The colour is applied again from the recorded flag and index. Without a flag, item 0
            // is reset.
            if (statusFlag == "HD")
            {
                SetBackGroundColor(selSrno, lightgreen);
            }
            else if (statusFlag == "TD")
            {
                SetBackGroundColor(selSrno, pink);
            }
            else
            {
                ResetBG(0);
            }

            // The head count shown is the last position plus one, for example Count 249 gives 250.
            GetUserInfo(Count + 1);
        }

        #endregion

        #region "Move Navigation Events (6)"

        /// <summary>
        /// Handles the first/prev/next/last buttons, whose CommandArgument picks the direction.
        /// Large-count mode asks the service for the neighbouring employee, while the other modes
        /// move through the cached list or the dropdown. Every path then refreshes the colours and
        /// reloads the document grid.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                AccessTokenDB accessToken = GetAccessTokenDB();
                EmployeeBALClient objEMP = new EmployeeBALClient();
                EmployeeSearchParam m_param = new EmployeeSearchParam
                {
                    Year = LoginSession.Year,
                    XQuery = EPayrollSession.XQuery,
                    UQuery = Adapters.EMSGlobal.UserQuery(),
                    StartDate = new DateTime(int.Parse(LoginSession.Year), 1, 1),
                    EndDate = new DateTime(int.Parse(LoginSession.Year), 12, 1).AddMonths(1).AddDays(-1),
                    EmpNo = txtEmployeeIDSearch.Text
                };

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        m_param.NevigateDirection = "F"; //First
                        break;
                    case "prev":
                        m_param.NevigateDirection = "P"; //Previous
                        break;
                    case "next":
                        m_param.NevigateDirection = "N"; //Next
                        break;
                    case "last":
                        m_param.NevigateDirection = "L"; //Last
                        break;
                }

                // The direction is resolved relative to EmpNo, the employee currently in the ID
                // box. The result overwrites the single row in the list object held in session, so
                // the cache follows the navigation.
                AutoCompleteObj[0] = objEMP.GetNextPreviousEmpNo(m_param, accessToken);

                // A blank EMP_NO means no neighbour was returned, so the current employee stays on
                // screen.
                if (AutoCompleteObj[0].EMP_NO.Trim() != string.Empty)
                {
                    this.txtEmployeeIDSearch.Text = AutoCompleteObj[0].EMP_NO;
                    this.txtEmployeeSearchName.Text = AutoCompleteObj[0].EMP_NAME;
                    this.txtsrno.Text = AutoCompleteObj[0].SRNO.ToString();
                    // The neighbour's PreviousValue is kept so that
                    // SetBackGroundColorForEmpSelectionByDate can restore an employee when it is
                    // called with an empty id.
                    Session["selected_previous_empNO"] = AutoCompleteObj[0].PreviousValue;
                }

                SetBackGroundColorForEmpSelectionByDate(txtEmployeeIDSearch.Text);
            }
            else
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    // Positions run from 0 to total_count - 1. "next" stops at the last position
                    // and "last" jumps to it. For example, with 10 employees, position 9 stays 9
                    // on "next".
                    if (AutoCompleteObj == null || AutoCompleteObj.Count == 0) return;
                    var total_count = AutoCompleteObj.Count;
                    var current_index = Convert.ToInt64(txtsrno.Text);

                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":
                            current_index = 0;
                            break;
                        case "prev":
                            // Going below 0 is prevented by MoveButtonDisable, which disables
                            // "prev" at position 0.
                            if (total_count > 0) current_index -= 1;
                            break;
                        case "next":
                            if (current_index < total_count - 1) current_index += 1;
                            break;
                        case "last":
                            current_index = total_count - 1;
                            break;
                    }

                    EmployeeAutoComplete objEMP = new EmployeeAutoComplete();
                    // The new position must exist as an SRNO, because the result is used without a
                    // null check.
                    objEMP = AutoCompleteObj.SingleOrDefault(x => x.SRNO == current_index);
                    txtEmployeeIDSearch.Text = objEMP.EMP_NO;
                    txtEmployeeSearchName.Text = objEMP.EMP_NAME;
                    txtsrno.Text = objEMP.SRNO.ToString();
                    SetBackGroundColorForEmpSelectionByDate(txtEmployeeIDSearch.Text);
                }
                else
                {
                    // In dropdown mode the end positions are guarded by MoveButtonDisable, which
                    // disables the buttons that would move past the first or last item.
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":
                            ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev":
                            if (ddlEmployeeID.Items.Count > 0) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next":
                            if (ddlEmployeeID.SelectedIndex < ddlEmployeeID.Items.Count) ddlEmployeeID.SelectedIndex = ddlEmployeeID.SelectedIndex + 1;
                            break;
                        case "last":
                            ddlEmployeeID.SelectedIndex = ddlEmployeeID.Items.Count - 1;
                            break;
                    }

                    // The position and the session value are kept in step with the dropdown, so
                    // the next request resolves the same employee.
                    txtsrno.Text = ddlEmployeeID.SelectedIndex.ToString();
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                    SetBackGroundColorForEmpSelectionByDate(ddlEmployeeID.SelectedValue);
                }
            }

            // LoadUploadedFiles also records this employee as SelectedEmpNo, so the selection
            // survives reopening the page.
            this.LoadUploadedFiles();
        }

        /// <summary>
        /// Position 0 disables first/previous, and a position equal to totalcount (the last
        /// position) disables next/last. Each state swaps between the normal and the "Bw" CSS
        /// classes. For example, with 10 employees, position 9 disables next and last.
        /// </summary>
        public void MoveButtonDisable(Int32 curindex, Int32 totalcount)
        {
            if (curindex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }

            if (curindex == totalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }
        /// <summary>
        /// Returns the employee codes, names and SRNO for the login year, filtered by the session's
        /// XQuery and the user query. The access token is kept in the accesstoken field.
        /// </summary>
        private DataSet LoadEmployeeData()
        {
            accesstoken = GetAccessToken();

            DataSet ds = new DataSet();
            Period m_period = new Period();
            Query m_query = new Query();

            EmployeeBALClient objPersonal = new EmployeeBALClient();

            m_period.Year = LoginSession.Year;
            m_query.XQuery = EPayrollSession.XQuery;
            m_query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            ds = objPersonal.LoadEmployeeCodeAndNameSNRObyQueryandYear(m_query, m_period, accesstoken);

            return ds;
        }
        /// <summary>
        /// Loads every employee for the login year, caches the list in session, and rebuilds the
        /// dropdown. When the service returns no rows, it returns without clearing the existing
        /// items or the cache.
        /// </summary>
        public void EmployeeDropdownBind()
        {
            AccessTokenDB accessToken = GetAccessTokenStatic();
            EmployeeBALClient objEMP = new EmployeeBALClient();
            EmployeeSearchParam m_param = new EmployeeSearchParam
            {
                Year = LoginSession.Year,
                XQuery = EPayrollSession.XQuery,
                UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery(),
                StartDate = new DateTime(int.Parse(LoginSession.Year), 1, 1),
                EndDate = new DateTime(int.Parse(LoginSession.Year), 12, 1).AddMonths(1).AddDays(-1)
            };

            List<EmployeeAutoComplete> lstCompAGT = new List<EmployeeAutoComplete>();
            lstCompAGT = objEMP.LoadEmployeeForAutoComplete(m_param, accessToken);
            if (lstCompAGT.Count == 0)
                return;

            HttpContext.Current.Session["employeedata_session"] = lstCompAGT;

            string strVal = string.Empty;
            ddlEmployeeID.Items.Clear();
            for (int i = 0; i < lstCompAGT.Count; i++)
            {
                // Display sequence "1" gives "NAME [NO]", "2" gives the name only, and any other
                // value gives "NO [NAME]". The item value is always the trimmed employee number.
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    strVal = lstCompAGT[i].EMP_NAME.Trim() + " [" + lstCompAGT[i].EMP_NO.Trim() + "]";
                else
                    if (EPayrollSession.EmployeeDisplaySequence == "2")
                    strVal = lstCompAGT[i].EMP_NAME.Trim();
                else
                    strVal = lstCompAGT[i].EMP_NO.Trim() + " [" + lstCompAGT[i].EMP_NAME.Trim() + "]";

                string ID = lstCompAGT[i].EMP_NO.Trim();
                // Text is upper-cased unless IsNotAutoUpperCase is "1".
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                {
                    strVal = strVal.ToUpper();
                }

                ddlEmployeeID.Items.Add(new ListItem(strVal, ID));
            }
        }

        /// <summary>
        /// Shows the company, the query selection and the head count. An empty query code is shown
        /// as "All" and an empty company as "NONE".
        /// </summary>
        protected void GetUserInfo(Int32 count)
        {
            lblCompany.Text = EPayrollSession.sCompanyCode;

            if (EPayrollSession.QueryCode == "")
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = EPayrollSession.QueryCode;
            }

            if (string.IsNullOrEmpty(EPayrollSession.sCompanyCode))
            {
                lblCompany.Text = "NONE";
            }

            lblTotalHeadCount.Text = count.ToString();
        }
        #endregion

        #region "Public Method"

        /// <summary>
        /// Builds the database token from session values. It is static so that the static page
        /// methods can use it without a page instance.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;


            return accessToken;
        }

        /// <summary>
        /// Fills the session cache only in search-box mode. It returns one line per employee in the
        /// form "EMP_NO - EMP_NAME - SRNO", separated by newlines. Dropdown mode, or a service
        /// result with no rows, returns "" and leaves the cache unchanged. In large-count mode only
        /// the record for SelectedEmpNo is fetched, and its previous value, SRNO and total count
        /// are stored in session.
        /// </summary>
        public static string GetEmployeeForAutoComplete()
        {
            string data = string.Empty;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                string strVal = string.Empty;
                DataSet dt = new DataSet();
                AccessTokenDB accessToken = GetAccessTokenStatic();
                accessToken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
                EmployeeBALClient objEMP = new EmployeeBALClient();
                EmployeeSearchParam m_param = new EmployeeSearchParam
                {
                    Year = LoginSession.Year,
                    XQuery = EPayrollSession.XQuery,
                    UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery(),
                    StartDate = new DateTime(int.Parse(LoginSession.Year), 1, 1),
                    EndDate = new DateTime(int.Parse(LoginSession.Year), 12, 1).AddMonths(1).AddDays(-1)
                };
                List<EmployeeAutoComplete> lstCompAGT = new List<EmployeeAutoComplete>();
                EmployeeAutoComplete autoCompleteObj = new EmployeeAutoComplete();


                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    // No navigation direction is set here, so the service looks up SelectedEmpNo
                    // itself.
                    m_param.EmpNo = EPayrollSession.SelectedEmpNo;
                    autoCompleteObj = objEMP.GetNextPreviousEmpNo(m_param, accessToken);
                    lstCompAGT.Add(autoCompleteObj);
                    autoCompleteObj = null;
                    // These two session values later let SetBackGroundColorForEmpSelectionByDate
                    // restore the employee and the position after a removal or with an empty id.
                    HttpContext.Current.Session["selected_previous_empNO"] = lstCompAGT[0].PreviousValue;
                    HttpContext.Current.Session["selected_srno"] = lstCompAGT[0].SRNO;
                }
                else
                {
                    lstCompAGT = objEMP.LoadEmployeeForAutoComplete(m_param, accessToken);
                }

                if (lstCompAGT.Count == 0)
                    return "";

                HttpContext.Current.Session["employeedata_session"] = lstCompAGT;
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    // The total comes from the single returned row and becomes MyHaeadCount.
                    HttpContext.Current.Session["head-count-lorrevex"] = lstCompAGT[0].TotalCount;
                }

                for (int i = 0; i < lstCompAGT.Count; i++)
                {
                    // Builds the line for one employee, for example "ID - NAME - 0" for the row at
                    // position 0.
                    strVal = ConvertUtil.ConvertObjToStr(lstCompAGT[i].EMP_NO + " - " +
                                                        lstCompAGT[i].EMP_NAME + " - " +
                                                        lstCompAGT[i].SRNO.ToString());
                    data = data + strVal + System.Environment.NewLine;
                }

                objEMP.Close();
                m_param = null;
            }
            return data;
        }

        #endregion

        /// <summary>
        /// Chooses the initial employee in search-box mode. This is the row at SRNO 0, or the
        /// single row in large-count mode, where SelectedEmpNo is cleared first. A SelectedEmpNo
        /// still set in session then takes precedence. Session["session_count"] records the list
        /// size, or the head count in large-count mode.
        /// </summary>
        protected void FirstEmployeeBindNew()
        {
            EmployeeAutoComplete objEMP = new EmployeeAutoComplete();

            if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
            {
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    EPayrollSession.SelectedEmpNo = "";
                    objEMP = AutoCompleteObj[0];
                }
                else
                {
                    objEMP = AutoCompleteObj.SingleOrDefault(x => x.SRNO == 0);
                }
            }
            else
            {
                objEMP = null;
            }

            // With no employees, the cache and count are cleared and the labels show the company,
            // the query and a zero head count.
            if (objEMP == null)
            {
                Session["session_count"] = null;
                Session["employeedata_session"] = null;
                this.lblCompany.Text = EPayrollSession.sCompanyCode;
                this.lblQuerySelection.Text = EPayrollSession.QueryCode;
                this.lblTotalHeadCount.Text = "0";
                return;
            }

            txtEmployeeIDSearch.Text = objEMP.EMP_NO;
            txtEmployeeSearchName.Text = objEMP.EMP_NAME;
            txtsrno.Text = objEMP.SRNO.ToString();

            // txtsrno still holds the first row's position here.
            // SetBackGroundColorForEmpSelectionByDate, which Page_Init calls next, recalculates it
            // from the employee id.
            if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
            {
                txtEmployeeIDSearch.Text = EPayrollSession.SelectedEmpNo;
                txtEmployeeSearchName.Text = EPayrollSession.SelectedEmpName;

                if (Session["session_count"] != null && Session["session_count"].ToString() != string.Empty)
                {
                    Count = Convert.ToInt32(Session["session_count"]);

                    if (string.IsNullOrEmpty(this.EMPNO))
                    {
                        this.EMPNO = EPayrollSession.SelectedEmpNo;
                        this.EMPNAME = EPayrollSession.SelectedEmpName;
                    }
                }
                else
                {
                    Session["session_count"] = AutoCompleteObj.Count.ToString();
                }
            }
            else
            {
                Session["session_count"] = AutoCompleteObj.Count.ToString();
            }

            if (!string.IsNullOrEmpty(this.EMPNO))
            {
                txtEmployeeIDSearch.Text = this.EMPNO;
                txtEmployeeSearchName.Text = this.EMPNAME;
            }

			// In large-count mode the cached list has one row, so the stored count is replaced by
			// the total head count.
			if (EPayrollSession.IsLargeEmpCount == "1")
			{				
				Session["session_count"] = this.MyHaeadCount;
			}

			Session["empIDSelected"] = txtEmployeeIDSearch.Text;
        }
        /// <summary>
        /// On first load the employee cache is dropped, so opening the page always fetches a fresh
        /// list. The employees are then bound for the current mode, the selection is coloured, and
        /// the grid is loaded. This runs before Page_Load, so the Azure flags set there are still
        /// empty during this LoadUploadedFiles call.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Session["employeedata_session"] = null;
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();
                    lblHeaderEmpId.Text = "Employee ID / Name";
                    lblHeaderName.Visible = false;
                    // An employee chosen earlier, and saved by LoadUploadedFiles, is selected
                    // again.
                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                    {
                        ddlEmployeeID.SelectedValue = EPayrollSession.SelectedEmpNo;
                        Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    FirstEmployeeBindNew();
                }

                SetBackGroundColorForEmpSelectionByDate(EMPNO);

                LoadUploadedFiles();
            }
            // In large-count mode the ID box is made read-only, so the employee cannot be typed
            // there.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            }
        }

        /// <summary>
        /// Page method for browser script. It returns the cached list in the same line format as
        /// GetEmployeeForAutoComplete, or calls that method when nothing is cached.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID()
        {
            string strVal = string.Empty;
            string data = string.Empty;

            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                List<EmployeeAutoComplete> lstCompAGT = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];

                for (int i = 0; i < lstCompAGT.Count; i++)
                {
                    strVal = ConvertUtil.ConvertObjToStr(lstCompAGT[i].EMP_NO + " - " +
                                              lstCompAGT[i].EMP_NAME + " - " +
                                              lstCompAGT[i].SRNO.ToString());
                    data = data + strVal + System.Environment.NewLine;
                }
                return data;
            }
            else
                return GetEmployeeForAutoComplete();
        }

        #region Action

        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetBackGroundColorForEmpSelectionByDate(ddlEmployeeID.SelectedValue);
            LoadUploadedFiles();
        }

        /// <summary>
        /// Uses the dropdown value whatever the mode, then refreshes the colours and the grid.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            SetBackGroundColorForEmpSelectionByDate(ddlEmployeeID.SelectedValue);
            LoadUploadedFiles();
        }

        /// <summary>
        /// Loads the current employee's documents into the grid. It stores the employee as
        /// SelectedEmpNo, optionally purges old blob-backed documents, and shows the total stored
        /// size.
        /// </summary>
        public void LoadUploadedFiles()
        {
            EmployeeBALClient objEMPClient = new EmployeeBALClient();
            AccessTokenDB accessToken = GetAccessTokenDB();

            if (EPayrollSession.ShowDropdownList == "F")
                EMPNO = txtEmployeeIDSearch.Text;
            else
                EMPNO = ddlEmployeeID.SelectedValue;

            FilterBy filterBy = new FilterBy();
            filterBy.EmpNo = EMPNO;

            EPayrollSession.SelectedEmpNo = EMPNO;

            // Only the first table of the returned DataSet is used.
            DataTable documentTbl = objEMPClient.GetDocumentByEmpNo(filterBy, accessToken).Tables[0];

            // Delete files kept in Azure that are older than 18 months
            if (isSaveToAzure == "1" && isAutoDeleteFiles == "1")
            {
                if (documentTbl != null && documentTbl.Rows.Count > 0)
                {
                    // Select() returns a separate array of rows, so removing rows inside the loop
                    // does not disturb the enumeration.
                    foreach (DataRow row in documentTbl.Select())
                    {
                        DateTime uploadDate = DateTime.Parse(row["UPLOAD_DATE"].ToString());
                        // Content whose bytes decode to "azure" marks a document whose file lives
                        // in blob storage. DeleteFile removes the blob and the database record,
                        // and the row is then dropped so the grid does not show it.
                        if (Encoding.ASCII.GetString((Byte[])row["FILECONTENT"]) == "azure" && DateTime.Compare(uploadDate, DateTime.Now.AddMonths(-18)) < 0)
                        {
                            DeleteFile(row, row["FILEID"].ToString(), accessToken);
                            documentTbl.Rows.Remove(row);
                        }
                    }
                    documentTbl.AcceptChanges();
                }
            }

            gvDocument.DataSource = documentTbl;
            gvDocument.DataBind();

            if (documentTbl != null && documentTbl.Rows.Count > 0)
            {
                // Sums FILESIZE over the listed rows. The label is only updated when the sum is
                // positive.
                double sum = Convert.ToDouble(documentTbl.Compute("SUM(FILESIZE)", ""));
                if (sum > 0)
                    lblTotalSize.Text = CalculateFileSize(sum);
            }


            // Moving the header row into a thead section needs at least one row, hence the check.
            if (gvDocument.Rows.Count > 0)
            {
                gvDocument.UseAccessibleHeader = true;
                gvDocument.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }

        /// <summary>
        /// Picks the unit from powers of 1024 and rounds to two decimals. For example, 500 gives
        /// "500 B", 1536 gives 1.5 "KB", and 1.099511627776E+12 is 1024^4, where "TB" starts.
        /// </summary>
        protected string CalculateFileSize(double FileInBytes)
        {
            var RetVal = "00";

            if (FileInBytes < 1024)
                RetVal = (FileInBytes).ToString() + " B";
            else if (FileInBytes >= 1024 && FileInBytes < 1048576)
                RetVal = Math.Round((FileInBytes / 1024), 2).ToString() + " KB";
            else if (FileInBytes >= 1048576 && FileInBytes < 1073741824)
                RetVal = Math.Round((FileInBytes / 1024 / 1024), 2).ToString() + " MB";
            else if (FileInBytes >= 1073741824 && FileInBytes < 1.099511627776E+12)
                RetVal = Math.Round((FileInBytes / 1024 / 1024 / 1024), 2).ToString() + " GB";
            else
                RetVal = Math.Round((FileInBytes / 1024 / 1024 / 1024 / 1024), 2).ToString() + " TB";

            return RetVal;
        }

        /// <summary>
        /// Dots are turned into spaces and trimmed, so ".DOCX" becomes "docx" and is then given a
        /// label. Extensions without a label, such as "png", are returned as they are.
        /// </summary>
        protected string GetFileTypeByExtetion(string ext)
        {
            ext = ext.ToLower().Replace('.', ' ').Trim();
            if (ext == "jpg" || ext == "jpeg" || ext == "bmp")
                return "Image File";
            else if (ext == "doc" || ext == "docx")
                return "Microsoft Word Document";
            else if (ext == "xls" || ext == "xlsx")
                return "Microsoft Excel Sheet";
            else if (ext == "pdf")
                return "Portable Document Format(PDF)";
            else
                return ext;
        }

        /// <summary>
        /// The DBNull and null checks come first because Convert.ToDateTime cannot convert DBNull.
        /// MinValue and the 1900 placeholder are shown as blank, and any other date is shown as a
        /// short date.
        /// </summary>
        protected string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == DateTime.MinValue || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// Upload handler. Every posted file is checked first. If any check fails, all the messages
        /// are shown together and nothing is saved. Otherwise the employee folder is cleared,
        /// images are saved and compressed into Resize, and one EDocument is built per file. The
        /// bytes optionally go to blobs, the records are saved, the grid is reloaded, and the
        /// staging folder is deleted.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter adapter = new Lorrerex.eSolution.ePayroll.Adapter.SetupAdapter();
            ImageUtitly objImg = new ImageUtitly();
            EmployeeBALClient objEMPClient = new EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.EDocument objDoc = new Lorrerex.eSolution.ePayroll.BO.EDocument();
            List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstDoc = new List<Lorrerex.eSolution.ePayroll.BO.EDocument>();

            if (EPayrollSession.ShowDropdownList == "F")
                EMPNO = txtEmployeeIDSearch.Text;
            else
                EMPNO = ddlEmployeeID.SelectedValue;

            string fileValidationMessage = string.Empty;
            string fileExtensionValidationMessgae = string.Empty;
            string fileNameValidationMessage = string.Empty;
            string fileSizeValidationMessage = string.Empty;

            string sFullPath = "";
            string sResizePath = "";
            string sUserPath = "";
            // Files are staged under Upload/eDocument/<user id>/<employee no>/, with a Resize
            // subfolder. The root is ~/ePayroll unless PathUtil supplies one.
            if (PathUtil.GetPayrollPath() == string.Empty)
            {
                sUserPath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/");
                sFullPath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/");
                sResizePath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/Resize/");
            }
            else
            {
                sUserPath = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/");
                sFullPath = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/");
                sResizePath = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/Resize/");
            }

            // EMPNO comes from user-editable input, and an id containing ".." segments would
            // resolve outside the user's folder. The checks also require the Resize folder to sit
            // inside the employee folder.
            if (!IsPathUnderFolder(sFullPath, sUserPath) || !IsPathUnderFolder(sResizePath, sFullPath))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid employee ID.", false);
                return;
            }

            if (!Directory.Exists(sFullPath))
            {
                Directory.CreateDirectory(sFullPath);
            }
            if (!Directory.Exists(sResizePath))
            {
                Directory.CreateDirectory(sResizePath);
            }

            HttpFileCollection uploadFiles = Request.Files;
            // This first pass only validates; no file is written here.
            for (int i = 0; i < uploadFiles.Count; i++)
            {
                HttpPostedFile postedFile = uploadFiles[i];
                string fileName = postedFile.FileName;
                string fileExtension = Path.GetExtension(postedFile.FileName);

                double defaultUplodedSize = 1048576;
                if (postedFile.ContentLength > 0)
                {
                    // Same megabyte-to-byte conversion as Page_Load. It is recomputed from session
                    // for each file, so every file is checked against the same limit.
                    if (!String.IsNullOrEmpty(EPayrollSession.max_upload_size))
                    {
                        dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                        dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                    }
                    if (dmaxuploadsize > 1 && !String.IsNullOrEmpty(EPayrollSession.max_upload_size))
                        dmaxuploadsize = dmaxuploadsize * 1048576;
                    else
                        dmaxuploadsize = defaultUplodedSize;

                    // The extension is compared case-insensitively against the allowed list. Note
                    // that ".png" is accepted here as well.
                    if (fileExtension.Trim().ToLower() != ".jpg" && fileExtension.Trim().ToLower() != ".jpeg" && 
                        fileExtension.Trim().ToLower() != ".bmp" && fileExtension.Trim().ToLower() != ".doc" && 
                        fileExtension.Trim().ToLower() != ".xls" && fileExtension.Trim().ToLower() != ".pdf" && 
                        fileExtension.Trim().ToLower() != ".docx" && fileExtension.Trim().ToLower() != ".xlsx" &&
                        fileExtension.Trim().ToLower() != ".png")
                    {
                        fileExtensionValidationMessgae += "File extension '" + fileName + "' is not allowed!<br>";
                    }

                    // Unlike the other checks, a failed header check stops the whole upload at
                    // once with its own message.
                    if(!ValidateUploadedFileHeader(postedFile, fileExtension))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, fileName + "." + fileExtension + " - Invalid File Type selected!", false);
                        return;
                    }

                    if (fileName.Length > 255)
                    {
                        fileNameValidationMessage += "File name with '" + fileName + "' is too long.<br>";
                    }

                    // The base name may contain letters, digits, spaces, commas, underscores,
                    // dashes and "?". It must be followed by exactly one dot and an extension of 1
                    // to 10 such characters. For example, "pay slip_1.pdf" matches, but "a.b.pdf"
                    // fails because the base name cannot contain a dot.
                    Regex fileValidation = new Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
                    if (!fileValidation.IsMatch(fileName))
                    {
                        fileValidationMessage += fileName + " name is Invalid.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.";
                    }

                    var fileSize = postedFile.ContentLength;
                    // ContentLength is in bytes, the same unit as dmaxuploadsize.
                    if (fileSize > dmaxuploadsize)
                    {
                        fileSizeValidationMessage += fileName + " File size is too large.<br>";
                    }
                }
            }

            if (fileExtensionValidationMessgae != string.Empty || fileNameValidationMessage != string.Empty || fileValidationMessage != string.Empty || fileSizeValidationMessage != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, fileExtensionValidationMessgae + fileNameValidationMessage + fileValidationMessage + fileSizeValidationMessage, 500, 200, false);
            }
            else
            {
                // Leftover files are removed from both folders. DeleteAttachmentFile only deletes
                // files directly inside a folder, so the Resize folder needs its own call.
                DeleteAttachmentFile(sFullPath);
                DeleteAttachmentFile(sResizePath);

                //for frist iteration only for validation to save the resize images
                for (int i = 0; i < uploadFiles.Count; i++)
                {
                    HttpPostedFile postedFile = uploadFiles[i];
                    string fileName = Path.GetFileName(postedFile.FileName);

                    if (postedFile.ContentLength > 0)
                    {
                        objDoc.FileName = Path.GetFileNameWithoutExtension(postedFile.FileName);
                        // The stored name has no extension and is cut to 200 characters.
                        objDoc.FileName = objDoc.FileName.Length > 200 ? objDoc.FileName.Substring(0, 200) : objDoc.FileName;
                        objDoc.FileExtension = Path.GetExtension(postedFile.FileName).ToLower();

                        if (objDoc.FileExtension == ".jpg" || objDoc.FileExtension == ".jpeg" || objDoc.FileExtension == ".bmp" ||
                            objDoc.FileExtension == ".png")
                        {
                            // The original image is written to the employee folder. CompressImage
                            // then writes the copy with the same name into Resize, and that copy
                            // is the one that gets stored.
                            postedFile.SaveAs(Path.Combine(sFullPath, objDoc.FileName + objDoc.FileExtension));
                            string imgFullPath = Path.Combine(sFullPath, objDoc.FileName + objDoc.FileExtension);
                            FileInfo fileInfo = new FileInfo(imgFullPath);
                            objImg.CompressImage(fileInfo.FullName, sResizePath + fileInfo.Name, objDoc.FileExtension);
                        }
                    }
                }

                //for second iteration only to save the file
                for (int i = 0; i < uploadFiles.Count; i++)
                {
                    HttpPostedFile postedFile = uploadFiles[i];
                    string fileName = Path.GetFileName(postedFile.FileName);

                    if (postedFile.ContentLength > 0)
                    {
                        // A new object is created for each file, so the list holds separate
                        // documents instead of the same object added repeatedly.
                        objDoc = new Lorrerex.eSolution.ePayroll.BO.EDocument();
                        objDoc.FileExtension = Path.GetExtension(postedFile.FileName).ToLower();
                        objDoc.FileName = Path.GetFileNameWithoutExtension(postedFile.FileName);
                        objDoc.FileName = objDoc.FileName.Length > 200 ? objDoc.FileName.Substring(0, 200) : objDoc.FileName;


                        if (objDoc.FileExtension == ".jpg" || objDoc.FileExtension == ".jpeg" || objDoc.FileExtension == ".bmp" ||
                            objDoc.FileExtension == ".png")
                        {
                            var savedfiles = Directory.GetFiles(sResizePath, objDoc.FileName + objDoc.FileExtension);
                            // Image bytes and size come from the compressed copy in Resize, not
                            // from the upload.
                            using (FileStream fs = new FileStream(sResizePath + objDoc.FileName + objDoc.FileExtension, FileMode.Open))
                            using (BinaryReader br = new BinaryReader(fs))
                            {
                                objDoc.FileContent = br.ReadBytes((Int32)fs.Length);
                                objDoc.filesize = fs.Length;
                            }
                        }
                        else
                        {
                            // Non-image files are read straight from the request stream, and their
                            // size is the uploaded length.
                            using (Stream fs = postedFile.InputStream)
                            using (BinaryReader br = new BinaryReader(fs))
                            {
                                objDoc.FileContent = br.ReadBytes((Int32)fs.Length);
                                objDoc.filesize = postedFile.ContentLength;
                            }
                        }

                        objDoc.EmpNo = EMPNO;
                        objDoc.CompanyCode = EPayrollSession.sCompanyCode;
                        objDoc.FK_DOC = -1;
                        objDoc.Period.Value = LoginSession.Period;
                        objDoc.Period.sCycle = LoginSession.Cycle;
                        // The upload time becomes part of the blob name, down to the second.
                        // Download and delete rebuild that name from UPLOAD_DATE, so the stored
                        // value must keep at least second precision.
                        objDoc.UPLOAD_DATE = DateTime.Now;

                        lstDoc.Add(objDoc);
                    }
                }

                if (lstDoc.Count > 0)
                {
                    try
                    {
                        if (isSaveToAzure == "1")
                        {
                            for (int i = 0; i < lstDoc.Count; i++)
                            {
                                // The blob name is "<name>_<yyyyMMddHHmmss><ext>", placed under
                                // E_DOCUMENT and the employee number. Downloading and DeleteFile
                                // rebuild exactly this pattern.
                                var fileName = lstDoc[i].FileName + "_" + Convert.ToDateTime(lstDoc[i].UPLOAD_DATE).ToString("yyyyMMddHHmmss") + lstDoc[i].FileExtension;
                                var azureFilename = azureStorageAdapter.SetBlobFileName(fileName, new[] { "E_DOCUMENT", EMPNO });
                                azureStorageAdapter.SetBlobTags(new string[] {"COMPANY^" + EPayrollSession.sCompanyCode, "EMP NO^" + EMPNO, "MODULE^E_DOCUMENT"});
								azureStorageAdapter.UploadBlob(azureFilename, lstDoc[i].FileContent);
								// An adapter error returns before SaveDocument, so no records of
								// this batch are saved.
								if (azureStorageAdapter.ErrorMessage != "")
								{
									MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
									return;
								}

								// The database keeps only the "azure" marker bytes.
								// LoadUploadedFiles, the download handler and DeleteFile all test
								// for this marker.
								lstDoc[i].FileContent = Encoding.ASCII.GetBytes("azure");
							}
                        }
                        objEMPClient.SaveDocument(lstDoc, accessToken);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                if (Page.IsValid)
                {
                    LoadUploadedFiles();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Upload successful.", false);
                    // Deleting the staging folder recursively removes the Resize copies too, so
                    // files are kept on disk only for the duration of the request.
                    Directory.Delete(sFullPath, true);
                }
            }
        }

		/// <summary>
		/// For each checked grid row, the record is fetched by the file id in the row's hidden
		/// field and passed to DeleteFile. Rows that are not checked are left alone, and the grid
		/// is reloaded afterwards.
		/// </summary>
		protected void btnDelete_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gvDocument.Rows.Count; i++)
            {
                CheckBox downloadChk = (CheckBox)gvDocument.Rows[i].FindControl("chkDelete");
                HiddenField fileIDHfld = (HiddenField)gvDocument.Rows[i].FindControl("IHiddenFileID");

                if (downloadChk.Checked)
                {
                    Lorrerex.eSolution.ePayroll.BO.EDocument objDoc = new Lorrerex.eSolution.ePayroll.BO.EDocument();
                    AccessTokenDB accessToken = GetAccessTokenDB();
                    EmployeeBALClient objEMPClient = new EmployeeBALClient();
                    objDoc.FieldID = Convert.ToInt32(fileIDHfld.Value);
                    objDoc.Period.Value = LoginSession.Period;
                    objDoc.Period.sCycle = LoginSession.Cycle;
                    objDoc.FK_DOC = -1;
                    // DeleteFile needs the full row, because the blob name is rebuilt from
                    // FILENAME, UPLOAD_DATE and FILEEXTENSION.
                    DataTable docTbl = objEMPClient.GetDocumentByID(objDoc, accessToken).Tables[0];

                    //Delete file from Azure first before delete in DB
                    if (docTbl != null && docTbl.Rows.Count > 0)
                    {
                        DeleteFile(docTbl.Rows[0], objDoc.FieldID.ToString(), accessToken);
                    }
                }
            }

            if (Page.IsValid)
            {
                LoadUploadedFiles();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Writes each checked document into the employee's staging folder, streams the folder back
        /// as one zip, and then clears the folder. It uses the same path layout and folder check as
        /// the upload.
        /// </summary>
        protected void btnDownload_Click1(object sender, EventArgs e)
        {
            string targetFullPath = string.Empty;
            AccessTokenDB accessToken = GetAccessTokenDB();

            if (EPayrollSession.ShowDropdownList == "F")
                EMPNO = txtEmployeeIDSearch.Text;
            else
                EMPNO = ddlEmployeeID.SelectedValue;

            string targetUserPath = string.Empty;
            if (PathUtil.GetPayrollPath() == string.Empty)
            {
                targetUserPath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/");
                targetFullPath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/");
            }
            else
            {
                targetUserPath = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/");
                targetFullPath = Server.MapPath(PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO + "/");
            }

            if (!IsPathUnderFolder(targetFullPath, targetUserPath))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid employee ID.", false);
                return;
            }

            if (!Directory.Exists(targetFullPath))
            {
                Directory.CreateDirectory(targetFullPath);
            }

            // Files from an earlier download are cleared first, so the zip only contains this
            // request's selection.
            DeleteAttachmentFile(targetFullPath);

            for (int i = 0; i < gvDocument.Rows.Count; i++)
            {
                CheckBox downloadChk = (CheckBox)gvDocument.Rows[i].FindControl("chkDownload");
                HiddenField fileIDHfld = (HiddenField)gvDocument.Rows[i].FindControl("IHiddenFileID");

                if (downloadChk.Checked)
                {
                    Lorrerex.eSolution.ePayroll.BO.EDocument objDoc = new Lorrerex.eSolution.ePayroll.BO.EDocument();
                    objDoc.FieldID = Convert.ToInt32(fileIDHfld.Value);
                    objDoc.Period.Value = LoginSession.Period;
                    objDoc.Period.sCycle = LoginSession.Cycle;
                    EmployeeBALClient objEMPClient = new EmployeeBALClient();
                    DataTable docTbl = objEMPClient.GetDocumentByID(objDoc, accessToken).Tables[0];

                    if (docTbl != null && docTbl.Rows.Count > 0)
                    {
                        string fileName = docTbl.Rows[0]["FILENAME"].ToString();
                        byte[] bytes = (byte[])docTbl.Rows[0]["FILECONTENT"];
                        string ext = docTbl.Rows[0]["FILEEXTENSION"].ToString();

                        // When the stored name already ends in a listed extension it is used
                        // unchanged. Otherwise the stored extension is appended. For example,
                        // "report" with ".pdf" becomes "report.pdf", and "scan.jpg" stays as it
                        // is.
                        string[] splittedStr = fileName.Split('.');

                        if (splittedStr.Count() > 1)
                        {
                            string x = "jpg,jpeg,bmp,png,doc,docx,xls,xlsx,pdf";
                            string y = "(" + splittedStr[splittedStr.Count() - 1].ToLower() + ")";

                            // build regex
                            Regex r = new Regex("\\b" + y + "\\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                            if (!r.Match(x).Success)
                                fileName = fileName + "." + ext;
                        }
                        else
                        {
                            if (ext.Contains(".") && ext.Substring(0, 1) == ".")
                                fileName += ext;
                            else
                                fileName = fileName + "." + ext;
                        }


                        // A marker-only record is fetched from blob storage. When isSaveToAzure is
                        // not "1", nothing is written for that document and it is missing from the
                        // zip.
                        if (Encoding.ASCII.GetString(bytes) == "azure")
                        {
                            if (isSaveToAzure == "1")
                            {
								var blobName = docTbl.Rows[0]["FILENAME"].ToString() + "_" + Convert.ToDateTime(docTbl.Rows[0]["UPLOAD_DATE"]).ToString("yyyyMMddHHmmss") + docTbl.Rows[0]["FILEEXTENSION"].ToString();
                                var azureFilename = azureStorageAdapter.SetBlobFileName(blobName, new[] { "E_DOCUMENT", EMPNO });
                                azureStorageAdapter.DownloadBlob(azureFilename, targetFullPath + fileName);
								if (azureStorageAdapter.ErrorMessage != "")
								{
									MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
									return;
								}
							}
                        }
                        else
                        {
                            // Zero-length database content returns from the handler before
                            // FileDownload, so no zip is sent.
                            if (bytes.Length == 0)
                                return;
                            File.WriteAllBytes(targetFullPath + fileName, bytes);

                        }
                    }
                }
            }

            // The zip is named "<employee no>_Documents.zip" and contains every file now in the
            // folder.
            FileDownload(EMPNO + "_Documents.zip", targetFullPath);
        }

        /// <summary>
        /// The blob is deleted before the database record. If the blob delete reports an error, the
        /// method returns and the record is kept. The blob path uses the page's current EMPNO, so
        /// the row must belong to that employee.
        /// </summary>
        private void DeleteFile(DataRow documentRow, string fileId, AccessTokenDB accessToken)
        {
            EmployeeBALClient objEMP = new EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.EDocument objDoc = new Lorrerex.eSolution.ePayroll.BO.EDocument();
            objDoc.FieldID = Convert.ToInt32(fileId);
            objDoc.Period.Value = LoginSession.Period;
            objDoc.Period.sCycle = LoginSession.Cycle;
            objDoc.FK_DOC = -1;
            try
            {
                if (Encoding.ASCII.GetString((Byte[])documentRow["FILECONTENT"]) == "azure")
                {
                    if (isSaveToAzure == "1")
                    {
						var blobName = documentRow["FILENAME"].ToString() + "_" + Convert.ToDateTime(documentRow["UPLOAD_DATE"]).ToString("yyyyMMddHHmmss") + documentRow["FILEEXTENSION"].ToString();
						var azureFilename = azureStorageAdapter.SetBlobFileName(blobName, new[] { "E_DOCUMENT", EMPNO });
                        azureStorageAdapter.DeleteBlob(azureFilename);
						if (azureStorageAdapter.ErrorMessage != "")
						{
							MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
							return;
						}
					}
                }
                objEMP.DeleteDocument(objDoc, accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the zip straight to the response, with one entry per file and no folder in the
        /// entry names. After flushing, SuppressContent keeps the page markup out of the download,
        /// and CompleteRequest skips the rest of the pipeline. The code after it still runs and
        /// clears the staged files.
        /// </summary>
        private void FileDownload(string zipFileName, string path)
        {
            Response.AddHeader("Content-Disposition", "attachment; filename=" + zipFileName);
            Response.ContentType = "application/zip";

            string[] arrFiles = Directory.GetFiles(path);
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream internalZip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream))
            {
                foreach (var itemFile in arrFiles)
                {
                    Byte[] fileToZip = System.IO.File.ReadAllBytes(itemFile);
                    var fileName = Path.GetFileName(itemFile);
                    ICSharpCode.SharpZipLib.Zip.ZipEntry fileEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                    internalZip.PutNextEntry(fileEntry);
                    internalZip.Write(fileToZip, 0, fileToZip.Length);
                }
                internalZip.Flush();
                internalZip.Close();
            }
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();

            DeleteAttachmentFile(path);
        }

        private static bool IsPathUnderFolder(string path, string baseFolder)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only deletes the files directly inside the folder; subfolders are left in place. The
        /// folder must exist, which is why every caller creates it first.
        /// </summary>
        protected void DeleteAttachmentFile(string filepath)
        {
            string[] files = System.IO.Directory.GetFiles(filepath);

            foreach (string file in files)
            {
                // Forcing a collection and waiting for finalizers before each delete releases any
                // file handles still held by unreachable objects.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                fileInfo.Delete();
            }
        }


        #endregion
    }
}
