namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    public partial class GraphicDesktop
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Button btnProfileSetting;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupProfileSetting;
        protected global::System.Web.UI.WebControls.Panel PanelProfileSetting;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.GridView GridProfileSetting;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSaveProfile;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupNewProfile;
        protected global::System.Web.UI.WebControls.Panel PanelNewProfile;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
        protected global::System.Web.UI.WebControls.Label SelectAxisX;
        protected global::System.Web.UI.WebControls.DropDownList ddlAxisX;
        protected global::System.Web.UI.WebControls.Label lblNewPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblNewPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewPeriodTo;
        protected global::System.Web.UI.WebControls.Label lblNewCycle;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList ddlNewCycle;
        protected global::System.Web.UI.WebControls.Label lblChartType;
        protected global::System.Web.UI.WebControls.DropDownList ddlChartType;
        protected global::System.Web.UI.UpdatePanel UpdateProfileParameter;
        protected global::System.Web.UI.WebControls.Panel PanelProfileParameter;
        protected global::System.Web.UI.WebControls.GridView GridAxisX;
        protected global::System.Web.UI.WebControls.Button btnSaveNewProfile;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupEditItem;
        protected global::System.Web.UI.WebControls.Panel PanelEditItem;
        protected global::System.Web.UI.WebControls.Label lblEditItem;
        protected global::System.Web.UI.WebControls.Label lblEditPeriodFrom;
        protected global::System.Web.UI.WebControls.TextBox HTEditCode;
        protected global::System.Web.UI.WebControls.TextBox HTEditRange;
        protected global::System.Web.UI.WebControls.TextBox HTEditGroupId;
        protected global::System.Web.UI.WebControls.TextBox HTEditOptions;
        protected global::System.Web.UI.WebControls.DropDownList ddlEditPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblEditPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlEditPeriodTo;
        protected global::System.Web.UI.WebControls.Label lblEditChartType;
        protected global::System.Web.UI.WebControls.DropDownList ddlEditChartType;
        protected global::System.Web.UI.UpdatePanel UpdateAxisXProfile;
        protected global::System.Web.UI.WebControls.Panel PanelAxisXProfile;
        protected global::System.Web.UI.WebControls.GridView GridAxisXProfile;
        protected global::System.Web.UI.WebControls.HiddenField HFGridIndex;
        protected global::System.Web.UI.WebControls.Button btnSaveEditItem;
        protected global::System.Web.UI.WebControls.Button btnCloseEdit;
    }
}
