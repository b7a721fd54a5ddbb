namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ValueInKind
    {
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.Panel pnlValueOfPlace;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_FROM;
        protected global::System.Web.UI.WebControls.Button btnOCCP_FROM;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::AjaxControlToolkit.CalendarExtender ceOCCP_FROM;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revOCCP_FROM;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_TO;
        protected global::System.Web.UI.WebControls.Button btnOCCP_TO;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::AjaxControlToolkit.CalendarExtender ceOCCP_TO;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revOCCP_TO;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_DAY;
        protected global::System.Web.UI.WebControls.TextBox txtADDR1;
        protected global::System.Web.UI.WebControls.TextBox txtRESIDENCE_VALUE;
        protected global::System.Web.UI.WebControls.TextBox txtADDR2;
        protected global::System.Web.UI.WebControls.TextBox txtRentPaidByEmp;
        protected global::System.Web.UI.WebControls.TextBox txtADDR3;
        protected global::System.Web.UI.WebControls.TextBox txtAVRentPaindbyEmployer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.TextBox txtPOSTAL;
        protected global::System.Web.UI.WebControls.CheckBox chkIsAddress;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_EMP_SHARE;
        protected global::System.Web.UI.WebControls.Panel pnlValueOfFurninture;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        protected global::System.Web.UI.WebControls.GridView gvIR8AREC;
        protected global::System.Web.UI.WebControls.TextBox txtPUBLICUTILITIES;
        protected global::System.Web.UI.WebControls.TextBox txtTEL;
        protected global::System.Web.UI.WebControls.TextBox txtPAGER;
        protected global::System.Web.UI.WebControls.TextBox txtSUITCASE;
        protected global::System.Web.UI.WebControls.TextBox txtGOLFBAG;
        protected global::System.Web.UI.WebControls.TextBox txtCAMERA;
        protected global::System.Web.UI.WebControls.TextBox txtSERVANT;
        protected global::System.Web.UI.WebControls.TextBox txtDRIVER;
        protected global::System.Web.UI.WebControls.TextBox txtUPKEEP;
        protected global::System.Web.UI.WebControls.TextBox txtTOTAL_BENEFIT;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCalendarDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsDataChanged;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
