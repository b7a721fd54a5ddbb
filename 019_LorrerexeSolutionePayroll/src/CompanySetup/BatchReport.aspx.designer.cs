namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class BatchReport
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Panel pancelRpt;
        protected System.Web.UI.WebControls.Button btnExportExcel;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected System.Web.UI.WebControls.Button btnBack;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
