<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyAccessRight.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.CompanyAccessRight" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>CompanyAccessRight</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        rdoSortBy <asp:RadioButtonList ID="rdoSortBy" runat="server" OnSelectedIndexChanged="rdoSortBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:UpdatePanel ID="upReportSelection" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="GridCompanyAccessRight" runat="server" OnRowDataBound="GridCompanyAccessRight_RowDataBound" />
        <asp:Label ID="lblSummaryCodeText" runat="server" />
        txtCompanyDescr <asp:TextBox ID="txtCompanyDescr" runat="server" />
    </form>
</body>
</html>
