<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CPFReturnPAL.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.CPFReturnPAL" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CPFReturnPAL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClick="btnGen_Click" />
        <asp:Button ID="btnCorPass" runat="server" Text="btnCorPass" OnClick="btnCorPass_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnQR" runat="server" Text="btnQR" OnClick="btnQR_Click" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        WebNumFWLLate <lc:WebNumericEdit ID="WebNumFWLLate" runat="server" Text="0" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        WebNumCPFLate <lc:WebNumericEdit ID="WebNumCPFLate" runat="server" Text="0" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        WebNumAddFWL <lc:WebNumericEdit ID="WebNumAddFWL" runat="server" Text="0" />
        <asp:Label ID="Label3" runat="server" />
        WebNumChestFactor <lc:WebNumericEdit ID="WebNumChestFactor" runat="server" Text="0.00" />
        <asp:Label ID="Label1" runat="server" />
        txtAdviceCode <asp:TextBox ID="txtAdviceCode" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        <asp:Label ID="Label2" runat="server" />
        ddlVersion <asp:DropDownList ID="ddlVersion" runat="server">
            <asp:ListItem Value="N">New</asp:ListItem>
            <asp:ListItem Value="O">Old</asp:ListItem>
        </asp:DropDownList>
        <table><tr id="trPaymentMode" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        ddlPaymentMode <asp:DropDownList ID="ddlPaymentMode" runat="server" OnOnChanged="ddlPaymentMode_OnChanged" />
        <table><tr id="trDDate" runat="server"><td></td></tr></table>
        <asp:Label ID="Label6" runat="server" />
        txtDDate <asp:TextBox ID="txtDDate" runat="server" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <img id="imgQR" runat="server" alt="" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hidApiRefresh" runat="server" />
    </form>
</body>
</html>
