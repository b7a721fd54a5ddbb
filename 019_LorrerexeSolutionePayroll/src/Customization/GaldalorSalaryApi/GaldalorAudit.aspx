<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GaldalorAudit.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi.GaldalorAudit" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GaldalorAudit</title>
</head>
<body>
    <form id="form1" runat="server">
        <a id="menu_salary" runat="server">menu_salary</a>
        <a id="menu_audit" runat="server">menu_audit</a>
        ddlAuditPeriod <asp:DropDownList ID="ddlAuditPeriod" runat="server" />
        ddlAuditCategory <asp:DropDownList ID="ddlAuditCategory" runat="server" OnSelectedIndexChanged="ddlAuditCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvAuditLog" runat="server" />
    </form>
</body>
</html>
