namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class SalarySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor HRRT;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor HRMT;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor SEQS;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor FRS;
        protected global::System.Web.UI.UpdatePanel upBankMaster;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEmpType;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnPopup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymt;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoWageType;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblOccupation;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.DropDownList ddlOccupation;
        protected global::System.Web.UI.WebControls.Label lblSalaried;
        protected global::System.Web.UI.WebControls.Label lblsalariedT1;
        protected global::System.Web.UI.WebControls.Label lblsalariedT2;
        protected global::System.Web.UI.WebControls.Label lblsalariedT3;
        protected global::System.Web.UI.WebControls.Label lblsalariedT4;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.WebControls.Label lblTier1;
        protected global::System.Web.UI.WebControls.Label lblT1Min;
        protected global::System.Web.UI.WebControls.Label lblT1Mid;
        protected global::System.Web.UI.WebControls.Label lblT1Max;
        protected global::System.Web.UI.WebControls.Label lblTier2;
        protected global::System.Web.UI.WebControls.Label lblT2Min;
        protected global::System.Web.UI.WebControls.Label lblT2Mid;
        protected global::System.Web.UI.WebControls.Label lblT2Max;
        protected global::System.Web.UI.WebControls.Label lblTier3;
        protected global::System.Web.UI.WebControls.Label lblT3Min;
        protected global::System.Web.UI.WebControls.Label lblT3Mid;
        protected global::System.Web.UI.WebControls.Label lblT3Max;
        protected global::System.Web.UI.WebControls.Label lblTier4;
        protected global::System.Web.UI.WebControls.Label lblT4Min;
        protected global::System.Web.UI.WebControls.Label lblT4Mid;
        protected global::System.Web.UI.WebControls.Label lblT4Max;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTerAbsence;
        protected global::System.Web.UI.WebControls.GridView gvWageSetup;
        protected global::System.Web.UI.WebControls.TextBox txtSR;
        protected global::System.Web.UI.WebControls.TextBox txtSP;
        protected global::System.Web.UI.WebControls.TextBox txtEP;
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.Button btnSaveSpecialAI;
    }
}
