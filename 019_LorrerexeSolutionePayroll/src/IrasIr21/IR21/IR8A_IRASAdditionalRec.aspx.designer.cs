namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
	public partial class IR8A_IRASAdditionalRec
	{
		protected global::System.Web.UI.UpdatePanel UpdatePanel1;
		protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
		protected global::System.Web.UI.WebControls.Button btnHidden;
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
		protected global::System.Web.UI.WebControls.Panel Panel3;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_DirectorFeeDate;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_DIRECTOR_FEE;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_Retirement;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_AmountAccuredTo;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_NameOfFund;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_Contribution;
		protected global::System.Web.UI.WebControls.TextBox txtDatePayment;
		protected global::System.Web.UI.WebControls.CheckBox chkIR21_GainProfilts;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_GainProfits;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_Fund;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
		protected global::System.Web.UI.WebControls.DropDownList ddlIR21_BonusPayment;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_BonusDeclaredDate;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator revBonus;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;
		protected global::System.Web.UI.WebControls.CheckBox chkIR21_VoluntaryContribution;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl divIR21_Contribute;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_AdjEmpContri;
		protected global::System.Web.UI.WebControls.TextBox txtIR21_AdjEmperContri;
	}
}
