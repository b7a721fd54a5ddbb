namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_E_Payroll
    {
        protected global::System.Web.UI.WebControls.HiddenField hfIsShowDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfXQUERY;
        protected global::System.Web.UI.WebControls.HiddenField hfUQuery;
        protected global::System.Web.UI.WebControls.HiddenField hfStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hfEndDate;
        protected global::System.Web.UI.WebControls.HiddenField hfLoginYear;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpName;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpID;
        protected global::System.Web.UI.WebControls.HiddenField hfTenureService;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.ValidationSummary vsEPayRoll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTender;
        protected global::System.Web.UI.WebControls.TextBox txtPayGroup;
        protected global::System.Web.UI.WebControls.Label lblBatch;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected global::System.Web.UI.WebControls.Label lblPayType;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayType;
        protected global::System.Web.UI.WebControls.Button btnBrowsePayType;
        protected global::System.Web.UI.WebControls.Label lblMidMonthPay;
        protected global::System.Web.UI.WebControls.CheckBox chkSemiMonth;
        protected global::System.Web.UI.WebControls.TextBox txtMidMonthPayPercent;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtMidMonthPayAmt;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMidMthDeductEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlMidMthDetEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlMidMthDetSOCSO;
        protected global::System.Web.UI.WebControls.Label lblBonusFactor;
        protected global::System.Web.UI.WebControls.TextBox txtBonusFactor;
        protected global::System.Web.UI.WebControls.Label lblMidMonthDeductEis;
        protected global::System.Web.UI.WebControls.DropDownList ddlMidMonthDedEis;
        protected global::System.Web.UI.WebControls.Label lblDailyRateFormula;
        protected global::System.Web.UI.WebControls.DropDownList ddlDailyRateFormula;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlNPLDailyFormula;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSRFestivalAdvanced;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtHrWorkYr;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox txtSRWorkingCode;
        protected global::System.Web.UI.WebControls.HiddenField hfSRWorkingCode;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtDayWorkWk;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox txtSRWorkingCodeSalaryMonth;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div4;
        protected global::System.Web.UI.WebControls.Label lblWorkerType;
        protected global::System.Web.UI.WebControls.DropDownList ddlWorkerType;
        protected global::System.Web.UI.WebControls.CheckBox chkAWSIndicator;
        protected global::System.Web.UI.WebControls.CheckBox chkChangeCPFFWLSDF;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div5;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnChangeEPFSocsoYes;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnChangeEPFSocsoNo;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnCalHRDYes;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnCalHRDNo;
        protected global::System.Web.UI.WebControls.CheckBox chkAwsIndicatorMAL;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnCalPCBYes;
        protected global::System.Web.UI.WebControls.RadioButton rdbtnCalPCBNo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected global::System.Web.UI.WebControls.TextBox txtBasicSalary;
        protected global::System.Web.UI.WebControls.TextBox txtIncrement;
        protected global::System.Web.UI.WebControls.TextBox txtNewSalary;
        protected global::System.Web.UI.WebControls.TextBox txtDailyRate;
        protected global::System.Web.UI.WebControls.TextBox txtHourlyRate;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox txtPayslipMsg1;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.TextBox txtPayslipMsg2;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Payslip_MSG3;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.TextBox txtPayslipMsg3;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Payslip_MSG4;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.TextBox txtPayslipMsg4;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Payslip_MSG5;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.TextBox txtPayslipMsg5;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.WebControls.TextBox txtRemark1;
        protected global::System.Web.UI.WebControls.Label Label13;
        protected global::System.Web.UI.WebControls.TextBox txtRemark2;
        protected global::System.Web.UI.WebControls.Label Label14;
        protected global::System.Web.UI.WebControls.Label Label15;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Label lblDays;
        protected global::System.Web.UI.WebControls.GridView gvWorkingCode;

        public new N_PAYITEM Master
        {
            get
            {
                return (N_PAYITEM)base.Master;
            }
        }
    }
}
