namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class MatrixIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label label9;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.WebControls.Label label4;
        protected global::System.Web.UI.WebControls.TextBox txtDescr2;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Panel panelAxisX;
        protected global::System.Web.UI.WebControls.DropDownList ddlAxisX;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.GridView GridAxisX;
        protected global::System.Web.UI.WebControls.Panel panelAxisY;
        protected global::System.Web.UI.WebControls.DropDownList ddlAxisY;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.GridView GridAxisY;
        protected global::System.Web.UI.WebControls.Panel panelRange;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.Panel PanelSalary;
        protected global::System.Web.UI.WebControls.GridView GridViewRange;
        protected global::System.Web.UI.WebControls.Panel panelRow1;
        protected global::System.Web.UI.WebControls.DropDownList ddlRow1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.GridView GridRow1;
        protected global::System.Web.UI.WebControls.Panel panelRow2;
        protected global::System.Web.UI.WebControls.DropDownList ddlRow2;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::System.Web.UI.WebControls.Panel Panel4;
        protected global::System.Web.UI.WebControls.GridView GridRow2;
        protected global::System.Web.UI.WebControls.Button btnPreview1;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnSelect;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderPrint;
        protected global::System.Web.UI.WebControls.Panel PanelPrintDialog;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.RadioButtonList radioPrintOption;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderSave;
        protected global::System.Web.UI.WebControls.Panel PanelSaveDialogue;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.Label lblDescr;
        protected global::System.Web.UI.WebControls.TextBox txtDescr;
        protected global::System.Web.UI.WebControls.Button btnSave2;
        protected global::System.Web.UI.WebControls.Button btnCancel2;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderMatricList;
        protected global::System.Web.UI.WebControls.Panel PanelMatric;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.GridView GridMatric;
        protected global::System.Web.UI.WebControls.Button btnMatrixCancel;
    }
}
