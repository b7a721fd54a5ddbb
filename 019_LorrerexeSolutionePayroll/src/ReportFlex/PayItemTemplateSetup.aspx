<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayItemTemplateSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayItemTemplateSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayItemTemplateSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsPayItem" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvTDetail" runat="server" OnRowEditing="gvTDetail_RowEditing" OnRowCreated="gvTDetail_RowCreated" OnRowUpdating="gvTDetail_RowUpdating" OnRowCancelingEdit="gvTDetail_RowCancelingEdit" OnRowDataBound="gvTDetail_RowDataBound" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
            <asp:CommandField ShowEditButton="true" CausesValidation="false" />
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="FIELDID"><ItemTemplate><asp:Label ID="lblFieldID" runat="server" Text='<%# Eval("FIELDID") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFieldID" runat="server" Text='<%# Eval("FIELDID") %>' /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PAYITEM"><ItemTemplate><asp:TextBox ID="txtPAYITEM" runat="server" Text='<%# Eval("PAYITEM") %>' ReadOnly="true" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlPayItem" runat="server" OnSelectedIndexChanged="ddlPayItem_SelectedIndexChanged" AutoPostBack="true" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="DESCRIPTION"><ItemTemplate><asp:Label ID="lblDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></EditItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <div id="divChild1" runat="server"></div>
        <asp:Button ID="btnAddTDetail" runat="server" Text="btnAddTDetail" OnClick="btnAddTDetail_Click" />
        <asp:Button ID="btnFakePayItem" runat="server" Text="btnFakePayItem" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpePayItem" runat="server" TargetControlID="btnFakePayItem" PopupControlID="pnlPayItem" />
        <a id="lnkReportList" runat="server">lnkReportList</a>
        <a id="lnkReportClose" runat="server">lnkReportClose</a>
        <asp:Panel ID="pnlPayItem" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        txtFieldID <asp:TextBox ID="txtFieldID" runat="server" />
        <asp:RequiredFieldValidator ID="rfvFieldID" runat="server" ControlToValidate="txtFieldID" ErrorMessage="rfvFieldID" />
        ddlPayItemPopup <asp:DropDownList ID="ddlPayItemPopup" runat="server" OnSelectedIndexChanged="ddlPayItemPopup_SelectedIndexChanged" AutoPostBack="true" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPayItem" runat="server" ControlToValidate="txtDescription" ErrorMessage="rfvPayItem" />
        <asp:Button ID="btnAddPAYITEM" runat="server" Text="btnAddPAYITEM" OnClick="btnAddPAYITEM_Click" />
        <asp:Button ID="btnCancelPAYITRM" runat="server" Text="btnCancelPAYITRM" OnClick="btnCancelPAYITRM_Click" />
        <asp:Button ID="btnFakeAddGLCode" runat="server" Text="btnFakeAddGLCode" />
        <asp:Button ID="btnFakeCancelGLCode" runat="server" Text="btnFakeCancelGLCode" />
        <ajaxToolkit:ModalPopupExtender ID="mpeRowDeleteConfirm" runat="server" TargetControlID="btnFakeCancelGLCode" PopupControlID="pnlRowDeletePopup" />
        <asp:Panel ID="pnlRowDeletePopup" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Button ID="btnRowDeletePopup" runat="server" Text="btnRowDeletePopup" />
        <asp:Button ID="btnRowCancelPopup" runat="server" Text="btnRowCancelPopup" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnRowCancelPopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
