namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ReportCode
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.DropDownList ddlTable;

        protected global::System.Web.UI.WebControls.MultiView MultiView1;

        protected global::System.Web.UI.WebControls.View View1;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::System.Web.UI.WebControls.Label lblUEID;

        protected global::System.Web.UI.WebControls.Label lblUECode;

        protected global::System.Web.UI.WebControls.Label lblPage2;

        protected global::System.Web.UI.WebControls.Label lblPage;

        protected global::System.Web.UI.WebControls.Label lblPage3;

        protected global::System.Web.UI.WebControls.Label lblPage4;

        protected global::System.Web.UI.WebControls.Label lblPage5;

        protected global::System.Web.UI.WebControls.TextBox txtEUDescr;

        protected global::System.Web.UI.WebControls.TextBox txtEUHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlEUDataType;

        protected global::System.Web.UI.WebControls.Button btnEUpdate;

        protected global::System.Web.UI.WebControls.TextBox txtEACode;

        protected global::System.Web.UI.WebControls.TextBox txtEADesc;

        protected global::System.Web.UI.WebControls.TextBox txtEAHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlEADataType;

        protected global::System.Web.UI.WebControls.Button btnEAdd;

        protected global::System.Web.UI.WebControls.View View2;

        protected global::System.Web.UI.WebControls.GridView GridView2;

        protected global::System.Web.UI.WebControls.Label lblUTID;

        protected global::System.Web.UI.WebControls.Label lblUTCode;

        protected global::System.Web.UI.WebControls.TextBox txtTUDescr;

        protected global::System.Web.UI.WebControls.TextBox txtTUHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlTUDataType;

        protected global::System.Web.UI.WebControls.Button btnTUpdate;

        protected global::System.Web.UI.WebControls.TextBox txtTACode;

        protected global::System.Web.UI.WebControls.TextBox txtTADescr;

        protected global::System.Web.UI.WebControls.TextBox txtTAHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlTADataType;

        protected global::System.Web.UI.WebControls.Button btnTAdd;
    }
}
