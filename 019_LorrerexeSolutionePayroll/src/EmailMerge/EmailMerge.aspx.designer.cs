// The page's controls (its markup is missing): the fields the designer would declare, of the types the
// mail merge page beside it declares under the same ids, or that the page's calls on them name.
namespace Lorrerex.eSolution.ePayroll.EmailMerge {
    
    
    public partial class EmailMerge {
        
        /// <summary>
        /// FileSave control.
        /// </summary>
        protected global::System.Web.UI.WebControls.FileUpload FileSave;
        
        /// <summary>
        /// FlexCelAspViewer1 control.
        /// </summary>
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        
        /// <summary>
        /// HiddenFieldEmployee control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldEmployee;
        
        /// <summary>
        /// ModalPopupExtenderReport control.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderReport;
        
        /// <summary>
        /// btnNextEmployee control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnNextEmployee;
        
        /// <summary>
        /// btnPrivious control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnPrivious;
        
        /// <summary>
        /// chkTerminateStuff control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkTerminateStuff;
        
        /// <summary>
        /// ddlMergeFile control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlMergeFile;
        
        /// <summary>
        /// ddlRptName control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlRptName;
        
        /// <summary>
        /// linkbtnDelete control.
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton linkbtnDelete;
        
        /// <summary>
        /// txtDescr control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtDescr;
    }
}
