namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class N_eDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkEDocument;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkEDocumentMassUpload;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden messsage_type;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFlag;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFlagShowDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfFieldID;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnDownload;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.TextBox txtsrno;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.Label lblHeaderEmpId;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployeeID;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeIDSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfEmployeeID;
        protected global::System.Web.UI.WebControls.Button btnEmpPopupSearch;
        protected global::System.Web.UI.WebControls.Label lblHeaderName;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeSearchName;
        protected global::System.Web.UI.WebControls.HiddenField hfEmployeeName;
        protected global::System.Web.UI.WebControls.Label lbHeaderPayGroup;
        protected global::System.Web.UI.WebControls.Label lblEmpPayGroup;
        protected global::System.Web.UI.WebControls.Label lblEmployee_Size;
        protected global::System.Web.UI.WebControls.Label lblTotalHeadCount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hiddenEmpNo;
        protected global::System.Web.UI.WebControls.Label lblTlePersonalDetail;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Label lblDetailMessage;
        protected global::System.Web.UI.WebControls.FileUpload fuLoadData;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.Label lblSupported;
        protected global::System.Web.UI.WebControls.CheckBox chkUploadAzure;
        protected global::System.Web.UI.WebControls.Label lblMaxSize;
        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckDelete;
        protected global::System.Web.UI.WebControls.Button BtnDeleteChk;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.GridView gvDocument;
        protected global::System.Web.UI.WebControls.Label lblTotalSize;
    }
}
