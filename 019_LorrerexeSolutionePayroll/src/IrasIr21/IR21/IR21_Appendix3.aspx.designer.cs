namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21_Appendix3
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden inputQuery;
        protected global::System.Web.UI.WebControls.ValidationSummary vsSum;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.CheckBox chkIsPopuplateRCBNo;
        protected global::System.Web.UI.WebControls.Button btnFirstNPO;
        protected global::System.Web.UI.WebControls.Button btnPreviousNPO;
        protected global::System.Web.UI.WebControls.DropDownList ddlNextPageNo;
        protected global::System.Web.UI.WebControls.Button btnNextNPO;
        protected global::System.Web.UI.WebControls.Button btnLastNPO;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoSelect;
        protected global::System.Web.UI.WebControls.Panel pnl1;
        protected global::System.Web.UI.WebControls.GridView gvEmpSO;
        protected global::System.Web.UI.WebControls.Panel pnl2;
        protected global::System.Web.UI.WebControls.GridView gvEESO;
        protected global::System.Web.UI.WebControls.Panel pnl3;
        protected global::System.Web.UI.WebControls.GridView gvCSO;
        protected global::System.Web.UI.WebControls.Panel pnl4;
        protected global::System.Web.UI.WebControls.GridView gvSUO;
        protected global::System.Web.UI.WebControls.Panel pnl5;
        protected global::System.Web.UI.WebControls.TextBox txtRemark1;
        protected global::System.Web.UI.WebControls.TextBox txtRemark2;
    }
}
