namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
	public partial class ReportForm_IR21
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.ScriptManager ScriptManager;

		protected global::System.Web.UI.WebControls.Panel pancelRpt;

		protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

		protected global::System.Web.UI.WebControls.Panel Panel1;

		protected global::System.Web.UI.WebControls.Button btnExportExcel;

		protected global::System.Web.UI.WebControls.Button btnExportPDF;

		protected global::System.Web.UI.WebControls.Button btnBack;

		protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
	}
}
