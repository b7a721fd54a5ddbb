<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="miscsetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.MiscSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>MiscSetup</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        txtParamPwd <input type="password" id="txtParamPwd" runat="server" />
        <div id="hrLine1" runat="server"></div>
        <table id="tblSystem" runat="server" visible="false">
            <tr id="trMailServer" runat="server"><td><asp:Label ID="lblSMTP" runat="server" /> txtSMTPAdd <asp:TextBox ID="txtSMTPAdd" runat="server" /></td></tr>
            <tr id="trWebRoot" runat="server"><td><asp:Label ID="lblWebRoot" runat="server" /> txtDomain <asp:TextBox ID="txtDomain" runat="server" /></td></tr>
            <tr id="trAdminPwd" runat="server"><td><asp:Label ID="lblAdminPwd" runat="server" /> txtMasterel <input type="password" id="txtMasterel" runat="server" />
                <asp:CheckBox ID="chkBlankPwd" runat="server" Text="chkBlankPwd" OnCheckedChanged="chkBlankPwd_CheckedChanged" AutoPostBack="true" />
                <asp:Label ID="lblBlankPwd" runat="server" /> <asp:Label ID="lblMsg" runat="server" /></td></tr>
            <tr id="trComplexPwd" runat="server"><td><asp:Label ID="lblComplexPwd" runat="server" /> ddlComplexPwd
                <asp:DropDownList ID="ddlComplexPwd" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /></asp:DropDownList></td></tr>
            <tr><td><asp:Label ID="lblStopApplication" runat="server" /> <asp:CheckBox ID="chkStopApplication" runat="server" Text="chkStopApplication" />
                <asp:Label ID="lblMaintenanceMsg" runat="server" /> txtStopApplication <asp:TextBox ID="txtStopApplication" runat="server" /></td></tr>
        </table>
        <table id="tblELeave" runat="server" visible="false">
            <tr><td><asp:Label ID="lblLvMsg" runat="server" /> txtLvMsg <asp:TextBox ID="txtLvMsg" runat="server" /></td></tr>
        </table>
        <div id="hrLine2" runat="server"></div>
        ddlApplication <asp:DropDownList ID="ddlApplication" runat="server" Visible="false" OnSelectedIndexChanged="ddlApplication_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkUserAdmin" runat="server" Text="chkUserAdmin" Visible="false" OnCheckedChanged="chkUserAdmin_CheckedChanged" AutoPostBack="true" />
        <table id="tblParam" runat="server" visible="false">
            <tr><td>
                <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemDataBound="DataGrid1_ItemDataBound">
                    <Columns>
                        <asp:BoundColumn DataField="PARAM" HeaderText="PARAM" />
                        <asp:TemplateColumn HeaderText="MEMO"><ItemTemplate><asp:TextBox ID="txtMemo" runat="server" Text='<%# Eval("MEMO") %>' /></ItemTemplate></asp:TemplateColumn>
                        <asp:TemplateColumn HeaderText="VALUE"><ItemTemplate><asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("VALUE") %>' /></ItemTemplate></asp:TemplateColumn>
                        <asp:TemplateColumn HeaderText="SUB CATEGORY"><ItemTemplate><asp:TextBox ID="txtSubValue" runat="server" Text='<%# Eval("SUB_CATEGORY") %>' /></ItemTemplate></asp:TemplateColumn>
                        <asp:TemplateColumn HeaderText="SORT ORDER"><ItemTemplate><asp:TextBox ID="txtSortOrder" runat="server" Text='<%# Eval("SORT_ORDER") %>' /></ItemTemplate></asp:TemplateColumn>
                    </Columns>
                </asp:DataGrid>
            </td></tr>
            <tr id="trAddParam" runat="server" visible="false"><td><asp:Label ID="lblParam" runat="server" /> txtParam <asp:TextBox ID="txtParam" runat="server" />
                <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
                <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" /></td></tr>
        </table>
        <asp:Button ID="btnEncryptPwd" runat="server" Text="btnEncryptPwd" Visible="false" OnClick="btnEncryptPwd_Click" />
        <asp:Button ID="btnTestMail" runat="server" Text="btnTestMail" Visible="false" OnClick="btnTestMail_Click" />
        <asp:Label ID="lblResult" runat="server" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
