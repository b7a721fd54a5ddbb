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
        listBoxAllow <asp:ListBox ID="listBoxAllow" runat="server" OnSelectedIndexChanged="listBoxAllow_SelectedIndexChanged" AutoPostBack="true" />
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
        <asp:GridView ID="gvServiceYear" runat="server" DataKeyNames="ID" OnRowCancelingEdit="gvServiceYear_RowCancelingEdit" OnRowEditing="gvServiceYear_RowEditing" OnRowUpdating="gvServiceYear_RowUpdating" OnPageIndexChanging="gvServiceYear_PageIndexChanging">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtServiceYearFrom" runat="server" /><asp:TextBox ID="txtServiceYearTo" runat="server" /><asp:TextBox ID="txtDesc" runat="server" /><asp:Label ID="lblServiceYearFrom" runat="server" /><asp:Label ID="lblServiceYearTo" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    </form>
</body>
</html>
