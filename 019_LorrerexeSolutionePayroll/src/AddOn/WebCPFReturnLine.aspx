<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebCPFReturnLine.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebCPFReturnLine" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebCPFReturnLine</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClientClick="__doPostBack('pbImportStatus', ''); return false;" />
        <eo:ProgressBar ID="pbImportStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblProgress" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" OnClick="btnOpenSelection_Click" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        WebNumCPFLate <lc:WebNumericEdit ID="WebNumCPFLate" runat="server" Text="0" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        WebNumFWLLate <lc:WebNumericEdit ID="WebNumFWLLate" runat="server" Text="0" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        WebNumAddFWL <lc:WebNumericEdit ID="WebNumAddFWL" runat="server" Text="0" />
        <asp:Label ID="Label1" runat="server" />
        txtAdviceCode <asp:TextBox ID="txtAdviceCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlDateID <asp:DropDownList ID="ddlDateID" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        WebNumChestFactor <lc:WebNumericEdit ID="WebNumChestFactor" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnHidden" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label5" runat="server" />
    </form>
</body>
</html>
