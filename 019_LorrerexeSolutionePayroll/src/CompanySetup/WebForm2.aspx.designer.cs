namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class WebForm2
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
        protected global::System.Web.UI.WebControls.ValidationSummary vsAlloDeduc;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnEditStatutoryCode;
        protected global::System.Web.UI.WebControls.Label lblCompanySetupMesage;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfCompanyCode;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator ReqValContactPerson_SpecialChars;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.TextBox txtCompRegistration;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupTelNo;
        protected global::System.Web.UI.WebControls.TextBox txtCompSetupTexExt;
        protected global::System.Web.UI.WebControls.TextBox txtAddress1;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupFaxNo;
        protected global::System.Web.UI.WebControls.TextBox txtAddress2;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtAddress3;
        protected global::System.Web.UI.WebControls.TextBox txtHomePageUrl;
        protected global::System.Web.UI.WebControls.TextBox txtPostalCode;
        protected global::System.Web.UI.WebControls.FileUpload uploaderCompanyLogo;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblPrefix;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoPrefix;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoSequence;
        protected global::System.Web.UI.WebControls.Image imgCompanyLogo;
        protected global::System.Web.UI.WebControls.Button btnDeletePhoto;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtContactName;
        protected global::System.Web.UI.WebControls.TextBox txtNric;
        protected global::System.Web.UI.WebControls.DropDownList ddlDesignation;
        protected global::System.Web.UI.WebControls.TextBox txtTelNo;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtFaxNo;
    }
}
