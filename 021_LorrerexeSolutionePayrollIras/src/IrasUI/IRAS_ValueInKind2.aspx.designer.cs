namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ValueInKind2
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfID;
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
        protected global::System.Web.UI.WebControls.Label lblRecordType;
        protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIras;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIr21;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblIrasAddress;
        protected global::System.Web.UI.WebControls.DropDownList ddlIrasAddress;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_FROM;
        protected global::System.Web.UI.WebControls.TextBox txtOCCP_TO;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_EMP_SHARE;
        protected global::System.Web.UI.WebControls.TextBox txtNO_OF_DAY;
        protected global::System.Web.UI.WebControls.TextBox txtAVRentPaindbyEmployer;
        protected global::System.Web.UI.WebControls.TextBox txtADDR1;
        protected global::System.Web.UI.WebControls.TextBox txtAvPremisesForPeriodProvide;
        protected global::System.Web.UI.WebControls.TextBox txtADDR2;
        protected global::System.Web.UI.WebControls.TextBox txtTOT_OF_FURNITURE;
        protected global::System.Web.UI.WebControls.TextBox txtADDR3;
        protected global::System.Web.UI.WebControls.TextBox txtRentPaidIncludeRental;
        protected global::System.Web.UI.WebControls.TextBox txtPOSTAL;
        protected global::System.Web.UI.WebControls.CheckBox chkIsAddress;
        protected global::System.Web.UI.WebControls.TextBox txtTaxableValue;
        protected global::System.Web.UI.WebControls.DropDownList ddlTypeofFurnished;
        protected global::System.Web.UI.WebControls.TextBox txtRentPaidByEmp;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnCalculate;
        protected global::System.Web.UI.WebControls.CheckBox chkOverwrite;
        protected global::System.Web.UI.WebControls.TextBox txtRESIDENCE_VALUE;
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
