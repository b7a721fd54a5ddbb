namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class N_CompressPhoto
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.WebControls.TextBox txtMinSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlQueryType;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.Label lblHeaderEmpId;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployeeID;
        protected global::System.Web.UI.WebControls.HiddenField hfEmployeeID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hiddenEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
        protected global::System.Web.UI.WebControls.GridView gvDocument;
        protected global::System.Web.UI.WebControls.Label lblTotalSize;
    }
}
