namespace Lorrerex.Solution.Iras.Web.m
{


    public partial class View
    {

        /// <summary>
        /// hidId control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hidId;

        /// <summary>
        /// btnAction control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnAction;

        /// <summary>
        /// lblPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPassword;

        /// <summary>
        /// txtPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        /// <summary>
        /// lblPeriod control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPeriod;

        /// <summary>
        /// ddlYear control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        /// <summary>
        /// lblType control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblType;

        /// <summary>
        /// ddlType control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
    }
}
