using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The jQuery UI dialogs the setup and payroll pages open: the saved/updated/deleted message box,
    /// the confirm and alert dialogs their scripts call (myConfirm, myAlert), the validation dialog,
    /// the div dialogs opened from a button and the pop-up windows.
    /// </summary>
    public partial class EPayrollBasePage
    {
        public enum MsgBoxMessageType
        {
            Save,
            Update,
            Delete,
            Nochange,
        }

        public enum JQueryUIEffectShow
        {
            None,
            fade,
            highlight,
            blind,
            clip,
            drop,
            explode,
            fadeIn,
            fold,
            scale,
            slideDown,
        }

        public enum JQueryUIEffectHide
        {
            None,
            fade,
            blind,
            clip,
            drop,
            explode,
            fadeOut,
            fold,
            puff,
            scale,
            slideUp,
        }

        /// <summary>
        /// The message box of a done save, update or delete, with the page's title. The pages call it only once the
        /// record is written, passing true or false alike (the employee master's tabs pass false), so the flag
        /// does not choose the message.
        /// </summary>
        public void JqueryMsgBox(Page page, bool bSuccess, MsgBoxMessageType MessageType, string Title, bool showConsole = false)
        {
            JqueryMsgBox(page, true, RecordMessage(MessageType, true), Title, showConsole);
        }

        /// <summary>
        /// The done or not-done message of a save, update or delete.
        /// </summary>
        private static string RecordMessage(MsgBoxMessageType MessageType, bool bSuccess)
        {
            switch (MessageType)
            {
                case MsgBoxMessageType.Save: return bSuccess ? "Record saved successfully." : "Record could not be saved.";
                case MsgBoxMessageType.Update: return bSuccess ? "Record updated successfully." : "Record could not be updated.";
                case MsgBoxMessageType.Nochange: return "No changes were made.";
                default: return bSuccess ? "Record deleted successfully." : "Record could not be deleted.";
            }
        }

        public void JqueryMsgBox(Page page, bool bSuccess, string CustomMessage, string Title, bool showConsole = false)
        {
            RegisterDialog(page, bSuccess ? MessageIcon.Success : MessageIcon.Error, CustomMessage, Title, 400, showConsole);
        }

        private void RegisterDialog(Page page, MessageIcon IconType, string CustomMessage, string Title, int width, bool showConsole)
        {
            string imgClass = IconType.ToString().ToLower() + "Img";
            CustomMessage = System.Text.RegularExpressions.Regex.Replace(CustomMessage ?? string.Empty, @"\r\n?|\n", "<br>").Replace("'", @"\'");
            Title = (Title ?? IconType.ToString()).Replace("'", @"\'");
            string cstext = "$(document).ready(function() {" +
                " $('<div style=\"padding-top:10px !important; padding-left:10px !important;\"></div>').dialog({" +
                " autoOpen: true, minWidth: " + width + ", show: 'fade', hide: 'fade', resizable: false, modal: true," +
                " open: function(event, ui){ $(this).dialog('option', 'title', '" + Title + "');" +
                " $(this).append('<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span>');" +
                " $(this).append('<span class=\"msgbox-text\">" + CustomMessage + "</span>'); }," +
                " close: function(event, ui){$('body').css('overflow','auto'); }," +
                " buttons: {\"OK\": function () {$(this).dialog(\"close\"); return false;}} });});";
            if (showConsole)
                cstext += "console.log('" + CustomMessage + "');";
            RegisterScriptBlock(page, "epayroll_message_box_" + IconType, cstext);
        }

        /// <summary>
        /// Defines myConfirm(dialogText, okFunc, cancelFunc, dialogTitle, dialogwidth) for the page's scripts:
        /// a modal dialog with OK and Cancel; okFunc returning false keeps it open.
        /// </summary>
        public void JqueryConfirmDialog(int DialogWidth = 350)
        {
            RegisterConfirm(MessageIcon.Info, DialogWidth, "OK", "Cancel");
        }

        public void JqueryConfirmDialog(string OkText, string CancelText)
        {
            RegisterConfirm(MessageIcon.Info, 350, OkText, CancelText);
        }

        public void JqueryConfirmDialog(MessageIcon IconType, int DialogWidth)
        {
            RegisterConfirm(IconType, DialogWidth, "OK", "Cancel");
        }

        private void RegisterConfirm(MessageIcon IconType, int DialogWidth, string OkText, string CancelText)
        {
            string imgClass = IconType == MessageIcon.Info ? "helpImg" : IconType.ToString().ToLower() + "Img";
            StringBuilder strImg = new StringBuilder();
            strImg.Append("function myConfirm(dialogText, okFunc, cancelFunc, dialogTitle, dialogwidth) {");
            strImg.Append("if (dialogwidth == 0 || dialogwidth == '' || dialogwidth == null) dialogwidth = " + DialogWidth + ";");
            strImg.Append("$('<div style=\\'padding: 10px; max-width:' + dialogwidth + 'px; word-wrap: break-word;\\'>");
            strImg.Append("<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span><span style=\"position:absolute; margin-top:10px !important;\">' + dialogText + '</span></div>').dialog({");
            strImg.Append("draggable: false, modal: true, resizable: false, width: dialogwidth, title: dialogTitle || 'Confirm', minHeight: 85,");
            strImg.Append("open: function(event, ui){$(this).parent().appendTo($(\"form:first\")); $('body').css('overflow','auto'); },");
            strImg.Append("close: function(){$('body').css('overflow','auto'); }, ");
            strImg.Append("buttons: [{ text: '" + OkText + "', click: function () {");
            strImg.Append("if (typeof (okFunc) == 'function') { var isvalid = okFunc(); if (isvalid == false) return false; }");
            strImg.Append("$(this).dialog('destroy'); }}, { text: '" + CancelText + "', click: function () {");
            strImg.Append("if (typeof (cancelFunc) == 'function') { setTimeout(cancelFunc, 50); }");
            strImg.Append("$(this).dialog('destroy'); }}]");
            strImg.Append("});}");
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "key_confirm", strImg.ToString(), true);
        }

        /// <summary>
        /// Defines the script function FunctionName(dialogText, dialogTitle, okFunc) (myAlert when none is given):
        /// a modal dialog with the icon and an OK button.
        /// </summary>
        public void JqueryAlertBox(MessageIcon IconType, string FunctionName = null)
        {
            if (string.IsNullOrEmpty(FunctionName))
                FunctionName = "myAlert";
            string imgClass = IconType.ToString().ToLower() + "Img";
            StringBuilder strImg = new StringBuilder();
            strImg.Append("function " + FunctionName + "(dialogText, dialogTitle, okFunc) {");
            strImg.Append("$('<div style=\\'padding: 10px; max-width:400px; word-wrap: break-word;\\'>");
            strImg.Append("<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span><span style=\"position:absolute; margin-top:10px !important;\">' + dialogText + '</span></div>').dialog({");
            strImg.Append("draggable: false, modal: true, resizable: false, width: 400, title: dialogTitle || '" + IconType + "', minHeight: 85,");
            strImg.Append("close: function(){$('body').css('overflow','auto'); }, ");
            strImg.Append("buttons: { OK: function () { $(this).dialog('destroy'); if (typeof (okFunc) == 'function') okFunc(); } }");
            strImg.Append("});}");
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "key_alert_" + FunctionName, strImg.ToString(), true);
        }

        /// <summary>
        /// Defines ValidationDialog(dialogText, dialogTitle) for the page's scripts: the list of what failed
        /// validation, in a dialog DialogWidth wide (modal unless bModal is false).
        /// </summary>
        public void LoadValidationDialog(int DialogWidth, bool bModal = true)
        {
            StringBuilder strImg = new StringBuilder();
            strImg.Append("function ValidationDialog(dialogText, dialogTitle) {");
            strImg.Append("$('<div style=\\'padding: 10px; word-wrap: break-word;\\'>");
            strImg.Append("<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"warningImg\"></span><span class=\"msgbox-text\">' + dialogText + '</span></div>').dialog({");
            strImg.Append("draggable: false, modal: " + (bModal ? "true" : "false") + ", resizable: false, width: " + DialogWidth + ", title: dialogTitle || 'Validation', minHeight: 85,");
            strImg.Append("close: function(){$('body').css('overflow','auto'); }, ");
            strImg.Append("buttons: { OK: function () { $(this).dialog('destroy'); } }");
            strImg.Append("});}");
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "key_validation", strImg.ToString(), true);
        }

        /// <summary>
        /// The validation dialog of LoadValidationDialog for long lists of messages: its text
        /// scrolls inside a box of fixed height.
        /// </summary>
        public void LoadValidationDialogWithVerticalScroll(int DialogWidth, bool bModal = true)
        {
            StringBuilder strImg = new StringBuilder();
            strImg.Append("function ValidationDialog(dialogText, dialogTitle) {");
            strImg.Append("$('<div style=\\'padding: 10px; word-wrap: break-word; max-height: 300px; overflow-y: auto;\\'>");
            strImg.Append("<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"warningImg\"></span><span class=\"msgbox-text\">' + dialogText + '</span></div>').dialog({");
            strImg.Append("draggable: false, modal: " + (bModal ? "true" : "false") + ", resizable: false, width: " + DialogWidth + ", title: dialogTitle || 'Validation', minHeight: 85,");
            strImg.Append("close: function(){$('body').css('overflow','auto'); }, ");
            strImg.Append("buttons: { OK: function () { $(this).dialog('destroy'); } }");
            strImg.Append("});}");
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "key_validation", strImg.ToString(), true);
        }

        /// <summary>
        /// Makes the div DivID a jQuery UI dialog that the button ButtonID opens (the click does not post back);
        /// with an iframe, the iframe loads Url when the dialog opens.
        /// </summary>
        public void JQueryDialog(string DivID, string ButtonID, string Title, int Width, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, string IFrameID, string Url)
        {
            RegisterDivDialog(DivID, ButtonID, Title, Width, bResizable, bModal, EffectShow, EffectHide, true, "$('#" + IFrameID + "').attr('src', '" + Url + "');");
        }

        /// <summary>
        /// As above; the employee pages pass last whether their long section shows, which the dialog does not use.
        /// </summary>
        public void JQueryDialog(string DivID, string ButtonID, string Title, int Width, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, string IFrameID, string Url, bool bLongPage)
        {
            JQueryDialog(DivID, ButtonID, Title, Width, bResizable, bModal, EffectShow, EffectHide, IFrameID, Url);
        }

        /// <summary>
        /// A dialog (as JQueryDialog) whose content scrolls when it is higher than the window.
        /// </summary>
        public void JQueryDialogWithOverFlow(string DivID, string ButtonID, string Title, int Width, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, bool bPostBack, bool bLongPage)
        {
            RegisterDivDialog(DivID, ButtonID, Title, Width, bResizable, bModal, EffectShow, EffectHide, !bPostBack, "$(this).css({ 'max-height': $(window).height() - 100, 'overflow': 'auto' });");
        }

        public void JQueryDialog(string DivID, string ButtonID, string Title, int Width, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, bool bPostBack = false)
        {
            RegisterDivDialog(DivID, ButtonID, Title, Width, bResizable, bModal, EffectShow, EffectHide, !bPostBack, string.Empty);
        }

        private void RegisterDivDialog(string DivID, string ButtonID, string Title, int Width, bool bResizable, bool bModal, JQueryUIEffectShow EffectShow, JQueryUIEffectHide EffectHide, bool bCancelPostBack, string OnOpen)
        {
            string cstext = "$(document).ready(function() {" +
                "$('#" + DivID + "').dialog({ autoOpen: false, width: " + Width + ", resizable: " + (bResizable ? "true" : "false") + ", modal: " + (bModal ? "true" : "false") + "," +
                " title: '" + Title.Replace("'", @"\'") + "'," +
                (EffectShow != JQueryUIEffectShow.None ? " show: '" + EffectShow + "'," : "") +
                (EffectHide != JQueryUIEffectHide.None ? " hide: '" + EffectHide + "'," : "") +
                " open: function(event, ui){ $(this).parent().appendTo($(\"form:first\")); " + OnOpen + " } });" +
                "$('[id$=" + ButtonID + "]').click(function() { $('#" + DivID + "').dialog('open');" + (bCancelPostBack ? " return false;" : "") + " });" +
                "});";
            ScriptManager.RegisterStartupScript(this, this.GetType(), "key_dialog_" + DivID, cstext, true);
        }

        /// <summary>
        /// Opens Url in a pop-up window iWidth by iHeight (centred on the screen unless bCenter is false).
        /// </summary>
        public void ShowDialogPopup(Page page, string Url, bool bMoveable, bool bCenter = true, bool bModaless = true, bool bSetModalDialogVariable = true, bool bSafeRefresh = false, int iWidth = 800, int iHeight = 600)
        {
            string features = "width=" + iWidth + ",height=" + iHeight + ",resizable=" + (bMoveable ? "1" : "0") + ",scrollbars=1,status=1";
            string cstext = "var w = window.open('" + Url + "', '_blank', '" + features + "'" +
                (bCenter ? " + ',left=' + ((screen.width - " + iWidth + ") / 2) + ',top=' + ((screen.height - " + iHeight + ") / 2)" : "") + ");" +
                (bSetModalDialogVariable ? " window.modalDialog = w;" : "") + " if (w) w.focus();";
            ScriptManager.RegisterStartupScript(page, this.GetType(), "key_popup", cstext, true);
        }

        public void ShowDialogPopup(Page page, string Url, string WindowProperties)
        {
            string cstext = "var w = window.open('" + Url + "', '_blank', '" + WindowProperties + "'); if (w) w.focus();";
            ScriptManager.RegisterStartupScript(page, this.GetType(), "key_popup", cstext, true);
        }
        /// <summary>
        /// Blocks the page while it posts back: on submit, the div DivID is covered by a modal dialog
        /// titled Title with the message.
        /// </summary>
        public void BlockUI(string DivID, string Message, string Title)
        {
            string cstext = "$(document).ready(function() { $('form:first').submit(function() {" +
                " $('<div style=\'padding: 10px;\'><span class=\"msgbox-text\">" + Message.Replace("'", @"\'") + "</span></div>').dialog({" +
                " modal: true, resizable: false, draggable: false, closeOnEscape: false, title: '" + Title.Replace("'", @"\'") + "'," +
                " position: { my: 'center', at: 'center', of: $('#" + DivID + "').length ? $('#" + DivID + "') : window }," +
                " open: function() { $(this).parent().find('.ui-dialog-titlebar-close').hide(); } }); }); });";
            ScriptManager.RegisterStartupScript(this, this.GetType(), "key_blockui_" + DivID, cstext, true);
        }

        /// <summary>
        /// Whether the uploaded file's leading bytes match its extension (the extension alone can be
        /// had by renaming a file): OLE2 for .xls/.doc, zip for .xlsx/.docx/.zip, and the image and PDF
        /// signatures; text files (.csv/.txt) have none to check.
        /// </summary>
        public bool ValidateUploadedFileHeader(FileUpload Upload, string Extension)
        {
            return Upload != null && ValidateUploadedFileHeader(Upload.PostedFile, Extension);
        }

        public bool ValidateUploadedFileHeader(HttpPostedFile PostedFile, string Extension)
        {
            if (PostedFile == null || PostedFile.InputStream == null)
                return false;
            string ext = (Extension ?? string.Empty).Trim().TrimStart('.').ToLower();
            byte[][] signatures;
            switch (ext)
            {
                case "xls": case "doc": case "ppt": case "msg":
                    signatures = new[] { new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 } }; break;
                case "xlsx": case "docx": case "pptx": case "zip":
                    signatures = new[] { new byte[] { 0x50, 0x4B, 0x03, 0x04 } }; break;
                case "pdf": signatures = new[] { new byte[] { 0x25, 0x50, 0x44, 0x46 } }; break;
                case "png": signatures = new[] { new byte[] { 0x89, 0x50, 0x4E, 0x47 } }; break;
                case "jpg": case "jpeg": signatures = new[] { new byte[] { 0xFF, 0xD8, 0xFF } }; break;
                case "gif": signatures = new[] { new byte[] { 0x47, 0x49, 0x46, 0x38 } }; break;
                case "bmp": signatures = new[] { new byte[] { 0x42, 0x4D } }; break;
                case "tif": case "tiff": signatures = new[] { new byte[] { 0x49, 0x49, 0x2A, 0x00 }, new byte[] { 0x4D, 0x4D, 0x00, 0x2A } }; break;
                case "csv": case "txt": return true;
                default: return false;
            }
            Stream stream = PostedFile.InputStream;
            long position = stream.CanSeek ? stream.Position : 0;
            byte[] header = new byte[8];
            if (stream.CanSeek) stream.Position = 0;
            int read = stream.Read(header, 0, header.Length);
            if (stream.CanSeek) stream.Position = position;
            foreach (byte[] signature in signatures)
            {
                if (read < signature.Length) continue;
                bool match = true;
                for (int i = 0; i < signature.Length && match; i++)
                    match = header[i] == signature[i];
                if (match) return true;
            }
            return false;
        }
        /// <summary>
        /// When set, the browser asks before leaving the page once an input on it has changed
        /// (a submit of the page's own form does not ask).
        /// </summary>
        public bool CheckForDataChanges
        {
            get { return ViewState["CheckForDataChanges"] != null && (bool)ViewState["CheckForDataChanges"]; }
            set { ViewState["CheckForDataChanges"] = value; }
        }

        /// <summary>
        /// The ids of the controls (buttons, links, lists) whose click or change leaves the page
        /// without asking, e.g. New, Save, Delete and Cancel.
        /// </summary>
        public string[] BypassPromptIds
        {
            get { return ViewState["BypassPromptIds"] as string[]; }
            set { ViewState["BypassPromptIds"] = value; }
        }

        /// <summary>
        /// The ids of the inputs whose change does not count as unsaved data (e.g. lists that only
        /// recalculate another field).
        /// </summary>
        public string[] SkipDataCheckIds
        {
            get { return ViewState["SkipDataCheckIds"] as string[]; }
            set { ViewState["SkipDataCheckIds"] = value; }
        }

        /// <summary>
        /// The page's title in the browser (set on the first load).
        /// </summary>
        public string PageTitle
        {
            get { return ViewState["PageTitle"] as string; }
            set { ViewState["PageTitle"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!string.IsNullOrEmpty(PageTitle))
                Title = PageTitle;
            if (CheckForDataChanges)
            {
                StringBuilder bypass = new StringBuilder();
                if (BypassPromptIds != null)
                    foreach (string id in BypassPromptIds)
                        bypass.Append(" $('[id$=\"" + id + "\"]').on('click change', function() { dataChanged = false; });");
                StringBuilder skip = new StringBuilder();
                if (SkipDataCheckIds != null)
                    foreach (string id in SkipDataCheckIds)
                        skip.Append(".not('[id$=\"" + id + "\"]')");
                string cstext = "$(document).ready(function() { var dataChanged = false;" +
                    " $(':input')" + skip.ToString() + ".on('change', function() { dataChanged = true; });" +
                    bypass.ToString() +
                    " $('form:first').on('submit', function() { dataChanged = false; });" +
                    " window.onbeforeunload = function() { if (dataChanged) return 'The changes on this page are not saved.'; }; });";
                ScriptManager.RegisterStartupScript(this, this.GetType(), "key_check_data_changes", cstext, true);
            }
        }
    }
}
