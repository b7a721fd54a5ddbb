<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModifyList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll.ModifyList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ModifyList</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanager" runat="server" />
        <asp:UpdatePanel ID="updateModify" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsHasProcessedData" runat="server" />
        <input type="hidden" id="hfDeletedId" runat="server" />
        <div id="h1" runat="server"></div>
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" OnSelectedIndexChanged="ddlEmpNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnPrevEmp" runat="server" Text="btnPrevEmp" OnClick="btnPrevEmp_Click" />
        <asp:Button ID="btnNextEmp" runat="server" Text="btnNextEmp" OnClick="btnNextEmp_Click" />
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:GridView ID="gvRecords" runat="server" DataKeyNames="Id" OnRowEditing="gvRecords_RowEditing" OnRowDeleting="gvRecords_RowDeleting">
        <Columns><asp:CommandField ShowEditButton="true" ShowDeleteButton="true" /></Columns>
        </asp:GridView>
    </form>
</body>
</html>

