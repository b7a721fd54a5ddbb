namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI {
    
    
    public partial class IRAS_ShareOption {
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// ScriptManager1 control.
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        
        /// <summary>
        /// UpdatePanel1 control.
        /// </summary>
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        
        /// <summary>
        /// inputQuery control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden inputQuery;
        
        /// <summary>
        /// vsSum control.
        /// </summary>
        protected global::System.Web.UI.WebControls.ValidationSummary vsSum;
        
        /// <summary>
        /// CustomValidator control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator;
        
        /// <summary>
        /// css3menu1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        
        /// <summary>
        /// btnFirst control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnFirst;
        
        /// <summary>
        /// btnPrevious control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        
        /// <summary>
        /// btnNext control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnNext;
        
        /// <summary>
        /// btnLast control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnLast;
        
        /// <summary>
        /// lbAdd control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button lbAdd;
        
        /// <summary>
        /// btnNew control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnNew;
        
        /// <summary>
        /// btnSave control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnSave;
        
        /// <summary>
        /// btnDelete control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnDelete;
        
        /// <summary>
        /// lbDel control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button lbDel;
        
        /// <summary>
        /// btnCancel control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnCancel;
        
        /// <summary>
        /// lblRecordType control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblRecordType;
        
        /// <summary>
        /// lblSelectedCompany control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
        
        /// <summary>
        /// closeA8B control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeA8B;
        
        /// <summary>
        /// Label1 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label1;
        
        /// <summary>
        /// ddlEmployee control.
        /// </summary>
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        
        /// <summary>
        /// chkIsPopuplateRCBNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkIsPopuplateRCBNo;
        
        /// <summary>
        /// SecPageNo control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTableCell SecPageNo;
        
        /// <summary>
        /// btnFirstNPO control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnFirstNPO;
        
        /// <summary>
        /// btnPreviousNPO control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnPreviousNPO;
        
        /// <summary>
        /// ddlNextPageNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlNextPageNo;
        
        /// <summary>
        /// btnNextNPO control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnNextNPO;
        
        /// <summary>
        /// btnLastNPO control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnLastNPO;
        
        /// <summary>
        /// lblTotalCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        
        /// <summary>
        /// rdoSelect control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RadioButtonList rdoSelect;
        
        /// <summary>
        /// pnl1 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel pnl1;
        
        /// <summary>
        /// divCodeSetupDetail control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        
        /// <summary>
        /// gvEmpSO control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvEmpSO;
        
        /// <summary>
        /// hfID control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        
        /// <summary>
        /// pnl5 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel pnl5;
        
        /// <summary>
        /// Div5 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div5;
        
        /// <summary>
        /// txtIncNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtIncNo;
        
        /// <summary>
        /// txtRemark1 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtRemark1;
        
        /// <summary>
        /// txtRemark2 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtRemark2;
    }
}
