<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GL_EVVIRIO_EntityGrouping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GL_EVVIRIO_EntityGrouping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GL_EVVIRIO_EntityGrouping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        <a id="menu_entitygrouping" runat="server">menu_entitygrouping</a>
        <a id="menu_lineitemmapping" runat="server">menu_lineitemmapping</a>
        <a id="menu_payitemgrouping" runat="server">menu_payitemgrouping</a>
        ddlTopCompany <asp:DropDownList ID="ddlTopCompany" runat="server" OnSelectedIndexChanged="ddlTopCompany_SelectedIndexChanged" AutoPostBack="true" />
        ddlTopCategory <asp:DropDownList ID="ddlTopCategory" runat="server" OnSelectedIndexChanged="ddlTopCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvEntityGrouping" runat="server" DataKeyNames="ID" OnRowEditing="gvEntityGrouping_RowEditing" />
        <asp:HiddenField ID="hdnEditId" runat="server" />
        <asp:ValidationSummary ID="valSum" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        txtCompanyText <asp:TextBox ID="txtCompanyText" runat="server" />
        <asp:HiddenField ID="hdnCompanyValue" runat="server" />
        txtCategoryText <asp:TextBox ID="txtCategoryText" runat="server" />
        <asp:HiddenField ID="hdnCategoryValue" runat="server" />
        ddlCostCenter <asp:DropDownList ID="ddlCostCenter" runat="server" />
        <asp:HiddenField ID="hdnSelectedCostCenter" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCost" runat="server" ControlToValidate="ddlCostCenter" ErrorMessage="rfvCost" />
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
