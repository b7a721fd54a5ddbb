using System;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The message box of the report and setup pages for a save, update or delete.
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// The saved/updated/deleted message in the message box: the done message with the Success
        /// icon, the not-done message with any other.
        /// </summary>
        public void MsgBoxPayroll(Page page, MessageIcon IconType, MsgBoxMessageType MessageType, bool showConsole = false)
        {
            bool bSuccess = IconType == MessageIcon.Success;
            string CustomMessage;
            switch (MessageType)
            {
                case MsgBoxMessageType.Save: CustomMessage = bSuccess ? "Record saved successfully." : "Record could not be saved."; break;
                case MsgBoxMessageType.Update: CustomMessage = bSuccess ? "Record updated successfully." : "Record could not be updated."; break;
                default: CustomMessage = bSuccess ? "Record deleted successfully." : "Record could not be deleted."; break;
            }
            MsgBoxPayroll(page, IconType, CustomMessage, showConsole);
        }
    }
}
