<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Staff_Reimbursement_Payment_Advice_Report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Staff_Reimbursement_Payment_Advice_Report" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Staff_Reimbursement_Payment_Advice_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtPaymentDate <asp:TextBox ID="txtPaymentDate" runat="server" />
        <asp:Button ID="btnPaymentDate" runat="server" Text="btnPaymentDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtPaymentDate" ErrorMessage="RegularExpressionValidator1" />
        txtPeriod <asp:TextBox ID="txtPeriod" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="Button2" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
