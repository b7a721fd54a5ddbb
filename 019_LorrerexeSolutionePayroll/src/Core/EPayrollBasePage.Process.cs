using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The pay-run pages' question before they go on (process, payroll transfer): a modal dialog
    /// with the warning and Yes/No. Yes marks the page's hfSkipApproval field "1" (the pages then
    /// skip the employees the message names instead of stopping) and posts the page back; No
    /// only closes the dialog.
    /// </summary>
    public partial class EPayrollBasePage
    {
        public void ConfirmationBoxForProcessPayroll(Page page, MessageIcon IconType, string CustomMessage, int width, bool showConsole)
        {
            string imgClass = IconType.ToString().ToLower() + "Img";
            CustomMessage = (CustomMessage ?? string.Empty).Replace("'", @"\'");
            string cstext = "$(document).ready(function() {" +
                " $('<div style=\"padding-top:10px !important; padding-left:10px !important;\"></div>').dialog({" +
                " autoOpen: true, minWidth: " + width + ", resizable: false, modal: true," +
                " open: function(event, ui){ $(this).dialog('option', 'title', '" + IconType + "');" +
                " $(this).append('<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span>');" +
                " $(this).append('<span class=\"msgbox-text\">" + CustomMessage + "</span>'); }," +
                " close: function(event, ui){$('body').css('overflow','auto'); }," +
                " buttons: {\"Yes\": function () { $('[id$=hfSkipApproval]').val('1'); $(this).dialog('destroy'); $('form:first').submit(); }," +
                " \"No\": function () { $(this).dialog('destroy'); }} });});";
            if (showConsole)
                cstext += "console.log('" + CustomMessage + "');";
            ScriptManager.RegisterClientScriptBlock(page, this.GetType(), "epayroll_confirm_process_" + IconType, cstext, true);
        }
    }
}
