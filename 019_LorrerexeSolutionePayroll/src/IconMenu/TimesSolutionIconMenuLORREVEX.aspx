<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TimesSolutionIconMenuLORREVEX.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.TimesSolutionIconMenuLORREVEX" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>TimesSolutionIconMenuLORREVEX</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnChangeOk" runat="server" Text="btnChangeOk" OnClick="btnChangeOk_Click" />
        <asp:Button ID="btnChangeCancel" runat="server" Text="btnChangeCancel" OnClick="btnChangeCancel_Click" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <asp:HiddenField ID="hfAutoPrompt" runat="server" />
        <asp:HiddenField ID="hfIsRunScript" runat="server" />
        <a id="href_detail" runat="server">href_detail</a>
        <div id="span_detail" runat="server"></div>
        <a id="href_career" runat="server">href_career</a>
        <div id="span_career" runat="server"></div>
        <a id="href_bank" runat="server">href_bank</a>
        <div id="span_bank" runat="server"></div>
        <a id="href_employment" runat="server">href_employment</a>
        <div id="span_employment" runat="server"></div>
        <a id="href_address" runat="server">href_address</a>
        <div id="span_address" runat="server"></div>
        <a id="href_leavebenefit" runat="server">href_leavebenefit</a>
        <div id="span_leavebenefit" runat="server"></div>
        <a id="href_calendar" runat="server">href_calendar</a>
        <div id="span_calendar" runat="server"></div>
        <a id="href_misc" runat="server">href_misc</a>
        <div id="span_misc" runat="server"></div>
        <a id="href_freefield" runat="server">href_freefield</a>
        <div id="span_freefeild" runat="server"></div>
        <a id="href_exitrecord" runat="server">href_exitrecord</a>
        <div id="span_exitrecords" runat="server"></div>
        <a id="href_epayroll" runat="server">href_epayroll</a>
        <div id="span_epayroll" runat="server"></div>
        <a id="href_statutory" runat="server">href_statutory</a>
        <div id="span_statutory" runat="server"></div>
        <a id="href_allowance" runat="server">href_allowance</a>
        <div id="span_allowance" runat="server"></div>
        <div id="liThriftAndLoan" runat="server"></div>
        <a id="href_thrift" runat="server">href_thrift</a>
        <div id="span_thriftloan" runat="server"></div>
        <a id="href_stoppayment" runat="server">href_stoppayment</a>
        <div id="span_stoppayment" runat="server"></div>
        <a id="href_changepassword" runat="server">href_changepassword</a>
        <div id="span_changepassword" runat="server"></div>
        <a id="href_edocument" runat="server">href_edocument</a>
        <div id="span_edocument" runat="server"></div>
        <div id="span1" runat="server"></div>
        <asp:GridView ID="gvVersion" runat="server" />
        <asp:Label ID="lblSupportEmail" runat="server" />
        <asp:Label ID="lblSupportPhone" runat="server" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <asp:Button ID="btnFakeModalPopupExtender1" runat="server" Text="btnFakeModalPopupExtender1" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnFakeModalPopupExtender1" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblProgressBar" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:CheckBox ID="chkAPromtShow" runat="server" Text="chkAPromtShow" />
    </form>
</body>
</html>
