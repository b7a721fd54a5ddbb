<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLFinancialPeriod.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLFinancialPeriod" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLFinancialPeriod</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="codeSetup" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvGLFinPeriod" runat="server" OnRowEditing="gvGLFinPeriod_RowEditing" OnRowCreated="gvGLFinPeriod_RowCreated" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeGLFinancialPeriod" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlGLFinancialPeriod" />
        <asp:Panel ID="pnlGLFinancialPeriod" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        txtGLCalendarYear <asp:TextBox ID="txtGLCalendarYear" runat="server" />
        ddlGLCalendarMonth <asp:DropDownList ID="ddlGLCalendarMonth" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGLFinancialPeriod" runat="server" ControlToValidate="ddlGLCalendarMonth" ErrorMessage="rfvGLFinancialPeriod" />
        txtFinanicalPeriod <asp:TextBox ID="txtFinanicalPeriod" runat="server" />
        <asp:Button ID="btnAddGLFinancialPeriod" runat="server" Text="btnAddGLFinancialPeriod" OnClick="btnAddGLFinancialPeriod_Click" />
        <asp:Button ID="btnCancelGLFinancialPeriod" runat="server" Text="btnCancelGLFinancialPeriod" OnClick="btnCancelGLFinancialPeriod_Click" />
        <asp:Button ID="btnFakeAddGLFinancialPeriod" runat="server" Text="btnFakeAddGLFinancialPeriod" />
        <asp:Button ID="btnFakeCancelGLFinancialPeriod" runat="server" Text="btnFakeCancelGLFinancialPeriod" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeCancelGLFinancialPeriod" PopupControlID="pnlPopup" />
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
