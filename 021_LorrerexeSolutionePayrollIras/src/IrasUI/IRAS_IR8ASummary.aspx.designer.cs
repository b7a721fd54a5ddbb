namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{

    public partial class IRAS_IR8ASummary
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblOrgantionName;

        protected global::System.Web.UI.WebControls.Label lblOrganizationID;

        protected global::System.Web.UI.WebControls.Label lblBathIndicator;

        protected global::System.Web.UI.WebControls.Label lblBasicYear;

        protected global::System.Web.UI.WebControls.Label lblNumberofRecord;

        protected global::System.Web.UI.WebControls.Label lblSalary;

        protected global::System.Web.UI.WebControls.Label lblCpf;

        protected global::System.Web.UI.WebControls.Label lblBonus;

        protected global::System.Web.UI.WebControls.Label lblDirectorFees;

        protected global::System.Web.UI.WebControls.Label lblOther;

        protected global::System.Web.UI.WebControls.Label lblDonation;

        protected global::System.Web.UI.WebControls.Label lblProfilt;

        protected global::System.Web.UI.WebControls.Label lblMBF;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.WebControls.GridView gvSummary;
    }
}
