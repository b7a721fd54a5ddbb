namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class TrxParameters
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanelMain;
        protected global::System.Web.UI.WebControls.Button btnDepartment;
        protected global::System.Web.UI.WebControls.Button btnCostcentre;
        protected global::System.Web.UI.WebControls.Button btnCategory;
        protected global::System.Web.UI.WebControls.Button btnCompany;
        protected global::System.Web.UI.WebControls.Panel PanelMain;
        protected global::System.Web.UI.WebControls.MultiView MultiView1;
        protected global::System.Web.UI.WebControls.View ViewDEP;
        protected global::System.Web.UI.WebControls.Panel PanelDEP;
        protected global::System.Web.UI.WebControls.GridView GridDEP;
        protected global::System.Web.UI.WebControls.View ViewCST;
        protected global::System.Web.UI.WebControls.Panel PanelCST;
        protected global::System.Web.UI.WebControls.GridView GridCST;
        protected global::System.Web.UI.WebControls.View ViewCAT;
        protected global::System.Web.UI.WebControls.Panel PanelCAT;
        protected global::System.Web.UI.WebControls.GridView GridCAT;
        protected global::System.Web.UI.WebControls.View ViewCMP;
        protected global::System.Web.UI.WebControls.Panel PanelCMP;
        protected global::System.Web.UI.WebControls.GridView GridCMP;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnParamSearch;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnParamSave;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.HiddenField fieldHidden;
    }
}
