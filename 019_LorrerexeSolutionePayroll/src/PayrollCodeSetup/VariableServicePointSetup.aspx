<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VariableServicePointSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.VariableServicePointSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>VariableServicePointSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <asp:HiddenField ID="hfServiceYearID" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        listboxCompany <asp:ListBox ID="listboxCompany" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" OnSelectedIndexChanged="listboxCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblPercent" runat="server" />
        <asp:Label ID="lblModifyDate" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:GridView ID="gvSvsPeriod" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblPeriod" runat="server" /><asp:TextBox ID="txtPercent" runat="server" /><asp:Label ID="lblUserID" runat="server" /><asp:HiddenField ID="hfPercent" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
