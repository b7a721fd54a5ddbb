<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GL_EVVIRIO_PayItemGrouping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GL_EVVIRIO_PayItemGrouping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GL_EVVIRIO_PayItemGrouping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        <a id="menu_entitygrouping" runat="server">menu_entitygrouping</a>
        <a id="menu_lineitemmapping" runat="server">menu_lineitemmapping</a>
        <a id="menu_payitemgrouping" runat="server">menu_payitemgrouping</a>
        ddlLineHeader <asp:DropDownList ID="ddlLineHeader" runat="server" OnSelectedIndexChanged="ddlLineHeader_SelectedIndexChanged" AutoPostBack="true" />
        ddlLineItem <asp:DropDownList ID="ddlLineItem" runat="server" OnSelectedIndexChanged="ddlLineItem_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvPayItemGrouping" runat="server" />
        <asp:HiddenField ID="hdnEditId" runat="server" />
        <asp:HiddenField ID="hdnLineItemMapId" runat="server" />
        <asp:ValidationSummary ID="valSum" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        txtLineHeaderEntry <asp:TextBox ID="txtLineHeaderEntry" runat="server" />
        txtLineItemEntry <asp:TextBox ID="txtLineItemEntry" runat="server" />
        ddlPayCode <asp:DropDownList ID="ddlPayCode" runat="server" />
        <asp:HiddenField ID="hdnSelectedPayCode" runat="server" />
        <asp:RequiredFieldValidator ID="rfvAllowance" runat="server" ControlToValidate="ddlPayCode" ErrorMessage="rfvAllowance" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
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
