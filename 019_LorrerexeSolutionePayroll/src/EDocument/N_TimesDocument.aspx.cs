using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EDocument = Lorrerex.eSolution.ePayroll.BO.EDocument;

    public partial class N_TimesDocument : EPayrollBasePage
    {
        /// <summary>
        /// Holds the "save_files_to_azure" setup value, set again in Page_Load on every request;
        /// only "1" sends uploads, downloads and deletes through azureStorageAdapter.
        /// </summary>
        public string isSaveToAzure = string.Empty;
        /// <summary>
        /// Holds the "del_180d_files_on_login" setup value; LoadUploadedFiles purges old
        /// Azure-backed documents only when both this and isSaveToAzure are "1".
        /// </summary>
        string isAutoDeleteFiles = string.Empty;
        /// <summary>
        /// A fresh adapter exists for each request, so its credentials must be loaded in Page_Load
        /// before any handler uses it. Every adapter call signals failure through ErrorMessage, and
        /// callers treat a non-empty value as failure.
        /// </summary>
        AzureStorageAdapter azureStorageAdapter = new AzureStorageAdapter();
        #region LoadData

        /// <summary>
        /// Position of the last navigable employee (total minus one), set by
        /// SetBackGroundColorForEmpSelectionByDate and passed to MoveButtonDisable; GetUserInfo
        /// shows Count + 1 as the head count. With 25 employees Count is 24 and the label reads 25.
        /// </summary>
        int Count = 0;
        /// <summary>
        /// Per-file byte limit, derived from the max_upload_size setting in megabytes in Page_Load
        /// and again for each file in btnUpdate_Click.
        /// </summary>
        double dmaxuploadsize = 0;

        /// <summary>
        /// Lazily fills the session cache through GetEmployeeForAutoComplete when it is empty. That
        /// method only stores a list in text-box mode and only when the service returns rows, so
        /// this getter can still return null and callers test for null and Count.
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
        /// Total employee count stored by GetEmployeeForAutoComplete in large-count mode, where the
        /// cached list holds one record and its Count cannot give the total; 0 when nothing has
        /// been stored.
        /// </summary>
        public int MyHaeadCount
        {
            get
            {
                return HttpContext.Current.Session["head-count-lorrevex"] != null ? (int)HttpContext.Current.Session["head-count-lorrevex"] : 0;
            }
        }



        public DataTable dtEmployeeDropdownSession
        {
            get { if (HttpContext.Current.Session["employeedata_session"] != null) return (DataTable)HttpContext.Current.Session["employeedata_session"]; else return null; }
            set { HttpContext.Current.Session["employeedata_session"] = value; }
        }
        #endregion
        #region Properites

        private bool m_NoRecordFound;
        private AccessToken accesstoken;

        public bool bNoRecordFound
        {
            get { return m_NoRecordFound; }
            set { m_NoRecordFound = value; }
        }

        /// <summary>
        /// Reads or writes whichever selection control the current mode shows: the ID text box when
        /// ShowDropdownList is "F", otherwise the dropdown's selected value.
        /// </summary>
        public string EMPNO
        {
            get
            {
                if (EPayrollSession.ShowDropdownList == "F") return this.txtEmployeeIDSearch.Text; else return this.ddlEmployeeID.SelectedValue;
            }
            set
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    this.txtEmployeeIDSearch.Text = value;
                }
                else
                {
                    this.ddlEmployeeID.SelectedValue = value;
                }
            }
        }

        /// <summary>
        /// Returns the typed name only in text-box mode and an empty string in dropdown mode, while
        /// the setter always writes the name box.
        /// </summary>
        public string EMPNAME
        {
            get
            {
                if (EPayrollSession.ShowDropdownList == "F")
                    return this.txtEmployeeSearchName.Text;
                else return "";
            }
            set
            {
                this.txtEmployeeSearchName.Text = value;
            }
        }

        #endregion

        /// <summary>
        /// Runs on every request after Page_Init and before event handlers, so the Azure flags and
        /// credentials set here are what the upload, download and delete handlers see. The
        /// file-size limit, the document-type dropdown and the search dialog are also rebuilt on
        /// each request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor anchor = (HtmlAnchor)(Page.FindControl("linkTimesDocument"));
            anchor.Attributes.Add("class", "pressed");

            BaseAdapter da = new BaseAdapter();
            isSaveToAzure = da.LoadSetupParam("save_files_to_azure", "ePayroll");
            isAutoDeleteFiles = da.LoadSetupParam("del_180d_files_on_login", "ePayroll");

            // Credentials are loaded on postbacks too, because the adapter instance does not
            // survive between requests.
            if (isSaveToAzure == "1")
            {
                AccessToken accessToken = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(accessToken);
            }
            hidFlagShowDropdown.Value = EPayrollSession.ShowDropdownList;

            if (!IsPostBack)
            {
                // The container check runs only on the first request; an error is shown but the
                // page keeps loading.
                if (isSaveToAzure == "1")
                {
                    azureStorageAdapter.CreateContainerIfNotExist();
                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
                    }
                }
                // In large-count text mode, SetBackGroundColorForEmpSelectionByDate refetches the
                // single cached record only when this flag is "T" or no employee is given, and
                // sets it back to "F" afterwards.
                hidFlag.Value = "F";
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    ShowHideControl(false);
                }
                else { ShowHideControl(true); }
            }
            //Calculate File Size
            hfFileSize.Value = "1048576";
            // The setting is in megabytes; values above 1 are multiplied by 1048576, while 1,
            // anything smaller, or an empty setting give 1 MB. For "5" the limit is 5242880 bytes
            // and the label reads "5 MB"; for "0.5" it stays 1048576.
            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }
            
            if (dmaxuploadsize > 1)
                dmaxuploadsize = dmaxuploadsize * 1048576;
            else
                dmaxuploadsize = 1048576;

            // The hidden field carries the byte limit to the page, and the label shows it
            // formatted by CalculateFileSize.
            hfFileSize.Value = dmaxuploadsize.ToString();
            lblMaxSize.Text = "Max upload size per document: " + CalculateFileSize(System.Convert.ToDouble(hfFileSize.Value));
            //FILE SIZE
            if(this.ddlDocTypeSave != null)
            {
                LoadCodeAndBindDropDown(this.ddlDocTypeSave);
            }

            // Registers a popup that loads the employee search page in an iframe and is opened by
            // btnEmpPopupSearch.
            JQueryDialog("divEmployeeSearch", this.btnEmpPopupSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
        }

        /// <summary>
        /// true shows only the dropdown, false shows only the ID and name text boxes, so exactly
        /// one selection mode is visible.
        /// </summary>
        protected void ShowHideControl(bool b)
        {
            this.ddlEmployeeID.Visible = b;
            this.txtEmployeeIDSearch.Visible = !b;
            this.txtEmployeeSearchName.Visible = !b;
        }

        /// <summary>
        /// In text-box mode both boxes are coloured and i is ignored; in dropdown mode item i and
        /// the dropdown itself are coloured, so i must be a valid item index there.
        /// </summary>
        public void SetBackGroundColor(int i, string color)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                this.txtEmployeeIDSearch.Attributes.Add("style", "background-color:" + color);
                this.txtEmployeeSearchName.Attributes.Add("style", "background-color:" + color);
            }
            else
            {
                this.ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:" + color);
                this.ddlEmployeeID.BackColor = System.Drawing.Color.FromName(color);
            }
        }

        /// <summary>
        /// Returns the selection controls to a white background; as in SetBackGroundColor, i is
        /// used only in dropdown mode.
        /// </summary>
        private void ResetBG(int i)
        {
            if (EPayrollSession.ShowDropdownList == "F")
            {
                this.txtEmployeeIDSearch.Attributes.Add("style", "color:black");
                this.txtEmployeeSearchName.Attributes.Add("style", "color:black");
                this.txtEmployeeIDSearch.Attributes.Add("style", "background-color:White");
                this.txtEmployeeSearchName.Attributes.Add("style", "background-color:White");
            }
            else
            {
                this.ddlEmployeeID.Items[i].Attributes.Add("style", "background-color:White");
                this.ddlEmployeeID.BackColor = System.Drawing.Color.FromName("White");
            }
        }

        #region EmployeeSearching

        /// <summary>
        /// Settles which employee is current and how the selector looks. It resolves the employee
        /// record from empID, or from the txtsrno position when empID is empty (after navigation or
        /// a delete). It then sets txtsrno, Count and the pay group label, enables the move
        /// buttons, and colours the selection: light green when the hire month and year equal the
        /// login period and the status is neither TD nor RE, pink when a real termination date is
        /// on or before today, otherwise white. Finally it writes the head count.
        /// </summary>
        public void SetBackGroundColorForEmpSelectionByDate(string empID)
        {
            EmployeeAutoComplete objEmp = new EmployeeAutoComplete();
            // When the session flag zero_employee_count_first_tab is "1" in dropdown mode, the
            // dropdown is rebuilt, keeping the ID typed in the text box selected if it exists,
            // otherwise selecting the first item.
            if (Session["zero_employee_count_first_tab"] != null && Session["zero_employee_count_first_tab"].ToString() == "1" && EPayrollSession.ShowDropdownList != "F")
            {
                if (EPayrollSession.ShowDropdownList != "F")
                {
                    EmployeeDropdownBind();

                    if (this.ddlEmployeeID.Items.FindByValue(this.txtEmployeeIDSearch.Text) != null)
                        this.ddlEmployeeID.SelectedValue = this.txtEmployeeIDSearch.Text;
                    else if (ddlEmployeeID.Items.Count > 0)
                        this.ddlEmployeeID.SelectedIndex = 0;
                }

            }
            // Dropdown mode: with no items there is nothing to colour, so the method ends;
            // otherwise Count is the last item index.
            if (EPayrollSession.ShowDropdownList != "F")
            {
                if (this.ddlEmployeeID.Items.Count == 0)
                {
                    return;
                }
                if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                    objEmp = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                Count = this.ddlEmployeeID.Items.Count - 1;
            }
            else
            {
                // Large-count text mode: the single cached record is refetched around the previous
                // employee number that Paginate or GetEmployeeForAutoComplete stored in session,
                // and the method ends if nothing comes back.
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    if (hidFlag.Value == "T" || empID == string.Empty)
                    {
                        if (empID == string.Empty)
                            EPayrollSession.SelectedEmpNo = HttpContext.Current.Session["selected_previous_empNO"].ToString(); ;
                        GetEmployeeForAutoComplete();
                        if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
                            Count = AutoCompleteObj.Count - 1;
                        else
                            return;

                        hidFlag.Value = "F";
                    }
                }
                // An empty cache is loaded on demand and the method ends if it stays empty; in
                // normal mode Count is the last list position, while large mode takes Count from
                // the head count below.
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
            // The cached list has one record in large mode, so the last position comes from the
            // stored total: a head count of 1200 gives Count 1199.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                Count = MyHaeadCount - 1;
            }
            // With no employee given, the position in txtsrno decides the employee. After a delete
            // (ViewState vdelete true) large mode restores the position saved in session
            // selected_srno, and normal mode steps back one place only when the deleted entry was
            // last. Without that flag the position steps back one, except that 0 becomes 1. With
            // 10 employees, 9 becomes 8, 4 becomes 3 and 0 becomes 1.
            if (empID == string.Empty)
            {

                if (EPayrollSession.ShowDropdownList == "F")
                {

                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((bool)this.ViewState["vdelete"])
                        {
                            if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                                return;

                            if (EPayrollSession.IsLargeEmpCount == "1")
                            {
                                  this.txtsrno.Text = HttpContext.Current.Session["selected_srno"].ToString();
                            }
                            else if (AutoCompleteObj.Count == Convert.ToInt32(this.txtsrno.Text))
                                this.txtsrno.Text = (Convert.ToInt32(this.txtsrno.Text) - 1).ToString();
                        }
                    }

                    else
                    {
                        if (AutoCompleteObj.Count == (Convert.ToInt32(this.txtsrno.Text) + 1))
                            this.txtsrno.Text = (Convert.ToInt32(this.txtsrno.Text) - 1).ToString();
                        else
                        {
                            if (this.txtsrno.Text == "0") this.txtsrno.Text = "1";
                            else this.txtsrno.Text = (Convert.ToInt32(this.txtsrno.Text) - 1).ToString();
                        }
                    }
                    // The record is looked up by SRNO, so the position in txtsrno must equal an
                    // SRNO in the cached list.
                    objEmp = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(this.txtsrno.Text));
                    this.txtEmployeeIDSearch.Text = objEmp.EMP_NO;
                    this.txtEmployeeSearchName.Text = objEmp.EMP_NAME;
                    empID = objEmp.EMP_NO;
                }
                else
                {
                    // Dropdown mode applies the same post-delete adjustment, then treats the
                    // position as an item index; 0 or less selects the first item, so "3" picks
                    // the value of item 3.
                    if (this.ViewState["vdelete"] != null)
                    {
                        if ((bool)this.ViewState["vdelete"])
                        {
                            if (EPayrollSession.IsLargeEmpCount == "1")
                            {
                                  this.txtsrno.Text = HttpContext.Current.Session["selected_srno"].ToString();
                            }
                            else
                                this.txtsrno.Text = (Convert.ToInt32(this.txtsrno.Text) - 1).ToString();
                        }
                    }
                    if (Convert.ToInt64(this.txtsrno.Text) > 0)
                        objEmp.EMP_NO = this.ddlEmployeeID.Items[Convert.ToInt32(this.txtsrno.Text)].Value;
                    else
                        objEmp.EMP_NO = this.ddlEmployeeID.Items[0].Value;
                    empID = objEmp.EMP_NO;
                }
            }
            else
            {
                // A known employee: text mode stores its SRNO as the position, or "0" when the
                // number is not in the list, and large mode always takes the single cached record.
                // Dropdown mode stores the selected index.
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (EPayrollSession.IsLargeEmpCount == "1")
                    {
                        objEmp = AutoCompleteObj[0];
                    }
                    if (EPayrollSession.IsLargeEmpCount == "1") objEmp = AutoCompleteObj[0];
                    else objEmp = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                    if (objEmp != null) this.txtsrno.Text = objEmp.SRNO.ToString();
                    else this.txtsrno.Text = "0";
                }
                else
                {
                    if (this.ddlEmployeeID.Items.Count > 0) this.txtsrno.Text = this.ddlEmployeeID.SelectedIndex.ToString();
                    else this.txtsrno.Text = "0";
                }
            }

            // The name box is refreshed from the record at the current position. A session
            // emp_full_name that differs ignoring case and spaces replaces it, and is then cleared
            // so it applies only once.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                if (this.txtsrno.Text != string.Empty)
                {
                    objEmp = AutoCompleteObj.SingleOrDefault(x => x.SRNO == Convert.ToInt64(this.txtsrno.Text));
                    this.txtEmployeeSearchName.Text = objEmp.EMP_NAME;
                    if (Session["emp_full_name"] != null && Session["emp_full_name"].ToString().Trim() != string.Empty)
                    {
                        if (Session["emp_full_name"].ToString().ToUpper().Trim() != objEmp.EMP_NAME.Trim().ToUpper())
                        {
                            this.txtEmployeeSearchName.Text = Session["emp_full_name"].ToString();
                            objEmp.EMP_NAME = this.txtEmployeeSearchName.Text;
                            Session["emp_full_name"] = null;
                        }
                    }
                }
            }
            // The pay group comes from the record matching empID, and "STD" is shown when there is
            // none.
            if (EPayrollSession.ShowDropdownList == "F")
            {
                objEmp = AutoCompleteObj.SingleOrDefault(x => x.EMP_NO == empID);
                if (objEmp != null) { this.lblEmpPayGroup.Text = objEmp.PAY_GROUP; }
                else this.lblEmpPayGroup.Text = "STD";
                // On the first request an empty position defaults to "0" in both modes.
                if (!IsPostBack)
                {
                    if (this.txtsrno.Text == string.Empty)
                    {
                        this.txtsrno.Text = "0";
                    }
                }
            }
            else
            {
                if (!IsPostBack)
                {
                    if (this.txtsrno.Text == string.Empty)
                    {
                        this.txtsrno.Text = "0";
                    }
                }
            }
            string terminaitonStatus = string.Empty;
            string terminaitonDate = string.Empty;
            string hireDate = string.Empty;
            string effectiveDate = string.Empty;

            // Light green marks a hire in the login period and pink marks a terminated employee;
            // colorType keeps the choice so it can be applied again after MoveButtonDisable.
            string hiredColor = "lightgreen";
            string terminatedColor = "pink";
            string colorType = "";
            int index = -1;
            // The login period is Month and Year joined as text and compared with the hire date
            // formatted as a two-digit month plus a four-digit year, so they match only when
            // LoginSession.Month is written with the same two digits.
            effectiveDate = LoginSession.Month + LoginSession.Year;

            if (objEmp != null)
            {
                terminaitonStatus = objEmp.TERMINATION_STATUS;
                terminaitonDate = objEmp.TERMINATION_DATE.ToString();
                hireDate = objEmp.HIRED_DATE.ToString();
                // In dropdown mode inde is the current employee's item index, used as the item to
                // colour; in text-box mode it stays 0.
                int inde = 0;
                if (EPayrollSession.ShowDropdownList == "T")
                {
                    if (this.ddlEmployeeID.Items.Count > 0)
                    {
                        inde = this.ddlEmployeeID.Items.IndexOf(this.ddlEmployeeID.Items.FindByValue(this.EMPNO));
                    }
                }
                if (string.IsNullOrEmpty(hireDate))
                {
                    ResetBG(inde);
                }
                hireDate = Convert.ToDateTime(hireDate).Month.ToString().PadLeft(2, '0') + Convert.ToDateTime(hireDate).Year.ToString();
                // Hired in the login period and not terminated (TD) or retired (RE): green, with
                // the item index remembered for the second colouring pass.
                if (effectiveDate == hireDate && terminaitonStatus != "TD" && terminaitonStatus != "RE")
                {
                    SetBackGroundColor(inde, hiredColor);
                    if (EPayrollSession.ShowDropdownList == "F")
                    {
                        colorType = "HD";
                        index = 0;
                    }
                    else
                    {
                        if (this.ddlEmployeeID.Items[inde].Value == this.EMPNO)
                        {
                            colorType = "HD";
                            index = inde;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(terminaitonDate))
                {
                    // These two sentinel termination dates count as "not terminated". The
                    // comparison goes through short-date strings, so it depends on the server
                    // culture's date format.
                    if (Convert.ToDateTime(terminaitonDate).ToShortDateString() == "01/01/1900" || Convert.ToDateTime(terminaitonDate).ToShortDateString() == "01/01/0001")
                    {
                        ResetBG(inde);
                    }
                    else if (Convert.ToDateTime(Convert.ToDateTime(terminaitonDate).ToShortDateString()) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        SetBackGroundColor(inde, terminatedColor);
                        if (EPayrollSession.ShowDropdownList == "F")
                        {
                            colorType = "TD";
                            index = 0;
                        }
                        else
                        {
                            if (this.ddlEmployeeID.Items[inde].Value == this.EMPNO)
                            {
                                colorType = "TD";
                                index = inde;
                            }
                        }
                    }
                }
                else
                {
                    colorType = "";
                    ResetBG(inde);
                    index = inde;
                }
            }
            // Called after txtsrno is final, so the first/previous and next/last buttons reflect
            // the resolved position against Count.
            MoveButtonDisable(DataUtil.ConvertUtil.ConvertObjToInt(this.txtsrno.Text), Count);
            // The colour chosen above is applied again with the remembered index; with no colour
            // chosen the first item or the text boxes are reset to white.
            if (colorType == "HD")
            {
                SetBackGroundColor(index, hiredColor);
            }
            else if (colorType == "TD")
            {
                SetBackGroundColor(index, terminatedColor);
            }
            else
            {
                ResetBG(0);
            }
            // The head count shown is the last position plus one.
            GetUserInfo(this.Count + 1);
        }

        /// <summary>
        /// Handles the four move buttons through CommandArgument first, prev, next or last.
        /// Large-count mode asks the service for the neighbouring employee and replaces the single
        /// cached record. Normal text mode moves the SRNO position within the cached list, and
        /// dropdown mode moves SelectedIndex. Every branch ends by reloading the document grid for
        /// the new employee.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (EPayrollSession.IsLargeEmpCount == "1") //RUN TO OPTIMIZE LARGE DATA
            {
                AccessTokenDB accessTokenDb = GetAccessTokenDB();
                EmployeeService.EmployeeBALClient clientEmployeeBAL = new EmployeeService.EmployeeBALClient();
                // The search covers the whole login year: from the first of January to the day
                // before the first of the month after December, which is the last day of December.
                EmployeeSearchParam searchParam = new EmployeeSearchParam { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = Adapters.EMSGlobal.UserQuery(), StartDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1), EndDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1), EmpNo = txtEmployeeIDSearch.Text };
                // The service takes a single-letter direction: F, P, N or L.
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":

                        searchParam.NevigateDirection = "F";
                        break;
                    case "prev":

                        searchParam.NevigateDirection = "P";
                        break;
                    case "next":

                        searchParam.NevigateDirection = "N";
                        break;

                    case "last":

                        searchParam.NevigateDirection = "L";
                        break;
                };
                // The returned record overwrites the one cached entry, so the getter must already
                // have filled the list.
                AutoCompleteObj[0] = clientEmployeeBAL.GetNextPreviousEmpNo(searchParam, accessTokenDb);
                // A blank EMP_NO means no neighbour was found and the boxes keep the current
                // employee; the previous value is saved so a later refetch can find the way back.
                if (AutoCompleteObj[0].EMP_NO.Trim() != string.Empty)
                {
                    this.txtEmployeeIDSearch.Text = AutoCompleteObj[0].EMP_NO;
                    this.txtEmployeeSearchName.Text = AutoCompleteObj[0].EMP_NAME;
                    this.txtsrno.Text = AutoCompleteObj[0].SRNO.ToString();
                    HttpContext.Current.Session["selected_previous_empNO"] = AutoCompleteObj[0].PreviousValue;
                }
                SetBackGroundColorForEmpSelectionByDate(this.txtEmployeeIDSearch.Text);
            }
            else
            {
                if (EPayrollSession.ShowDropdownList == "F")
                {
                    if (AutoCompleteObj == null || AutoCompleteObj.Count == 0)
                        return;
                    int icount = AutoCompleteObj.Count;
                    // next stops at the last position and last jumps to it: with 10 employees at
                    // position 9, next stays at 9 and first goes to 0.
                    long current_index = Convert.ToInt64(this.txtsrno.Text);
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":

                            current_index = 0;
                            break;
                        case "prev":
                            if (icount > 0)
                                current_index = current_index - 1;
                            break;
                        case "next":
                            if (current_index < (icount - 1))
                                current_index = current_index + 1;
                            break;

                        case "last":

                            current_index = icount - 1;
                            break;
                    };
                    EmployeeAutoComplete objEmp = new EmployeeAutoComplete();
                    // The position is looked up as an SRNO, which relies on the cached SRNOs
                    // running from 0 in list order, the same order FirstEmployeeBindNew uses when
                    // it takes SRNO 0 as the first employee.
                    objEmp = AutoCompleteObj.SingleOrDefault(x => x.SRNO == current_index);
                    this.txtEmployeeIDSearch.Text = objEmp.EMP_NO;
                    this.txtEmployeeSearchName.Text = objEmp.EMP_NAME;
                    this.txtsrno.Text = objEmp.SRNO.ToString();
                    SetBackGroundColorForEmpSelectionByDate(this.txtEmployeeIDSearch.Text);
                }
                else
                {
                    switch (e.CommandArgument.ToString().ToLower())
                    {
                        case "first":

                            this.ddlEmployeeID.SelectedIndex = 0;
                            break;
                        case "prev":
                            if (ddlEmployeeID.Items.Count > 0) this.ddlEmployeeID.SelectedIndex = this.ddlEmployeeID.SelectedIndex - 1;
                            break;
                        case "next":
                            if (this.ddlEmployeeID.SelectedIndex < this.ddlEmployeeID.Items.Count)
                                this.ddlEmployeeID.SelectedIndex = this.ddlEmployeeID.SelectedIndex + 1;
                            break;

                        case "last":

                            this.ddlEmployeeID.SelectedIndex = this.ddlEmployeeID.Items.Count - 1;
                            break;
                    };
                    // The position box mirrors the dropdown index, and the session keeps the
                    // selected ID.
                    this.txtsrno.Text = this.ddlEmployeeID.SelectedIndex.ToString();

                    Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
                    SetBackGroundColorForEmpSelectionByDate(this.ddlEmployeeID.SelectedValue);
                }
            }
            // Reloads the grid for whichever employee is now selected, in all three modes.
            LoadUploadedFiles();
        }

        /// <summary>
        /// A position of 0 disables first and previous and switches them to the greyed "Bw" styles;
        /// a position equal to totalcount disables next and last. With a single employee both tests
        /// hold at 0, so all four buttons are disabled.
        /// </summary>
        public void MoveButtonDisable(int curindex, int totalcount)
        {
            if (curindex == 0)
            {
                this.btnFirst.Enabled = false;
                this.btnFirst.CssClass = "moveFirstBw";
                this.btnPrevious.Enabled = false;
                this.btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                this.btnFirst.Enabled = true;
                this.btnFirst.CssClass = "moveFirst";
                this.btnPrevious.Enabled = true;
                this.btnPrevious.CssClass = "movePrevious";
            }

            if (curindex == totalcount)
            {
                this.btnLast.Enabled = false;
                this.btnLast.CssClass = "moveLastBw";
                this.btnNext.Enabled = false;
                this.btnNext.CssClass = "moveNextBw";
            }
            else
            {
                this.btnLast.Enabled = true;
                this.btnLast.CssClass = "moveLast";
                this.btnNext.Enabled = true;
                this.btnNext.CssClass = "moveNext";
            }
        }
        #endregion


        /// <summary>
        /// Loads employee codes, names and SRNOs for the login year through the service, filtered
        /// by the session query strings, and keeps the access token in the accesstoken field.
        /// </summary>
        private DataSet LoadEmployeeData()
        {
            accesstoken = GetAccessToken();
            DataSet ds = new DataSet();
            Period p = new Period();
            Query qr = new Query();
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            p.Year = LoginSession.Year;
            qr.XQuery = EPayrollSession.XQuery;
            qr.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            ds = client.LoadEmployeeCodeAndNameSNRObyQueryandYear(qr, p, accesstoken);
            return ds;
        }

        /// <summary>
        /// Loads the year's employees, caches them in session and rebuilds the dropdown. Item text
        /// follows EmployeeDisplaySequence: "1" gives name then number in brackets, "2" gives name
        /// only, anything else gives number then name in brackets. The text is uppercased unless
        /// IsNotAutoUpperCase is "1", and the value is always the trimmed EMP_NO. An empty result
        /// returns early, leaving the existing items and cache as they were.
        /// </summary>
        public void EmployeeDropdownBind()
        {
            AccessTokenDB accessTokenDb = GetAccessTokenStatic();
            EmployeeService.EmployeeBALClient clientEmployeeBAL = new EmployeeService.EmployeeBALClient();
            EmployeeSearchParam searchParam = new EmployeeSearchParam { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = Adapters.EMSGlobal.UserQuery(), StartDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1), EndDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1) };
            List<EmployeeAutoComplete> employeeList = new List<EmployeeAutoComplete>();
            employeeList = clientEmployeeBAL.LoadEmployeeForAutoComplete(searchParam, accessTokenDb);
            if (employeeList.Count == 0) return;
            HttpContext.Current.Session["employeedata_session"] = employeeList;
            String itemText=string.Empty;
            this.ddlEmployeeID.Items.Clear();
            for (int iIndex = 0; iIndex < employeeList.Count; iIndex++)
            {
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    itemText = employeeList[iIndex].EMP_NAME.Trim() + " [" + employeeList[iIndex].EMP_NO.Trim() + "]";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    itemText = employeeList[iIndex].EMP_NAME.Trim();
                else
                    itemText = employeeList[iIndex].EMP_NO.Trim() + " [" + employeeList[iIndex].EMP_NAME.Trim() + "]";
                
                string itemValue = employeeList[iIndex].EMP_NO.Trim();
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                {
                    itemText = itemText.ToUpper();
                }
               
                this.ddlEmployeeID.Items.Add(new ListItem(itemText, itemValue));
            }
        }

        /// <summary>
        /// Fills the header labels: the query label shows "All" when no query code is set, and the
        /// company label shows "NONE" when the company code is empty.
        /// </summary>
        protected void GetUserInfo(int count)
        {
            this.lblCompany.Text = EPayrollSession.sCompanyCode;

            if (EPayrollSession.QueryCode == string.Empty)
            {
                this.lblQuerySelection.Text = "All";
            }
            else
            {
                this.lblQuerySelection.Text = EPayrollSession.QueryCode;
            }

            if (string.IsNullOrEmpty(EPayrollSession.sCompanyCode))
            {
                this.lblCompany.Text = "NONE";
            }
            this.lblTotalHeadCount.Text = count.ToString();
        }

        /// <summary>
        /// Builds the database token from session values only; it is static so the static web
        /// methods can use it too.
        /// </summary>
        protected static AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB accessTokenDb = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = LoginSession.Company,
                User = EPayrollSession.Empno
                ,
                IsEncrypt = EPayrollSession.IsEncrypt
            };
            return accessTokenDb;
        }


        /// <summary>
        /// Works only in text-box mode; otherwise it returns an empty string. Large-count mode
        /// fetches one record around SelectedEmpNo and stores its previous value, SRNO and total
        /// count in session; normal mode fetches the full list. The list is cached in session and
        /// also returned as lines of "EMP_NO - EMP_NAME - SRNO" separated by newlines, for the
        /// autocomplete web method.
        /// </summary>
        public static String GetEmployeeForAutoComplete()
        {

            string listEmpNosData = string.Empty;
            if (EPayrollSession.ShowDropdownList == "F")
            {
                string itemText = string.Empty;
                DataSet empNoListDs = new DataSet();
                AccessTokenDB accessTokenDb = GetAccessTokenStatic();
                accessTokenDb.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
                EmployeeService.EmployeeBALClient clientEmployeeBAL = new EmployeeService.EmployeeBALClient();
                EmployeeSearchParam searchParam = new EmployeeSearchParam { Year = LoginSession.Year, XQuery = EPayrollSession.XQuery, UQuery = Adapters.EMSGlobal.UserQuery(), StartDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1), EndDate = new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1) };

                List<EmployeeAutoComplete> employeeList = new List<EmployeeAutoComplete>();
                EmployeeAutoComplete objArray = new EmployeeAutoComplete();
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    searchParam.EmpNo = EPayrollSession.SelectedEmpNo;
                    objArray = clientEmployeeBAL.GetNextPreviousEmpNo(searchParam, accessTokenDb); ;
                    employeeList.Add(objArray);
                    objArray = null;
                    HttpContext.Current.Session["selected_previous_empNO"] = employeeList[0].PreviousValue;
                    HttpContext.Current.Session["selected_srno"] = employeeList[0].SRNO;
                }
                else
                {
                    employeeList = clientEmployeeBAL.LoadEmployeeForAutoComplete(searchParam, accessTokenDb);
                }
                // Nothing found: the session cache is left unchanged and the caller gets an empty
                // string.
                if (employeeList.Count == 0)
                    return "";
                HttpContext.Current.Session["employeedata_session"] = employeeList;

                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    HttpContext.Current.Session["head-count-lorrevex"] = employeeList[0].TotalCount;
                }
               
                for (int iIndex = 0; iIndex < employeeList.Count; iIndex++)
                {
                    itemText = ConvertUtil.ConvertObjToStr(employeeList[iIndex].EMP_NO + " - " + employeeList[iIndex].EMP_NAME + " - " + employeeList[iIndex].SRNO.ToString());
                    listEmpNosData = listEmpNosData + itemText + Environment.NewLine;
                }
                clientEmployeeBAL.Close();
                searchParam = null;
            }
            return listEmpNosData;
        }

        /// <summary>
        /// Shows the first employee in text-box mode: the SRNO 0 record, or the single cached
        /// record in large mode, where SelectedEmpNo is cleared first. With no record it empties
        /// the session cache and count and shows a head count of 0. Otherwise a SelectedEmpNo
        /// carried over from earlier use replaces the shown employee. session_count stores the list
        /// size, or the head count in large mode.
        /// </summary>
        protected void FirstEmployeeBindNew()
        {
            EmployeeAutoComplete objEmp = new EmployeeAutoComplete();
            if (AutoCompleteObj != null && AutoCompleteObj.Count > 0)
            {
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    EPayrollSession.SelectedEmpNo = "";
                    objEmp = AutoCompleteObj[0];
                }
                else
                {
                    objEmp = AutoCompleteObj.SingleOrDefault(x => x.SRNO == 0);
                }
            }
            else
            {
                objEmp = null;
            }

            if (objEmp == null)
            {
                Session["session_count"] = null;
                HttpContext.Current.Session["employeedata_session"] = null;
                this.lblCompany.Text = EPayrollSession.sCompanyCode;
                this.lblQuerySelection.Text = EPayrollSession.QueryCode;
                this.lblTotalHeadCount.Text = "0";
            }
            else
            {
                this.txtEmployeeIDSearch.Text = objEmp.EMP_NO;
                this.txtEmployeeSearchName.Text = objEmp.EMP_NAME;
                this.txtsrno.Text = objEmp.SRNO.ToString();
                // SelectedEmpNo was cleared above in large mode, so this override only applies in
                // normal mode.
                if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                {
                    this.txtEmployeeIDSearch.Text = EPayrollSession.SelectedEmpNo;
                    this.txtEmployeeSearchName.Text = EPayrollSession.SelectedEmpName;
                    if (Session["session_count"] != null && Session["session_count"].ToString() != string.Empty)
                    {
                        Count = Convert.ToInt32(Session["session_count"]);
                        if (string.IsNullOrEmpty(EMPNO))
                        {
                            EMPNO = EPayrollSession.SelectedEmpNo;
                            EMPNAME = EPayrollSession.SelectedEmpName;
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
                if (!string.IsNullOrEmpty(EMPNO))
                {
                    this.txtEmployeeIDSearch.Text = EMPNO;
                    this.txtEmployeeSearchName.Text = EMPNAME;
                }
                if (EPayrollSession.IsLargeEmpCount == "1")
                {
                    Session["session_count"] = MyHaeadCount;
                }
                HttpContext.Current.Session["empIDSelected"] = this.txtEmployeeIDSearch.Text;
            }
        }

        /// <summary>
        /// First request only: clears the cached list so it is reloaded for the current query and
        /// year, then binds either the dropdown (restoring SelectedEmpNo) or the first text-box
        /// employee. This runs before Page_Load, so isSaveToAzure and isAutoDeleteFiles are still
        /// empty and the Azure purge in LoadUploadedFiles does not run on this first load.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                HttpContext.Current.Session["employeedata_session"] = null;
                if (EPayrollSession.ShowDropdownList != "F")
                {

                    EmployeeDropdownBind();
                    lblHeaderEmpId.Text = "Employee ID / Name";
                    lblHeaderName.Visible = false;
                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                    {
                        this.ddlEmployeeID.SelectedValue = EPayrollSession.SelectedEmpNo;
                        HttpContext.Current.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    FirstEmployeeBindNew();
                }
                SetBackGroundColorForEmpSelectionByDate(EMPNO);
                LoadUploadedFiles();
            }
            // In large-count mode the ID box is read-only, so the employee can change only through
            // the server-driven move buttons or the search popup.
            if (EPayrollSession.IsLargeEmpCount == "1")
            {
                txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
            }
        }

        #region Enhancement
        /// <summary>
        /// Page method for the client autocomplete: returns the cached list as "EMP_NO - EMP_NAME -
        /// SRNO" lines, or builds and caches it through GetEmployeeForAutoComplete when the session
        /// has none.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]

        public static String GetEmployeeSearchID()
        {
            string listEmpNosData = string.Empty;
            string itemText = string.Empty;
            if (HttpContext.Current.Session["employeedata_session"] != null)
            {
                var employeeList = (List<EmployeeAutoComplete>)HttpContext.Current.Session["employeedata_session"];
                for (int iIndex = 0; iIndex < employeeList.Count; iIndex++)
                {
                    itemText = ConvertUtil.ConvertObjToStr(employeeList[iIndex].EMP_NO + " - " + employeeList[iIndex].EMP_NAME + " - " + employeeList[iIndex].SRNO.ToString());
                    listEmpNosData = listEmpNosData + itemText + Environment.NewLine;
                }
                return listEmpNosData;
            }
            else
                return GetEmployeeForAutoComplete();

        }
        #endregion

        /// <summary>
        /// A new dropdown choice recolours the selector and reloads the grid for that employee.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetBackGroundColorForEmpSelectionByDate(this.ddlEmployeeID.SelectedValue);
            LoadUploadedFiles();
        }

        /// <summary>
        /// Same refresh as a dropdown change, always driven by the dropdown's selected value.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            SetBackGroundColorForEmpSelectionByDate(this.ddlEmployeeID.SelectedValue);
            LoadUploadedFiles();
        }

        /// <summary>
        /// Binds the grid with the current employee's documents. Storing the employee in
        /// SelectedEmpNo lets Page_Init and FirstEmployeeBindNew restore it on a later visit. When
        /// both Azure flags are "1", Azure-backed documents older than 18 months are removed from
        /// storage and from the grid first. Afterwards it shows the total size and renders the
        /// header row as a table header.
        /// </summary>
        public void LoadUploadedFiles()
        {
            EmployeeService.EmployeeBALClient client = new EmployeeService.EmployeeBALClient();
            AccessTokenDB accessToken = GetAccessTokenDB();
            if (EPayrollSession.ShowDropdownList == "F") EMPNO = this.txtEmployeeIDSearch.Text;
            else EMPNO = this.ddlEmployeeID.SelectedValue;
            FilterBy filterby = new FilterBy();
            filterby.CustomMessage = "CFGDOC";
            filterby.EmpNo = EMPNO;
            EPayrollSession.SelectedEmpNo = EMPNO;
            DataTable documentList = client.GetDocumentByEmpNo(filterby, accessToken).Tables[0];

            if (isSaveToAzure == "1" && isAutoDeleteFiles == "1")
            {
                if (documentList != null && documentList.Rows.Count > 0)
                {
                    // Select() returns a separate array of rows, so rows can be removed from the
                    // table while looping; AcceptChanges then commits the removals before binding.
                    foreach (DataRow row in documentList.Select())
                    {
                        DateTime uploadedDate = DateTime.Parse(row["UPLOAD_DATE"].ToString());
                        // Rows whose content is the ASCII marker "azure" keep their bytes in blob
                        // storage; those uploaded more than 18 months ago are deleted through
                        // DeleteFile, which removes both blob and record.
                        if (System.Text.Encoding.ASCII.GetString((byte[])row["FILECONTENT"]) == "azure" && DateTime.Compare(uploadedDate, System.DateTime.Now.AddMonths(-18)) < 0)
                        {
                            DeleteFile(row, row["FILEID"].ToString(), 0, accessToken);
                            documentList.Rows.Remove(row);
                        }
                    }
                    documentList.AcceptChanges();
                }
            }

            gvDocument.DataSource = documentList;
            gvDocument.DataBind();

            if (documentList != null && documentList.Rows.Count > 0)
            {
                // Sums FILESIZE over the bound rows; the label changes only when the sum is above
                // zero.
                var totalSize = Convert.ToDouble(documentList.Compute("SUM(FILESIZE)", ""));
                if (totalSize > 0)
                    this.lblTotalSize.Text = CalculateFileSize(totalSize);
            }
            // Moving the header into a table head section needs at least one bound row, since
            // HeaderRow is used.
            if (gvDocument.Rows.Count > 0)
            {
                gvDocument.UseAccessibleHeader = true;
                gvDocument.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }

        /// <summary>
        /// Uses powers of 1024 as unit steps and rounds to two decimals: 1023 gives "1023 B",
        /// 1048576 gives "1 MB", and 1572864 gives "1.5 MB".
        /// </summary>
        public string CalculateFileSize(double FileInBytes)
        {
            string sRet = "00";

            if (FileInBytes < 1024)
                sRet = FileInBytes.ToString() + " B";
            else if (FileInBytes >= 1024 && FileInBytes < 1048576)
                sRet = (Math.Round(FileInBytes / 1024, 2)).ToString() + " KB";
            else if (FileInBytes >= 1048576 && FileInBytes < 1073741824)
                sRet = (Math.Round(FileInBytes / 1024 / 1024, 2)).ToString() + " MB";
            else if (FileInBytes >= 1073741824 && FileInBytes < 1099511627776)
                sRet = (Math.Round(FileInBytes / 1024 / 1024 / 1024, 2)).ToString() + " GB";
            else
                sRet = (Math.Round(FileInBytes / 1024 / 1024 / 1024 / 1024, 2)).ToString() + " TB";

            return sRet;
        }

        /// <summary>
        /// Dots become spaces and are trimmed away, so ".PDF" and "pdf" both match; unlisted types
        /// such as png return the cleaned extension itself.
        /// </summary>
        public string GetFileTypeByExtetion(string ext)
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
        /// Returns an empty string for null, DBNull, the default date or the 1900 sentinel; the
        /// sentinel check compares short-date text, so it depends on the server culture.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value != DBNull.Value && value != null && Convert.ToDateTime(value) != default(DateTime) && Convert.ToDateTime(value).ToShortDateString() != "01/01/1900")
                return Convert.ToDateTime(value).ToShortDateString();
            else
                return "";
        }


        /// <summary>
        /// Uploads every posted file for the current employee in two passes. The first pass
        /// validates each file's extension, header, name length, name pattern and size; any
        /// collected error aborts the whole batch, and a bad header stops at once. The second pass
        /// builds the records: images are compressed, and publishing writes a protected zip. With
        /// Azure on, the bytes go to blob storage and only the marker is kept. All records are
        /// saved in one SaveDocument call.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            EmployeeService.EmployeeBALClient clientEmployee = new EmployeeService.EmployeeBALClient();
            EDocument eDocument = new EDocument();
            List<EDocument> eDocumentList = new List<EDocument>();

            if (EPayrollSession.ShowDropdownList == "F") EMPNO = this.txtEmployeeIDSearch.Text;
            else EMPNO = this.ddlEmployeeID.SelectedValue;

            string strExtError = string.Empty;
            string strNameLengthError = string.Empty;
            string strNameRegexError = string.Empty;
            string strSizeError = string.Empty;

            HttpFileCollection uploadedFiles = Request.Files;

            for (int i = 0; i < uploadedFiles.Count; i++)
            {
                HttpPostedFile userPostedFile = uploadedFiles[i];
                string filename = userPostedFile.FileName;
                string extension = Path.GetExtension(userPostedFile.FileName);
                double defileSize = 0;
                // The limit is recomputed from the session setting for each file, using the same
                // megabyte rule as Page_Load.
                defileSize = 1048576;
                dmaxuploadsize = 0;
                if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                {
                    dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                    dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                }
                
                if (dmaxuploadsize > 1)
                    dmaxuploadsize = dmaxuploadsize * 1048576;
                else
                    dmaxuploadsize = defileSize;

                // Extension check is case-insensitive and allows jpg, jpeg, bmp, doc, xls, pdf,
                // docx, xlsx and png; other files add to the error text and let the loop continue.
                if (extension.Trim().ToLower() != ".jpg" &&
                extension.Trim().ToLower() != ".jpeg" && extension.Trim().ToLower() != ".bmp" && extension.Trim().ToLower() != ".doc"
                && extension.Trim().ToLower() != ".xls" && extension.Trim().ToLower() != ".pdf" && extension.Trim().ToLower() != ".docx"
                && extension.Trim().ToLower() != ".xlsx" && extension.Trim().ToLower() != ".png")
                {
                    strExtError = strExtError + "File extension '" + filename + "' is not allowed!<br>";
                }

                // A header mismatch shows its own message and returns before any other error is
                // reported or anything is saved.
                if (!ValidateUploadedFileHeader(userPostedFile, extension))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, filename + "." + extension + " - Invalid File Type selected!");
                    return;
                }

                if (filename.Length > 255)
                {
                    strNameLengthError = strNameLengthError + "File name with '" + filename + "' is too long.<br>";
                }

                // Accepts letters, digits, ?, space, comma, underscore and dash, then exactly one
                // dot and a 1 to 10 character extension of the same set. "pay_slip-01.pdf" passes;
                // "a.b.pdf" fails because the name part cannot contain a dot.
                Regex pattern = new Regex("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$");

                if (!pattern.IsMatch(filename))
                {
                    strNameRegexError = strNameRegexError + filename + " name is Invalid.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.";
                }
                // ContentLength is in bytes: a 2 MB file against the default 1048576 limit adds a
                // size error.
                int fileNameLength = userPostedFile.ContentLength;
                if (fileNameLength > dmaxuploadsize)
                {
                    strSizeError = strSizeError + filename + " File size is too large.<br>";
                }
            }
            // All collected messages are shown together in one dialog, and no file in the batch is
            // stored.
            if (strExtError != string.Empty || strNameLengthError != string.Empty || strNameRegexError != string.Empty || strSizeError != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, strExtError + strNameLengthError + strNameRegexError + strSizeError,500,200);
            }
            else
            {
                ImageUtitly imgUtility = new ImageUtitly();
                string pathOrginal = string.Empty;
                string physicalPath = string.Empty;
                // Files go under the app root or the configured payroll path. When ApiUrl is
                // configured, eDocumentPath must be set and replaces both folders; without it the
                // upload stops with an error.
                if (DataUtil.PathUtil.GetPayrollPath() == string.Empty)
                {
                    pathOrginal = Server.MapPath("~/Document/Upload/" + LoginSession.Company + "/Emp/");
                    physicalPath = Server.MapPath("~/Document/Upload/" + LoginSession.Company + "/Emp/Resize/");
                }
                else
                {
                    pathOrginal = Server.MapPath(DataUtil.PathUtil.GetPayrollPath() + "/Document/Upload/" + LoginSession.Company + "/Emp/");
                    physicalPath = Server.MapPath(DataUtil.PathUtil.GetPayrollPath() + "/Document/Upload/" + LoginSession.Company + "/Emp/Resize/");
                }

                if (ConfigurationManager.AppSettings["ApiUrl"] != null)
                {
                    if (ConfigurationManager.AppSettings["eDocumentPath"] != null && ConfigurationManager.AppSettings["eDocumentPath"] != "")
                    {
                        pathOrginal = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + LoginSession.Company + "/Emp/";
                        physicalPath = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + LoginSession.Company + "/Emp/Resize/";
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.");
                        return;
                    }
                }

                // Both folders are created on demand before anything is written.
                if (!System.IO.Directory.Exists(pathOrginal))
                {
                    System.IO.Directory.CreateDirectory(pathOrginal);
                }
                if (!System.IO.Directory.Exists(physicalPath))
                {
                    System.IO.Directory.CreateDirectory(physicalPath);
                }

                // Empties the Resize folder before each batch; the folder that holds the zips is
                // not cleared.
                DeleteAttachmentFile(physicalPath);

                // Iterating through multiple file collection   
                for (int i = 0; i < uploadedFiles.Count; i++)
                {
                    HttpPostedFile userPostedFile = uploadedFiles[i];
                    string fileName = System.IO.Path.GetFileName(userPostedFile.FileName);

                    // Entries with no content, such as an unused file input, produce no record.
                    if (userPostedFile.ContentLength > 0)
                    {
                        eDocument = new EDocument();
                        eDocument.FileName = System.IO.Path.GetFileNameWithoutExtension(userPostedFile.FileName);
                        // The stored name drops the extension and is cut to 200 characters; the
                        // extension is kept separately.
                        eDocument.FileName = eDocument.FileName.Length > 200 ? eDocument.FileName.Substring(0, 200) : eDocument.FileName;
                        eDocument.FileExtension = System.IO.Path.GetExtension(userPostedFile.FileName);
                        eDocument.ZipFileName = string.Empty;
                        // Images are compressed and their recorded size is the compressed length;
                        // other files are read whole, and their size is the posted length.
                        if (eDocument.FileExtension.ToLower() == ".jpg" || eDocument.FileExtension.ToLower() == ".jpeg" || eDocument.FileExtension.ToLower() == ".bmp" || eDocument.FileExtension.ToLower() == ".png")
                        {
                            var fileBytes = default(byte[]);
                            using (var memoryStream = new MemoryStream())
                            {
                                userPostedFile.InputStream.CopyTo(memoryStream);
                                fileBytes = memoryStream.ToArray();
                            }

                            var compressedInBytes = imgUtility.CompressImage(fileBytes, eDocument.FileExtension);
                            eDocument.FileContent = compressedInBytes;
                            eDocument.filesize = compressedInBytes.Length;
                        }
                        else
                        {
                            using (Stream fs = userPostedFile.InputStream)
                            {
                                using (BinaryReader br = new BinaryReader(fs))
                                {
                                    eDocument.FileContent = br.ReadBytes((Int32)fs.Length);
                                    eDocument.filesize = userPostedFile.ContentLength;
                                }
                            }
                        }

                        // hfIsPublishDoc "Y" publishes: a zip named
                        // DOC_<EMPNO>_<yyyyMMddHHmmss>.zip is written under pathOrginal. If the
                        // employee number makes that path resolve outside pathOrginal, the upload
                        // is refused. A non-empty zipStatus is an error that stops the upload.
                        // Unpublished records get FK_DOC -1.
                        if (hfIsPublishDoc.Value == "Y")
                        {
                            String zipFileName = "DOC_" + EMPNO + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";
                            eDocument.ZipFileName = zipFileName;
                            string strZipFileName = pathOrginal + zipFileName;
                            if (!IsPathUnder(strZipFileName, pathOrginal))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid employee ID.");
                                return;
                            }
                            var zipStatus = imgUtility.UploadProtectedZip(eDocument.FileContent, eDocument.FileName + eDocument.FileExtension, strZipFileName, "ZIP_PASSWORD_PLACEHOLDER");
                            if (zipStatus != "")
                            {
                                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, zipStatus);
                                return;
                            }
                        }
                        else
                        {
                            eDocument.FK_DOC = -1;
                        }
                        eDocument.EmpNo = EMPNO;
                        eDocument.CompanyCode = EPayrollSession.sCompanyCode;
                        eDocument.Period.Value = LoginSession.Period;
                        eDocument.Period.sCycle = LoginSession.Cycle;
                        eDocument.UPLOAD_DATE = DateTime.Now;
                        // IsSolutionPro is true exactly when ApiUrl is configured, the same test
                        // that selects the eDocumentPath folders.
                        eDocument.IsSolutionPro = ConfigurationManager.AppSettings["ApiUrl"] != null;
                        eDocument.DocType = hfDocTypeSaveVal.Value;
                        eDocumentList.Add(eDocument);
                    }
                }

                if (eDocumentList.Count > 0)
                {
                    // With Azure on, each blob is named
                    // <FileName>_<yyyyMMddHHmmss>_of_upload<extension>, placed by SetBlobFileName
                    // under E_DOCUMENT and the employee number, and tagged with company, employee
                    // and module. Download and delete rebuild this name from FILENAME, UPLOAD_DATE
                    // and FILEEXTENSION, so those stored values must keep matching the blob. The
                    // database then keeps only the "azure" marker bytes. An adapter error stops
                    // the loop before SaveDocument.
                    if (isSaveToAzure == "1")
                    {
                        for (int j = 0; j < eDocumentList.Count; j++)
                        {
                            string azFileName = eDocumentList[j].FileName + "_" + eDocumentList[j].UPLOAD_DATE.ToString("yyyyMMddHHmmss") + eDocumentList[j].FileExtension;
                            string blobFileName = azureStorageAdapter.SetBlobFileName(azFileName, new string[] { "E_DOCUMENT", EMPNO });
                            azureStorageAdapter.SetBlobTags(new string[] { "COMPANY^" + EPayrollSession.sCompanyCode, "EMP NO^" + EMPNO ,"MODULE^E_DOCUMENT"});
                            azureStorageAdapter.UploadBlob(blobFileName, eDocumentList[j].FileContent);
                            if (azureStorageAdapter.ErrorMessage != "")
                            {
                                MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
                                return;
                            }
                            eDocumentList[j].FileContent = System.Text.Encoding.ASCII.GetBytes("azure");
                        }
                    }
                    clientEmployee.SaveDocument(eDocumentList, accessToken);
                }

                // Grid refresh and the success message depend on page validation passing.
                if (this.Page.IsValid)
                {
                    LoadUploadedFiles();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Upload successful.");
                }
            }
        }

        /// <summary>
        /// Deletes every file directly inside the folder; subfolders are left alone. A garbage
        /// collection with pending finalizers runs before each delete.
        /// </summary>
        protected void DeleteAttachmentFile(string filepath)
        {
            string[] filePaths = Directory.GetFiles(filepath);
            foreach (string filePath in filePaths)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FileInfo fileinfo = new FileInfo(filePath);
                fileinfo.Delete();
            }
        }

        #region DeleteUploadedFile

        /// <summary>
        /// For each ticked row: deletes the row's zip from the company folder, reads the stored
        /// document, then removes its blob (if Azure-backed) and its record through DeleteFile. A
        /// blank or "0" FK_CFG_DOC becomes 0, which DeleteFile passes on as -1.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            EmployeeService.EmployeeBALClient clientEmployee = new EmployeeService.EmployeeBALClient();

            try
            {

                // Uses the same folder rule as the upload handler: when ApiUrl is set,
                // eDocumentPath is required and replaces the folder.
                string path = Server.MapPath("~/Document/Upload/" + LoginSession.Company + "/Emp/");
                if (ConfigurationManager.AppSettings["ApiUrl"] != null)
                {
                    if (ConfigurationManager.AppSettings["eDocumentPath"] != null && ConfigurationManager.AppSettings["eDocumentPath"] != "")
                    {
                        path = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + LoginSession.Company + "/Emp/";
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.");
                        return;
                    }
                }

                String zipFilename = string.Empty;
                string fK_CFG_DOC = string.Empty;
                for (int i = 0; i < gvDocument.Rows.Count; i++)
                {
                    CheckBox chkDelete = (CheckBox)gvDocument.Rows[i].FindControl("chkDelete");
                    if (chkDelete.Checked)
                    {
                        EDocument eDocument = new EDocument();
                        eDocument.Period.Value = LoginSession.Period;
                        eDocument.Period.sCycle = LoginSession.Cycle;
                        eDocument.FieldID = Convert.ToInt32(gvDocument.DataKeys[i].Values["FILEID"].ToString().Trim());
                        zipFilename = gvDocument.DataKeys[i].Values["ZIPFILENAME"].ToString().Trim();
                        fK_CFG_DOC = gvDocument.DataKeys[i].Values["FK_CFG_DOC"].ToString().Trim();
                        DeleteAttachmentFileByFileName(path, zipFilename);
                        if (fK_CFG_DOC == "" || fK_CFG_DOC == "0") eDocument.FK_DOC = 0;
                        else eDocument.FK_DOC = Convert.ToInt32(fK_CFG_DOC);
                        // The record is read again here so DeleteFile gets the stored name, date,
                        // extension and content it needs to rebuild the blob name.
                        DataTable dtEDocumentList = clientEmployee.GetDocumentByID(eDocument, accessToken).Tables[0];

                        if (dtEDocumentList != null && dtEDocumentList.Rows.Count > 0)
                        {
                            DeleteFile(dtEDocumentList.Rows[0], eDocument.FieldID.ToString(), eDocument.FK_DOC, accessToken);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // After deletion the grid is rebound so removed rows disappear, followed by the
            // standard delete message.
            if (this.Page.IsValid)
            {
                LoadUploadedFiles();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Creates the folder if needed so the listing cannot fail, then deletes the files matched
        /// by FileName, which is used as a search pattern.
        /// </summary>
        protected void DeleteAttachmentFileByFileName(String url, String FileName)
        {
            bool exists = System.IO.Directory.Exists(url);

            if (!exists)
                System.IO.Directory.CreateDirectory(url);

            // Get and Add files need to be deleted in the array     
            string[] filePaths = Directory.GetFiles(url, FileName);
            // Iterating through file path  
            foreach (string filePath in filePaths)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FileInfo fileinfo = new FileInfo(filePath);
                fileinfo.Delete();
            }
        }

        #endregion

        #region DownloadFile

        /// <summary>
        /// Streams a zip of every file directly inside path to the response under the given name.
        /// SuppressContent keeps page markup out of the download, and CompleteRequest ends the
        /// request without a thread abort. The folder is then emptied.
        /// </summary>
        public void DownloadFile(String zipFileName, string path)
        {
            Response.AddHeader("Content-Disposition", "attachment; filename=" + zipFileName);
            Response.ContentType = "application/zip";

            string[] filePaths = Directory.GetFiles(path);
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(Response.OutputStream))
            {
                foreach (String item in filePaths)
                {
                    byte[] Buffer = File.ReadAllBytes(item);
                    string strFileName = System.IO.Path.GetFileName(item);
                    ZipEntry zipEntry = new ZipEntry(strFileName);
                    zipOutputStream.PutNextEntry(zipEntry);
                    zipOutputStream.Write(Buffer, 0, Buffer.Length);
                }
                zipOutputStream.Flush();
                zipOutputStream.Close();
            }

            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
            DeleteAttachmentFile(path);
        }

        // download
        protected void btnDownload_Click1(object sender, EventArgs e)
        {
            // Builds a per-user work folder Upload/eDocument/<sUserId>/<EMPNO>; a path that
            // resolves outside the user's folder is refused. The folder is emptied, then each
            // ticked document is written into it, from blob storage or from the stored bytes, and
            // the whole folder is sent as <EMPNO>_Documents.zip.
            AccessTokenDB accessToken = GetAccessTokenDB();
            if (EPayrollSession.ShowDropdownList == "F") EMPNO = this.txtEmployeeIDSearch.Text;
            else EMPNO = this.ddlEmployeeID.SelectedValue;
            string path = string.Empty;
            string basePath = string.Empty;
            if (DataUtil.PathUtil.GetPayrollPath() == string.Empty)
            {
                basePath = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId);
                path = Server.MapPath("~/ePayroll/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO);
            }
            else
            {
                basePath = Server.MapPath(DataUtil.PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId);
                path = Server.MapPath(DataUtil.PathUtil.GetPayrollPath() + "/Upload/eDocument/" + EPayrollSession.sUserId + "/" + EMPNO);
            }
            if (!IsPathUnder(path, basePath))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid employee ID.");
                return;
            }
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            DeleteAttachmentFile(path);
            for (int i = 0; i < gvDocument.Rows.Count; i++)
            {
                CheckBox chkDownload = (CheckBox)gvDocument.Rows[i].FindControl("chkDownload");
                if (chkDownload.Checked)
                {
                    EDocument eDocument = new EDocument();
                    eDocument.FieldID = Convert.ToInt32(gvDocument.DataKeys[i].Values["FILEID"].ToString().Trim());
                    eDocument.Period.Value = LoginSession.Period;
                    eDocument.Period.sCycle = LoginSession.Cycle;

                    EmployeeService.EmployeeBALClient clientEmployee = new EmployeeService.EmployeeBALClient();
                    DataTable dtEDocumentList = clientEmployee.GetDocumentByID(eDocument, accessToken).Tables[0];
                    if (dtEDocumentList != null && dtEDocumentList.Rows.Count > 0)
                    {
                        String filename = dtEDocumentList.Rows[0]["FILENAME"].ToString();
                        Byte[] doc = (Byte[])dtEDocumentList.Rows[0]["FILECONTENT"];
                        String fileExt = dtEDocumentList.Rows[0]["FILEEXTENSION"].ToString();

                        // Keeps the stored name when its last dot segment is a known extension,
                        // otherwise adds the stored one. "report.pdf" stays as it is, "report"
                        // with ".pdf" or "pdf" becomes "report.pdf", and "v1.2" with ".xlsx"
                        // becomes "v1.2.xlsx".
                        String[] fileNameWithExt = filename.Split('.');
                        if (fileNameWithExt.Count() > 1)
                        {
                            String strMatchExts = @"jpg,jpeg,bmp,png,doc,docx,xls,xlsx,pdf";
                            String strCheckFileExt = @"(" + fileNameWithExt[fileNameWithExt.Count() - 1].ToLower() + ")";
                            if (!Regex.Match(strMatchExts, @"\b" + strCheckFileExt + @"\b", RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
                                filename = filename + "." + fileExt;
                        }
                        else
                        {
                            if (fileExt.Contains(".") && fileExt.Substring(0, 1) == ".")
                                filename = filename + fileExt;
                            else
                                filename = filename + "." + fileExt;
                        }

                        // Azure-backed records are fetched only while the setting is on; otherwise
                        // they produce no file in the zip.
                        if (System.Text.Encoding.ASCII.GetString(doc) == "azure")
                        {
                            if (isSaveToAzure == "1")
                            {
                                string azFileName = dtEDocumentList.Rows[0]["FILENAME"].ToString() + "_" + Convert.ToDateTime(dtEDocumentList.Rows[0]["UPLOAD_DATE"]).ToString("yyyyMMddHHmmss") + dtEDocumentList.Rows[0]["FILEEXTENSION"].ToString();
                                string fileName = azureStorageAdapter.SetBlobFileName(azFileName, new string[] { "E_DOCUMENT", EMPNO });
                                azureStorageAdapter.DownloadBlob(fileName, System.IO.Path.Combine(path, filename));
                                if (azureStorageAdapter.ErrorMessage != "")
                                {
                                    MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // An empty stored document returns from the handler, so no zip is sent
                            // for any of the ticked rows.
                            if (doc.Length == 0) return;
                            string strZipFilename = System.IO.Path.Combine(path, filename);
                            File.WriteAllBytes(strZipFilename, doc);
                        }
                    }
                }
            }
            DownloadFile(EMPNO + "_Documents.zip", path);
        }

        /// <summary>
        /// Applies each grid row's publish checkbox and document type. A row already linked
        /// (FK_CFG_DOC 0 or more) and still ticked only has its type collected for update. An
        /// unticked row has its zip removed from disk and its record deleted with ErrMsg
        /// "deletecfgdoc". A ticked row with no link gets a new protected zip and a record with
        /// FK_DOC -100. The two collected lists are saved separately at the end.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            AccessTokenDB accessToken = GetAccessTokenDB();
            List<EDocument> eDocumentList = new List<EDocument>();

            string path = Server.MapPath("~/Document/Upload/" + LoginSession.Company + "/Emp/");

            if (ConfigurationManager.AppSettings["ApiUrl"] != null)
            {
                if (ConfigurationManager.AppSettings["eDocumentPath"] != null && ConfigurationManager.AppSettings["eDocumentPath"] != "")
                    path = ConfigurationManager.AppSettings["eDocumentPath"].ToString() + "/Document/Upload/" + LoginSession.Company + "/Emp/";
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Cannot find eDocumentPath in config file.");
                    return;
                }
            }

            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

            EmployeeService.EmployeeBALClient clientEmployee = new EmployeeService.EmployeeBALClient();
            int intUniqueNumber = 0;
            List<EDocument> listdeleteDocument = new List<EDocument>();
            for (int i = 0; i < gvDocument.Rows.Count; i++)
            {
                EDocument eDocument = new EDocument();
                eDocument.Period.Value = LoginSession.Period;
                eDocument.Period.sCycle = LoginSession.Cycle;
                var fK_CFG_DOC = 0;
                string fK_CFG_DOC_VAL = gvDocument.DataKeys[i].Values["FK_CFG_DOC"].ToString();
                var FILEID = Convert.ToInt32(gvDocument.DataKeys[i].Values["FILEID"]);
                CheckBox chkpublish = (CheckBox)gvDocument.Rows[i].FindControl("chkIsPublishToTimes");
                DropDownList ddl = (DropDownList)gvDocument.Rows[i].FindControl("ddlDocType");
                string DocType = "";
                if (ddl != null)
                    DocType = ddl.SelectedValue;
                // An empty FK_CFG_DOC means the row has no link yet and becomes -1, so only the
                // last branch handles it when ticked.
                if (fK_CFG_DOC_VAL == string.Empty) fK_CFG_DOC = -1;
                else fK_CFG_DOC = Convert.ToInt32(fK_CFG_DOC_VAL);
                if (fK_CFG_DOC >= 0 && chkpublish.Checked)
                {
                    EDocument publishDoc = new EDocument();

                    publishDoc.FK_DOC = fK_CFG_DOC;
                    publishDoc.DocType = DocType;
                    listdeleteDocument.Add(publishDoc);
                }
                else if (!chkpublish.Checked)
                {
                    eDocument.FieldID = FILEID;
                    eDocument.ErrMsg = "deletecfgdoc";
                    string zipFilename = gvDocument.DataKeys[i].Values["ZIPFILENAME"].ToString().Trim();
                    if (fK_CFG_DOC_VAL == "" || fK_CFG_DOC_VAL == "0") eDocument.FK_DOC = 0;
                    else eDocument.FK_DOC = fK_CFG_DOC;
                    eDocument.ZipFileName = zipFilename;
                    DeleteAttachmentFileByFileName(path, zipFilename);
                    clientEmployee.DeleteDocument(eDocument, accessToken);
                }
                else
                {
                    eDocument.FieldID = FILEID;
                    DataTable dtEDocumentList = clientEmployee.GetDocumentByID(eDocument, accessToken).Tables[0];

                    if (dtEDocumentList != null && dtEDocumentList.Rows.Count > 0)
                    {
                        // The counter is appended to the zip name, so rows zipped in the same
                        // second still get distinct files, such as DOC_<EMPNO>_<timestamp>_1.zip
                        // and _2.zip.
                        intUniqueNumber = intUniqueNumber + 1;
                        String filename = dtEDocumentList.Rows[0]["FILENAME"].ToString();
                        Byte[] doc = (Byte[])dtEDocumentList.Rows[0]["FILECONTENT"];
                        String fileExt = dtEDocumentList.Rows[0]["FILEEXTENSION"].ToString();

                        String[] fileNameWithExt = filename.Split('.');
                        if (fileNameWithExt.Count() > 1)
                        {
                            String strMatchExts = @"jpg,jpeg,bmp,png,doc,docx,xls,xlsx,pdf";
                            String strCheckFileExt = @"(" + fileNameWithExt[fileNameWithExt.Count() - 1].ToLower() + ")";
                            if (!Regex.Match(strMatchExts, @"\b" + strCheckFileExt + @"\b", RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
                                filename = filename + "." + fileExt;
                        }
                        else
                        {
                            if (fileExt.Contains(".") && fileExt.Substring(0, 1) == ".")
                                filename = filename + fileExt;
                            else
                                filename = filename + "." + fileExt;
                        }

                        // An empty stored document ends the handler before either SaveDocument
                        // call, so none of the collected changes are saved.
                        if (doc.Length == 0) return;

                        // The plain document is written to the folder first because
                        // AttachUtil.Upload zips it from this path.
                        System.IO.File.WriteAllBytes(path + "/" + filename, doc);
                        var zipFileName = "DOC_" + EMPNO + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + intUniqueNumber.ToString() + ".zip";
                        eDocument.ZipFileName = zipFileName;
                        if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

                        String sourcefilepath = path + "\\" + filename;
                        String outputPath = path + "\\" + zipFileName;
                        // Refuses a zip whose path resolves outside the company folder, which
                        // keeps an odd employee number from steering it elsewhere.
                        if (!IsPathUnder(outputPath, path))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid employee ID.");
                            return;
                        }
                        Lorrerex.Misc.Utils.AttachUtil.Upload(sourcefilepath, outputPath, "ZIP_PASSWORD_PLACEHOLDER", true);
                        eDocument.ZipFileName = zipFileName;
                        eDocument.FileName = dtEDocumentList.Rows[0]["FILENAME"].ToString().Trim();
                        if (EPayrollSession.ShowDropdownList == "F") EMPNO = this.txtEmployeeIDSearch.Text;
                        else EMPNO = this.ddlEmployeeID.SelectedValue;
                        eDocument.EmpNo = EMPNO;
                        eDocument.FK_DOC = -100;
                        eDocument.FieldID = FILEID;
                        eDocument.UPLOAD_DATE = DateTime.Now;
                        eDocument.IsSolutionPro = ConfigurationManager.AppSettings["ApiUrl"] != null;
                        eDocument.DocType = DocType;
                        eDocumentList.Add(eDocument);
                    }
                }
            }

            // Type updates for rows that are already linked are sent first, then the new
            // publications.
            if (listdeleteDocument.Count() > 0)
                clientEmployee.SaveDocument(listdeleteDocument, accessToken);

            if (eDocumentList.Count() > 0)
                clientEmployee.SaveDocument(eDocumentList, accessToken);

            // As after upload, a refresh and success message follow only if validation passes.
            if (this.Page.IsValid)
            {
                LoadUploadedFiles();
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save successful.");
            }
        }

        /// <summary>
        /// Resolves both paths to full form, including any ".." segments, drops trailing
        /// separators, and compares ignoring case. The result is true for the base itself or
        /// anything below it; a following separator is required, so a folder named EmpOther does
        /// not count as under Emp.
        /// </summary>
        private static bool IsPathUnder(string path, string baseFolder)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return fullPath.Equals(fullBase, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes one document record and, when its content is the "azure" marker and Azure is on,
        /// its blob first. The blob name is rebuilt from the row and the page's current EMPNO, so
        /// that must be the row's employee. A blob error shows a prompt and returns, leaving the
        /// record in place. An FkId of 0 or less is passed as -1.
        /// </summary>
        private void DeleteFile(DataRow documentRow, string fileId, int FkId, AccessTokenDB accessToken)
        {
            EmployeeService.EmployeeBALClient clientEmployee = new EmployeeService.EmployeeBALClient();
            EDocument eDocument = new EDocument();

            eDocument.FieldID = Convert.ToInt32(fileId);
            eDocument.Period.Value = LoginSession.Period;
            eDocument.Period.sCycle = LoginSession.Cycle;
            if (FkId > 0) eDocument.FK_DOC = FkId;
            else eDocument.FK_DOC = -1;
            try
            {
                if (System.Text.Encoding.ASCII.GetString((byte[])documentRow["FILECONTENT"]) == "azure")
                {
                    if (isSaveToAzure == "1")
                    {
                        string azFileName = documentRow["FILENAME"].ToString() + "_" + Convert.ToDateTime(documentRow["UPLOAD_DATE"]).ToString("yyyyMMddHHmmss") + documentRow["FILEEXTENSION"].ToString();
                        string fileName = azureStorageAdapter.SetBlobFileName(azFileName, new string[] { "E_DOCUMENT", EMPNO });
                        azureStorageAdapter.DeleteBlob(fileName);
                        if (azureStorageAdapter.ErrorMessage != "")
                        {
                            MsgBox.ErrPrompt(this.Page, azureStorageAdapter.ErrorMessage);
                            return;
                        }
                    }
                }
                clientEmployee.DeleteDocument(eDocument, accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Each data row's type dropdown gets the code list and then the row's GENRE; GENRE must be
        /// one of the codes or empty, matching the blank first item.
        /// </summary>
        protected void gvDocument_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlDocType = (DropDownList)e.Row.FindControl("ddlDocType");

                if (ddlDocType != null)
                {
                    LoadCodeAndBindDropDown(ddlDocType);
                    string GENRE = DataBinder.Eval(e.Row.DataItem, "GENRE").ToString();
                    ddlDocType.SelectedValue = GENRE;
                }
            }
        }

        /// <summary>
        /// Loads the codes of category "DGE" with their descriptions (text from DESC, value from
        /// CODE). A blank item is always inserted at the top, so an empty category leaves a single
        /// blank choice.
        /// </summary>
        private void LoadCodeAndBindDropDown(DropDownList ddl)
        {
            
                Lorrerex.eSolution.ePayroll.BO.Code codeObj = new Lorrerex.eSolution.ePayroll.BO.Code();
                codeObj.IsActive = -1;

                codeObj.Category.Code = "DGE";
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient clientCode = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                DataTable dtCode = clientCode.LoadCodeandDescriptionbyCategoryandIsActive(codeObj, accessToken).Tables[0];
                if (dtCode.Rows.Count > 0)
                {
                    ddl.DataSource = dtCode;
                    ddl.DataTextField = "DESC";
                    ddl.DataValueField = "CODE";
                    ddl.DataBind();

                }
            ddl.Items.Insert(0, new ListItem("", ""));
        }
    }
}
