<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CPFReturnPAT_VOL.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.CPFReturnPAT_VOL" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CPFReturnPAT_VOL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClick="btnGen_Click" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" OnClick="btnOpenSelection_Click" />
        <asp:Panel ID="pnlForm" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        WebNumCPFLate <lc:WebNumericEdit ID="WebNumCPFLate" runat="server" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        WebNumFWLLate <lc:WebNumericEdit ID="WebNumFWLLate" runat="server" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        WebNumAddFWL <lc:WebNumericEdit ID="WebNumAddFWL" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtAdviceCode <asp:TextBox ID="txtAdviceCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlDateID <asp:DropDownList ID="ddlDateID" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        WebNumChestFactor <lc:WebNumericEdit ID="WebNumChestFactor" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        <asp:Label ID="Label5" runat="server" />
        ddlVersion <asp:DropDownList ID="ddlVersion" runat="server">
            <asp:ListItem Value="N">New</asp:ListItem>
            <asp:ListItem Value="O">Old</asp:ListItem>
        </asp:DropDownList>
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
