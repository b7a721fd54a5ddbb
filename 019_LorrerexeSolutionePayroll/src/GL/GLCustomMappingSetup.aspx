<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLCustomMappingSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLCustomMappingSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLCustomMappingSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsGLCUSTOMMAPPING" runat="server" />
        <div id="codeSetup" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvGLCustomMapping" runat="server" OnRowEditing="gvGLCustomMapping_RowEditing" OnRowCreated="gvGLCustomMapping_RowCreated" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeGLCustomMapping" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlGLCustomMapping" />
        <asp:Panel ID="pnlGLCustomMapping" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        ddlCode <asp:DropDownList ID="ddlCode" runat="server" />
        <table><tr id="trMapcode" runat="server"><td></td></tr></table>
        <asp:Label ID="lblMAPCODE" runat="server" />
        txtMAPCODE <asp:TextBox ID="txtMAPCODE" runat="server" />
        ddlMAPCODE <asp:DropDownList ID="ddlMAPCODE" runat="server" />
        <table><tr id="trMapcode2" runat="server"><td></td></tr></table>
        <asp:Label ID="lblMAPCODE2" runat="server" />
        txtMAPCODE2 <asp:TextBox ID="txtMAPCODE2" runat="server" />
        ddlMAPCODE2 <asp:DropDownList ID="ddlMAPCODE2" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        <asp:Button ID="btnAddGLCustomMapping" runat="server" Text="btnAddGLCustomMapping" OnClick="btnAddGLCustomMapping_Click" />
        <asp:Button ID="btnCancelGLCustomMapping" runat="server" Text="btnCancelGLCustomMapping" OnClick="btnCancelGLCustomMapping_Click" />
        <asp:Button ID="btnFakeAddGLCustomMapping" runat="server" Text="btnFakeAddGLCustomMapping" />
        <asp:Button ID="btnFakeCancelGLCustomMapping" runat="server" Text="btnFakeCancelGLCustomMapping" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeCancelGLCustomMapping" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <ajaxToolkit:ModalPopupExtender ID="mpeRowDeleteConfirm" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlRowDeletePopup" />
        <asp:Panel ID="pnlRowDeletePopup" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Button ID="btnRowDeletePopup" runat="server" Text="btnRowDeletePopup" />
        <asp:Button ID="btnRowCancelPopup" runat="server" Text="btnRowCancelPopup" />
    </form>
</body>
</html>
