namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_IR8AAdjustment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlIRASYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchIndicator;
        protected global::System.Web.UI.WebControls.Label lblRevision;
        protected global::System.Web.UI.WebControls.Button btnFirstIR8;
        protected global::System.Web.UI.WebControls.Button btnPreviousIR8;
        protected global::System.Web.UI.WebControls.Button btnNextIR8;
        protected global::System.Web.UI.WebControls.Button btnLastIR8;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.TextBox txtBatchID;
        protected global::System.Web.UI.WebControls.Button btnQueryByBatchID;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtGrossSalary;
        protected global::System.Web.UI.WebControls.TextBox txtBonus;
        protected global::System.Web.UI.WebControls.TextBox txtDirectorFees;
        protected global::System.Web.UI.WebControls.TextBox txtAllowTrans;
        protected global::System.Web.UI.WebControls.TextBox txtAllowEnterain;
        protected global::System.Web.UI.WebControls.TextBox txtAllOthers;
        protected global::System.Web.UI.WebControls.TextBox txtGrossComission;
        protected global::System.Web.UI.WebControls.TextBox txtPension;
        protected global::System.Web.UI.WebControls.TextBox txtLumpSumpPaymentGratuity;
        protected global::System.Web.UI.WebControls.TextBox txtLumpSumpPaymentNoticePay;
        protected global::System.Web.UI.WebControls.TextBox txtCompensationOfLoassOffice;
        protected global::System.Web.UI.WebControls.TextBox txtExGratiaPaymnet;
        protected global::System.Web.UI.WebControls.TextBox txtOtherNature;
        protected global::System.Web.UI.WebControls.TextBox txtExcessVol;
        protected global::System.Web.UI.WebControls.TextBox txtGainsAndProfitt;
        protected global::System.Web.UI.WebControls.TextBox txtShareOtionG;
        protected global::System.Web.UI.WebControls.TextBox txtShareOptionB;
        protected global::System.Web.UI.WebControls.TextBox txtValueofBenefit;
        protected global::System.Web.UI.WebControls.TextBox txtEmpComplusoryContribut;
        protected global::System.Web.UI.WebControls.TextBox txtDonationDeduct;
        protected global::System.Web.UI.WebControls.TextBox txtContributionDeduct;
        protected global::System.Web.UI.WebControls.TextBox txtLifeInsurance;
        protected global::System.Web.UI.WebControls.TextBox txtNSP;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
    }
}
