namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeReportFilterPopup;
        protected global::System.Web.UI.WebControls.Panel pnlReportFilter;
        protected global::System.Web.UI.WebControls.Button Button6;
        protected global::System.Web.UI.WebControls.Button fakeID;
    }
}
