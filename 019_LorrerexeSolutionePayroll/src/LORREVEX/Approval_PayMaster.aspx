<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Approval_PayMaster.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.Approval_PayMaster" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Approval_PayMaster</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMaster" runat="server"></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="btnApproved" runat="server" Text="btnApproved" OnClick="btnApproved_Click" />
        <asp:Button ID="btnDisApproved" runat="server" Text="btnDisApproved" OnClick="btnDisapproved_Click" />
        <asp:Button ID="btnExclusion" runat="server" Text="btnExclusion" OnClick="btnExclusion_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="lblDateFrom" runat="server" />
        txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
        <asp:Label ID="lblDateTo" runat="server" />
        txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        ddlStatus <asp:DropDownList ID="ddlStatus" runat="server">
            <asp:ListItem Value="ALL">ALL</asp:ListItem>
            <asp:ListItem Value="P">P</asp:ListItem>
            <asp:ListItem Value="A">A</asp:ListItem>
            <asp:ListItem Value="D">D</asp:ListItem>
            <asp:ListItem Value="E">E</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblFromEmp" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <input type="button" id="btnFromEmployee" runat="server" value="btnFromEmployee" />
        <asp:Label ID="lblToEmp" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <input type="button" id="btnToEmployee" runat="server" value="btnToEmployee" />
        <asp:Label ID="lblDeptFrom" runat="server" />
        ddlDeptFrom <asp:DropDownList ID="ddlDeptFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblDeptTo" runat="server" />
        ddlDeptTo <asp:DropDownList ID="ddlDeptTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
        <asp:CheckBox ID="cbSelectAll" runat="server" Text="cbSelectAll" />
        <asp:GridView ID="gvMaster" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" />
                <asp:BoundField DataField="DATECREATED" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblStatus" runat="server" Text='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRemarks" runat="server" Text='<%# Eval("REMARKS") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblApprovedBy" runat="server" Text='<%# Eval("APPROVED_BY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblApprovedDate" runat="server" Text='<%# Eval("APPROVED_DATE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <table id="tblDetailData" runat="server"><tr><td></td></tr></table>
    </form>
</body>
</html>
