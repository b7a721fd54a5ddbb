namespace Lorrerex.eSolution.ePayroll.PayrollSetup {
    
    
    public partial class ucAdhocQueryLargeEmployee {
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// ScriptManager1 control.
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        
        /// <summary>
        /// updatepanel control.
        /// </summary>
        protected global::System.Web.UI.UpdatePanel updatepanel;
        
        /// <summary>
        /// hfSelectedEmpNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfSelectedEmpNo;
        
        /// <summary>
        /// pnlForm control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        
        /// <summary>
        /// divContainer control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divContainer;
        
        /// <summary>
        /// divHeader control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHeader;
        
        /// <summary>
        /// lblTitle control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTitle;
        
        /// <summary>
        /// ddlSearchCriterier control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchCriterier;
        
        /// <summary>
        /// lblQuery control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblQuery;
        
        /// <summary>
        /// txtSearchCriterier control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtSearchCriterier;
        
        /// <summary>
        /// btnSearch control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnSearch;
        
        /// <summary>
        /// btnUseQuery control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnUseQuery;
        
        /// <summary>
        /// checkedRetrieveSelected control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox checkedRetrieveSelected;
        
        /// <summary>
        /// col3 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col3;
        
        /// <summary>
        /// col1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col1;
        
        /// <summary>
        /// col2 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col2;
        
        /// <summary>
        /// chkBxHeader control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkBxHeader;
        
        /// <summary>
        /// lblCol1 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblCol1;
        
        /// <summary>
        /// lblCol2 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblCol2;
        
        /// <summary>
        /// divAdhocQuery control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAdhocQuery;
        
        /// <summary>
        /// grdSearch control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView grdSearch;
        
        /// <summary>
        /// lblCompanySelected control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblCompanySelected;
        
        /// <summary>
        /// chkApplyExclusive control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkApplyExclusive;
        
        /// <summary>
        /// lblTotalCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        
        /// <summary>
        /// lblPageSize control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        
        /// <summary>
        /// ddlPageSize control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        
        /// <summary>
        /// btnFirst control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnFirst;
        
        /// <summary>
        /// btnPrevious control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        
        /// <summary>
        /// ddlPages control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        
        /// <summary>
        /// lblPageCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        
        /// <summary>
        /// btnNext control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnNext;
        
        /// <summary>
        /// btnLast control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnLast;
        
        /// <summary>
        /// hidBtnId control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidBtnId;
        
        /// <summary>
        /// hidColumnName control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidColumnName;
    }
}
