namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_ValueInKind2014
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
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
        protected global::System.Web.UI.WebControls.RadioButtonList rdoIrasAddress;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_FROM;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_TO;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_EMP_SHARE;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_DAY;
        protected global::System.Web.UI.WebControls.TextBox txtAVRentPaindbyEmployer;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.TextBox txtADDR1;
        protected global::System.Web.UI.WebControls.TextBox txtAvPremisesForPeriodProvide;
        protected global::System.Web.UI.WebControls.TextBox txtADDR2;
        protected global::System.Web.UI.WebControls.TextBox txtTOT_OF_FURNITURE;
        protected global::System.Web.UI.WebControls.TextBox txtADDR3;
        protected global::System.Web.UI.WebControls.TextBox txtRentPaidByEmp;
        protected global::System.Web.UI.WebControls.TextBox txtPOSTAL;
        protected global::System.Web.UI.WebControls.CheckBox chkIsAddress;
        protected global::System.Web.UI.WebControls.TextBox txtRentPaidEmpe;
        protected global::System.Web.UI.WebControls.DropDownList ddlTypeofFurnished;
        protected global::System.Web.UI.WebControls.TextBox txtTaxableValue;
        protected global::System.Web.UI.WebControls.Button btnCalculate;
        protected global::System.Web.UI.WebControls.TextBox txtPUBLICUTILITIES;
        protected global::System.Web.UI.WebControls.TextBox txtTEL;
        protected global::System.Web.UI.WebControls.TextBox txtPAGER;
        protected global::System.Web.UI.WebControls.TextBox txtSUITCASE;
        protected global::System.Web.UI.WebControls.TextBox txtGOLFBAG;
        protected global::System.Web.UI.WebControls.TextBox txtCAMERA;
        protected global::System.Web.UI.WebControls.TextBox txtSERVANT;
        protected global::System.Web.UI.WebControls.TextBox txtDRIVER;
        protected global::System.Web.UI.WebControls.TextBox txtUPKEEP;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCalendarDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsDataChanged;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
