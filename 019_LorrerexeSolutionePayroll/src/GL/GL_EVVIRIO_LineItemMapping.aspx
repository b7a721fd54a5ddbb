<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GL_EVVIRIO_LineItemMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GL_EVVIRIO_LineItemMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GL_EVVIRIO_LineItemMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        <a id="menu_entitygrouping" runat="server">menu_entitygrouping</a>
        <a id="menu_lineitemmapping" runat="server">menu_lineitemmapping</a>
        <a id="menu_payitemgrouping" runat="server">menu_payitemgrouping</a>
        ddlLineHeader <asp:DropDownList ID="ddlLineHeader" runat="server" OnSelectedIndexChanged="ddlLineHeader_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvLineItemMapping" runat="server" OnRowEditing="gvLineItemMapping_RowEditing" />
        <asp:HiddenField ID="hdnEditId" runat="server" />
        <asp:HiddenField ID="hdnLastSortNo" runat="server" />
        <asp:ValidationSummary ID="valSum" runat="server" ValidationGroup="AddItem" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        txtLineHeaderEntry <asp:TextBox ID="txtLineHeaderEntry" runat="server" />
        txtLineItemEntry <asp:TextBox ID="txtLineItemEntry" runat="server" />
        txtSortNoEntry <asp:TextBox ID="txtSortNoEntry" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSortNo" runat="server" ControlToValidate="txtSortNoEntry" ErrorMessage="rfvSortNo" ValidationGroup="AddItem" />
        <asp:RegularExpressionValidator ID="revSortNo" runat="server" ControlToValidate="txtSortNoEntry" ErrorMessage="revSortNo" ValidationExpression="\d+" ValidationGroup="AddItem" />
        ddlSAPAccount <asp:DropDownList ID="ddlSAPAccount" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSAP" runat="server" ControlToValidate="ddlSAPAccount" ErrorMessage="rfvSAP" ValidationGroup="AddItem" />
        ddlMCST <asp:DropDownList ID="ddlMCST" runat="server" />
        ddlMCH <asp:DropDownList ID="ddlMCH" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" ValidationGroup="AddItem" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <asp:Button ID="btnOpenModal" runat="server" Text="btnOpenModal" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    </form>
</body>
</html>
