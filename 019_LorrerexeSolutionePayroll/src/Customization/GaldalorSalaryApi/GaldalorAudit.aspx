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
        ddlAuditPeriod <asp:DropDownList ID="ddlAuditPeriod" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
        ddlAuditCategory <asp:DropDownList ID="ddlAuditCategory" runat="server" OnSelectedIndexChanged="ddlAuditCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvAuditLog" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="TRANSTAMP" HeaderText="TRANSTAMP" />
                <asp:BoundField DataField="USERID" HeaderText="USERID" />
                <asp:BoundField DataField="OPERATION" HeaderText="OPERATION" />
                <asp:BoundField DataField="PERIOD" HeaderText="PERIOD" />
                <asp:BoundField DataField="CATEGORY" HeaderText="CATEGORY" />
                <asp:BoundField DataField="IP_ADD" HeaderText="IP_ADD" />
                <asp:BoundField DataField="STATUS" HeaderText="STATUS" />
                <asp:BoundField DataField="LOG_MSG" HeaderText="LOG_MSG" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" />
                <asp:BoundField DataField="FIELD_NAME" HeaderText="FIELD_NAME" />
                <asp:BoundField DataField="OLD_VALUE" HeaderText="OLD_VALUE" />
                <asp:BoundField DataField="NEW_VALUE" HeaderText="NEW_VALUE" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
