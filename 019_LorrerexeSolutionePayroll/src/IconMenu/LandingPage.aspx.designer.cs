// The page's controls (its markup is missing): the fields the designer would declare, of the types the
// icon menu pages beside it declare under the same ids; the processed grid and the three activity lists
// are bound to data tables (DataSource/DataBind) as a GridView and Repeaters.
namespace Lorrerex.eSolution.ePayroll.IconMenu {
    
    
    public partial class LandingPage {
        
        /// <summary>
        /// ModalPopupExtender1 control.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        
        /// <summary>
        /// gvProcessed control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvProcessed;
        
        /// <summary>
        /// hfIsRunScript control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfIsRunScript;
        
        /// <summary>
        /// lblAvailableCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblAvailableCount;
        
        /// <summary>
        /// lblCompanySelected control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblCompanySelected;
        
        /// <summary>
        /// lblEPayrollVersion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblEPayrollVersion;
        
        /// <summary>
        /// lblEmail control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblEmail;
        
        /// <summary>
        /// lblEmpNo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        
        /// <summary>
        /// lblGreeting control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblGreeting;
        
        /// <summary>
        /// lblHideWage control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblHideWage;
        
        /// <summary>
        /// lblHired control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblHired;
        
        /// <summary>
        /// lblIncomeTaxVersion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblIncomeTaxVersion;
        
        /// <summary>
        /// lblLastAction control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblLastAction;
        
        /// <summary>
        /// lblPasswordExpired control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPasswordExpired;
        
        /// <summary>
        /// lblPayrollEngineVersion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPayrollEngineVersion;
        
        /// <summary>
        /// lblPhone control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPhone;
        
        /// <summary>
        /// lblQuerySelected control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblQuerySelected;
        
        /// <summary>
        /// lblSubscribedCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblSubscribedCount;
        
        /// <summary>
        /// lblTerminate control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTerminate;
        
        /// <summary>
        /// lblTotalHeadCount control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTotalHeadCount;
        
        /// <summary>
        /// lblUserAcess control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblUserAcess;
        
        /// <summary>
        /// pbProcessStatus control.
        /// </summary>
        protected global::EO.Web.ProgressBar pbProcessStatus;
        
        /// <summary>
        /// rptSystem control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater rptSystem;
        
        /// <summary>
        /// rptThisMonth control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater rptThisMonth;
        
        /// <summary>
        /// rptToday control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater rptToday;
        
        /// <summary>
        /// txtStatus control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
