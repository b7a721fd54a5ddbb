namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_Continue2014
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEducationExpenses;
        protected global::System.Web.UI.WebControls.TextBox txtNonMoneratryAwds;
        protected global::System.Web.UI.WebControls.TextBox txtEntranceTransfer;
        protected global::System.Web.UI.WebControls.TextBox txtGainsFromAssets;
        protected global::System.Web.UI.WebControls.TextBox txtFullCostofMotor;
        protected global::System.Web.UI.WebControls.TextBox txtCarBenefit;
        protected global::System.Web.UI.WebControls.TextBox txtOtherBehefit;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Panel Panel3;
    }
}
