namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    public partial class AdvancedGraphic
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Panel PanelDetail;
        protected global::System.Web.UI.WebControls.GridView GridDetail;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSaveProfile;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupProfile;
        protected global::System.Web.UI.WebControls.Panel PanelProfile;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlAxisX;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Panel PanelProfileParameter;
        protected global::System.Web.UI.WebControls.GridView GridAxisX;
        protected global::System.Web.UI.WebControls.RadioButton rbCol;
        protected global::System.Web.UI.WebControls.RadioButton rbLine;
        protected global::System.Web.UI.WebControls.RadioButton rbPie;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupRange;
        protected global::System.Web.UI.WebControls.Panel PanelRange;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.GridView GridViewRange;
        protected global::System.Web.UI.WebControls.HiddenField HFGridIndex;
        protected global::System.Web.UI.WebControls.Button btnRange;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderProfile;
        protected global::System.Web.UI.WebControls.Panel PanelProfileEdit;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Panel PanelVertial;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.GridView GridAxisXProfile;
        protected global::System.Web.UI.WebControls.RadioButton RadioButton1;
        protected global::System.Web.UI.WebControls.RadioButton RadioButton2;
        protected global::System.Web.UI.WebControls.RadioButton RadioButton3;
        protected global::System.Web.UI.WebControls.Button btnProfileOk;
        protected global::System.Web.UI.WebControls.Button btnProfileCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupPreview;
        protected global::System.Web.UI.WebControls.Panel PanelPreview;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblselect;
        protected global::System.Web.UI.WebControls.Label lblX;
        protected global::System.Web.UI.WebControls.DropDownList ddlColumn;
        protected global::System.Web.UI.WebControls.Label lblWidth;
        protected global::System.Web.UI.WebControls.DropDownList ddlWidth;
        protected global::System.Web.UI.WebControls.Label lblHeight;
        protected global::System.Web.UI.WebControls.DropDownList ddlHeight;
        protected global::System.Web.UI.WebControls.Button btnPreviewOK;
        protected global::System.Web.UI.WebControls.Button btnPreviewCancel;
    }
}
