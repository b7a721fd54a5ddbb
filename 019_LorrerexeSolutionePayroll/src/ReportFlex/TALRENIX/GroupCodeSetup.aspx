<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GroupCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX.GroupCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GroupCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlGroupCode <asp:DropDownList ID="ddlGroupCode" runat="server" DataTextField="CODE_DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlGroupCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvGroupCodeSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowFooter="true">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate>
                    <ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="ALLOW_CODE">
                    <ItemTemplate><asp:TextBox ID="txtAllowCode" runat="server" Text='<%# Eval("ALLOW_CODE") %>' /></ItemTemplate>
                    <FooterTemplate><asp:TextBox ID="txtAllowCode" runat="server" /></FooterTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="ALLOW_CODE_DESC" HeaderText="ALLOW_CODE_DESC" />
            </Columns>
        </asp:GridView>
        <div id="divChild1" runat="server"></div>
        <asp:Button ID="btnAddMapping" runat="server" Text="btnAddMapping" OnClick="btnAddMapping_Click" />
        <asp:Button ID="btnUpdateMapping" runat="server" Text="btnUpdateMapping" OnClick="btnUpdateMapping_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnDeleteMapping" runat="server" Text="btnDeleteMapping" OnClick="btnDeleteMapping_Click" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        lstCode <asp:ListBox ID="lstCode" runat="server" DataTextField="ALLOW_DESC" DataValueField="ALLOW_CODE" />
    </form>
</body>
</html>
