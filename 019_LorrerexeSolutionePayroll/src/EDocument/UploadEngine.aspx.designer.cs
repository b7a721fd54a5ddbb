namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class UploadEngine
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.FileUpload fileUpload;

        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
    }
}
