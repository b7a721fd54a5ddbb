namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_PAYITEM
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden messsage_type;
        protected global::System.Web.UI.UpdatePanel upEmsDetails;
        protected global::System.Web.UI.HtmlControls.HtmlInputText input_oldempno;
        protected global::System.Web.UI.HtmlControls.HtmlInputText input_newempno;
        protected global::System.Web.UI.WebControls.HiddenField hidPage;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkepayroll;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkstatutory;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkstatutoryMy;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkempallowance;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkthrifAndLoan;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkstoppayment;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.TextBox txtsrno;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnActivateRegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCopyFunction;
        protected global::System.Web.UI.WebControls.HiddenField hfCopyParam;
        protected global::System.Web.UI.WebControls.Button btnChange;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdEmpId;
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
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphEMS;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFlag;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFlagShowDropdown;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnConfirmSubmit;
        protected global::System.Web.UI.WebControls.Button btnChangeOk;
    }
}
