namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_ChangePeriodLORREVEX
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlChangeCycle;
        protected global::System.Web.UI.WebControls.Button btnChange;
        protected global::System.Web.UI.WebControls.Panel pnlLorrevex;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployment;
        protected global::System.Web.UI.WebControls.DropDownList ddlYearLORREVEX;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonthLORREVEX;
        protected global::System.Web.UI.WebControls.DropDownList ddlCyleLORREVEX;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
