<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AllowAllocation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.AllowAllocation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>AllowAllocation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <asp:HiddenField ID="hfServiceYearID" runat="server" />
        <asp:Button ID="btnDeleteServiceYear" runat="server" Text="btnDeleteServiceYear" OnClick="btnDeleteServiceYear_Click" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        listBoxAllow <asp:ListBox ID="listBoxAllow" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" OnSelectedIndexChanged="listBoxAllow_SelectedIndexChanged" AutoPostBack="true" />
        <asp:HiddenField ID="hdnActiveTab" runat="server" />
        <asp:Label ID="lblTab2" runat="server" />
        <asp:Label ID="lblALlowcode" runat="server" />
        <asp:Label ID="lblFromYear" runat="server" />
        <asp:Label ID="lblToYear" runat="server" />
        <asp:Label ID="lblAmountPercent" runat="server" />
        <asp:GridView ID="gvAllocationTable" runat="server" DataKeyNames="ID,ALSID">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAmount" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:GridView ID="gvServiceYear" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="ID" OnRowCancelingEdit="gvServiceYear_RowCancelingEdit" OnRowEditing="gvServiceYear_RowEditing" OnRowUpdating="gvServiceYear_RowUpdating" OnPageIndexChanging="gvServiceYear_PageIndexChanging">
        <Columns>
            <asp:TemplateField HeaderText="Service Year">
                <ItemTemplate><asp:Label ID="lblServiceYearFrom" runat="server" Text='<%# Eval("SERVICE_FROM") %>' /> - <asp:Label ID="lblServiceYearTo" runat="server" Text='<%# Eval("SERVICE_TO") %>' /> <%# Eval("SERVICE_DESCR") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtServiceYearFrom" runat="server" Text='<%# Eval("SERVICE_FROM") %>' /><asp:TextBox ID="txtServiceYearTo" runat="server" Text='<%# Eval("SERVICE_TO") %>' /><asp:TextBox ID="txtDesc" runat="server" Text='<%# Eval("SERVICE_DESCR") %>' /></EditItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtNewServiceYearFrom" runat="server" /><asp:TextBox ID="txtNewServiceYearTo" runat="server" /><asp:TextBox ID="txtNewDesc" runat="server" /><asp:Button ID="btnAddNewService" runat="server" Text="btnAddNewService" OnClick="btnAddNewService_Click" /><asp:Button ID="btnCancelService" runat="server" Text="btnCancelService" OnClick="btnCancelService_Click" /></FooterTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" />
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
