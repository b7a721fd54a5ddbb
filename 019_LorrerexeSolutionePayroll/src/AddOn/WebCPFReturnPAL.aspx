<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebCPFReturnPAL.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebCPFReturnPAL" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebCPFReturnPAL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClick="btnGen_Click" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" OnClick="btnOpenSelection_Click" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        WebNumInterestFWL <lc:WebNumericEdit ID="WebNumInterestFWL" runat="server" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        WebNumInterestCPFCont <lc:WebNumericEdit ID="WebNumInterestCPFCont" runat="server" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        WebNumAddFWL <lc:WebNumericEdit ID="WebNumAddFWL" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        WebNumCommFactor <lc:WebNumericEdit ID="WebNumCommFactor" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        txtAdviceCode <asp:TextBox ID="txtAdviceCode" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
