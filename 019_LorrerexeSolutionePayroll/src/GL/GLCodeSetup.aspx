<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsGLCODE" runat="server" />
        <div id="codeSetup" runat="server"></div>
        <asp:Label ID="lblGLCategory" runat="server" />
        ddlGLCategory <asp:DropDownList ID="ddlGLCategory" runat="server" OnSelectedIndexChanged="ddlGLCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label5" runat="server" />
        ddlSortyBy <asp:DropDownList ID="ddlSortyBy" runat="server" OnSelectedIndexChanged="ddlSortyBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="GLCODE" Text="GL Code" /><asp:ListItem Value="DESC" Text="Description" /><asp:ListItem Value="GLTYPE" Text="GL Type" /></asp:DropDownList>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server"><asp:ListItem Value="GLCODE" Text="GL Code" /><asp:ListItem Value="DESC" Text="Description" /><asp:ListItem Value="GLTYPE" Text="GL Type" /></asp:DropDownList>
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvGLCode" runat="server" DataKeyNames="ID" OnRowEditing="gvGLCode_RowEditing" OnRowCreated="gvGLCode_RowCreated">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="chkIDelete" value='<%# Eval("ID") %>' /> <asp:Button ID="btnEdit" runat="server" CommandName="Edit" Text="btnEdit" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeGLCode" runat="server" TargetControlID="btnAddNew" PopupControlID="pnlGLCode" />
        <asp:Panel ID="pnlGLCode" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        <asp:Label ID="lblGLCategoryEntry" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        txtOGLCODE <asp:TextBox ID="txtOGLCODE" runat="server" />
        txtOGLType <asp:TextBox ID="txtOGLType" runat="server" />
        txtGLCODE <asp:TextBox ID="txtGLCODE" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGLCODE" runat="server" ControlToValidate="txtGLCODE" ErrorMessage="rfvGLCODE" />
        txtDESC <asp:TextBox ID="txtDESC" runat="server" />
        ddlGLTYPE <asp:DropDownList ID="ddlGLTYPE" runat="server"><asp:ListItem Value="P" Text="Profit and Loss" /><asp:ListItem Value="B" Text="Balance Sheet" /></asp:DropDownList>
        txtSEQ <asp:TextBox ID="txtSEQ" runat="server" />
        txtCONTROL <asp:TextBox ID="txtCONTROL" runat="server" />
        <asp:Label ID="lblTaxCode" runat="server" />
        txtTaxCode <asp:TextBox ID="txtTaxCode" runat="server" />
        <asp:Label ID="lblPostingKey" runat="server" />
        txtPostingKey <asp:TextBox ID="txtPostingKey" runat="server" />
        <asp:Label ID="lblDivision" runat="server" />
        txtDivision_Code <asp:TextBox ID="txtDivision_Code" runat="server" />
        <asp:Label ID="lblProfitCentre" runat="server" />
        txtProfit_Centre <asp:TextBox ID="txtProfit_Centre" runat="server" />
        <asp:Label ID="lblBusinessArea" runat="server" />
        txtBusiness_Area <asp:TextBox ID="txtBusiness_Area" runat="server" />
        <asp:Label ID="lblSAPTextCode" runat="server" />
        txtSAP_TEXT_CODE <asp:TextBox ID="txtSAP_TEXT_CODE" runat="server" />
        <asp:Label ID="lblIS_SPLIT" runat="server" />
        <asp:CheckBox ID="chkIS_SPLIT" runat="server" Text="chkIS_SPLIT" />
        <asp:Label ID="lblCustomField" runat="server" />
        txtCustomField <asp:TextBox ID="txtCustomField" runat="server" />
        <asp:Button ID="btnAddGLCode" runat="server" Text="btnAddGLCode" OnClick="btnAddGLCode_Click" />
        <asp:Button ID="btnCancelGLCode" runat="server" Text="btnCancelGLCode" OnClick="btnCancelGLCode_Click" />
        <asp:Button ID="btnFakeAddGLCode" runat="server" Text="btnFakeAddGLCode" />
        <asp:Button ID="btnFakeCancelGLCode" runat="server" Text="btnFakeCancelGLCode" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeCancelGLCode" PopupControlID="pnlPopup" />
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
