namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI {
    
    
    public partial class IRAS_VOL {
        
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
        /// hfDeleteRowID control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDeleteRowID;
        
        /// <summary>
        /// TokenValue control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        
        /// <summary>
        /// btnSave control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnSave;
        
        /// <summary>
        /// btnRowDelete control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnRowDelete;
        
        /// <summary>
        /// btnGenerate control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        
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
        /// lblCompanyCode control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblCompanyCode;
        
        /// <summary>
        /// ddlCompanyCodeByRcbNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;
        
        /// <summary>
        /// Label2 control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label Label2;
        
        /// <summary>
        /// ddlEmployee control.
        /// </summary>
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        
        /// <summary>
        /// chkOnlyVoluntary control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkOnlyVoluntary;

        /// <summary>
        /// gvTDetail control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvTDetail;
    }
}
