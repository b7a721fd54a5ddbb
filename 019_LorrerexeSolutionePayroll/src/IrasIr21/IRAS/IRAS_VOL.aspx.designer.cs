namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_VOL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDeleteRowID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnRowDelete;

        protected global::System.Web.UI.WebControls.Button btnGenerate;

        protected global::System.Web.UI.WebControls.Button btnFirst;

        protected global::System.Web.UI.WebControls.Button btnPrevious;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btnLast;

        protected global::System.Web.UI.WebControls.Label lblCompanyCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;

        protected global::System.Web.UI.WebControls.CheckBox chkOnlyVoluntary;

        protected global::System.Web.UI.WebControls.GridView gvTDetail;
    }
}
