namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class AutoPromptingIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Label lblSelection;
        protected global::System.Web.UI.WebControls.DropDownList ddlSelection;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell Exp;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoServiceYear;
        protected global::System.Web.UI.WebControls.Label lblError;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoOrder;
        protected global::System.Web.UI.WebControls.Label lblChildCare;
        protected global::System.Web.UI.WebControls.TextBox txtChildCare;
        protected global::System.Web.UI.WebControls.CheckBox chkCopyToAll;
        protected global::System.Web.UI.WebControls.MultiView MultiViewMain;
        protected global::System.Web.UI.WebControls.View ViewAward;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCostCenter;
        protected global::System.Web.UI.WebControls.Label lblCodeDesc;
        protected global::System.Web.UI.WebControls.GridView GridOther;
        protected global::System.Web.UI.WebControls.View ViewSVS;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.GridView GridSVS;
        protected global::System.Web.UI.WebControls.View ViewFree;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.GridView GridFree;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label12;
    }
}
