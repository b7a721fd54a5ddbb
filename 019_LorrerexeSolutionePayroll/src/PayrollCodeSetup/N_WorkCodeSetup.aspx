<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_WorkCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_WorkCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_WorkCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="gvYrCode" runat="server" DataKeyNames="ID,YRCODE,CODE,ROWID" OnSelectedIndexChanged="gvYrCode_SelectedIndexChanged" AutoGenerateSelectButton="true">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        txtYear <asp:TextBox ID="txtYear" runat="server" />
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        txtValue <asp:TextBox ID="txtValue" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <div id="divAddNew" runat="server"></div>
        <div id="divUpdate" runat="server"></div>
    </form>
</body>
</html>
