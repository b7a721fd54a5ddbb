<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMS_ApprovalSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.EMS_ApprovalSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EMS_ApprovalSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMaster" runat="server"></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlApprovalGroup <asp:DropDownList ID="ddlApprovalGroup" runat="server" OnSelectedIndexChanged="ddlApprovalGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="cbSelectAll" runat="server" Text="cbSelectAll" />
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvCodeTable_RowDataBound">
            <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" Checked='<%# Eval("checkbox") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Desc" HeaderText="DESCRIPTION" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
