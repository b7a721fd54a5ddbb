namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    public partial class BatchSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_batch;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfEditValue;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnIsActivate;
        protected global::System.Web.UI.WebControls.Label lblFoundRecord;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.RadioButtonList rdolist;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtNormalSearch;
        protected global::System.Web.UI.WebControls.Button btnNormalSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetup;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeDesc;
    }
}
