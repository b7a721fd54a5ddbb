namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class New_Template
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCallerID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLastTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfNewTemplateName;
        protected global::System.Web.UI.WebControls.HiddenField hfNewTCName;
        protected global::System.Web.UI.WebControls.HiddenField hfNewTCValue;
        protected global::System.Web.UI.WebControls.HiddenField hfNewOrExistingTempl;
        protected global::System.Web.UI.WebControls.HiddenField hfExistingTemplId;
        protected global::System.Web.UI.WebControls.HiddenField hfLatestTHID;
        protected global::System.Web.UI.WebControls.HiddenField hfLatestTHName;
        protected global::System.Web.UI.WebControls.HiddenField hfDeletedRowIdTemplate;
        protected global::System.Web.UI.WebControls.HiddenField hfDontShowAgainTemplate;
        protected global::System.Web.UI.WebControls.HiddenField hfTempSelectedIdx;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCacel;
        protected global::System.Web.UI.WebControls.Button btnGenerateColumn;
        protected global::System.Web.UI.WebControls.Button btnAddNewRow;
        protected global::System.Web.UI.WebControls.Button btnRowDelete;
        protected global::System.Web.UI.WebControls.Button btnLoadGridviewDetail;
        protected global::System.Web.UI.WebControls.Button btnPopupSchedular1;
        protected global::System.Web.UI.WebControls.TextBox txtSchedulerName;
        protected global::System.Web.UI.WebControls.DropDownList ddlSchedulerName;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.WebControls.DropDownList ddlPLogic;
        protected global::System.Web.UI.WebControls.CheckBox chkRun;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoMated;
        protected global::System.Web.UI.WebControls.Button btnAddNewTempl;
        protected global::System.Web.UI.WebControls.HiddenField hfNewChecking;
        protected global::System.Web.UI.WebControls.GridView gvPdetail;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow MainTemplateDetailRow;
        protected global::System.Web.UI.WebControls.DropDownList ddlTDTableName;
        protected global::System.Web.UI.WebControls.GridView gvColumns;
        protected global::System.Web.UI.WebControls.GridView gvTDetail;
        protected global::System.Web.UI.WebControls.GridView gvColumnPopup;
        protected global::System.Web.UI.WebControls.HiddenField hfTCID;
        protected global::System.Web.UI.WebControls.HiddenField hfPHID;
        protected global::System.Web.UI.WebControls.HiddenField hfPDID;
        protected global::System.Web.UI.WebControls.HiddenField hfPLID;
        protected global::System.Web.UI.WebControls.HiddenField hfColumnName;
        protected global::System.Web.UI.WebControls.HiddenField hfDataType;
        protected global::System.Web.UI.WebControls.HiddenField hfDataLength;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDeleteRowID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDontShowAgain;
        protected global::System.Web.UI.WebControls.DropDownList ddlMapping;
        protected global::System.Web.UI.UpdatePanel updatePanel2;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTName;
        protected global::System.Web.UI.WebControls.DropDownList ddlTemplateAndConditionName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trNewTName;
        protected global::System.Web.UI.WebControls.TextBox txtNewTemplateName;
        protected global::System.Web.UI.WebControls.TextBox txtNewTCName;
        protected global::System.Web.UI.WebControls.TextBox txtNewTCValue;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaPoppup;
    }
}
