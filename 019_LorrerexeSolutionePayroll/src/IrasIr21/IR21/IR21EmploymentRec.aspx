<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR21EmploymentRec.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IR21.IR21EmploymentRec" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR21EmploymentRec</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
        txtDateArrivalInSg <asp:TextBox ID="txtDateArrivalInSg" runat="server" />
        <asp:Button ID="btnDateArrivalInSing" runat="server" Text="btnDateArrivalInSing" />
        <ajaxToolkit:CalendarExtender ID="ceStartDate" runat="server" TargetControlID="txtDateArrivalInSg" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtDateArrivalInSg" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtDateOfDepature <asp:TextBox ID="txtDateOfDepature" runat="server" />
        <asp:Button ID="btnDateofDepa" runat="server" Text="btnDateofDepa" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDateOfDepature" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtDateOfDepature" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        txtDateOfResignationTendered <asp:TextBox ID="txtDateOfResignationTendered" runat="server" />
        <asp:Button ID="btnDateofResignTender" runat="server" Text="btnDateofResignTender" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDateOfResignationTendered" />
        rdoFullyBorn <asp:RadioButtonList ID="rdoFullyBorn" runat="server" />
        txtReasonCessDep <asp:TextBox ID="txtReasonCessDep" runat="server" />
        txtReasonLess1month <asp:TextBox ID="txtReasonLess1month" runat="server" />
        txtAmtLastSalaryPaid <asp:TextBox ID="txtAmtLastSalaryPaid" runat="server" />
        txtPeriodApplicable <asp:TextBox ID="txtPeriodApplicable" runat="server" />
        txtDateofPayment <asp:TextBox ID="txtDateofPayment" runat="server" />
        <asp:Button ID="btnDateofPayment" runat="server" Text="btnDateofPayment" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender3" runat="server" TargetControlID="txtDateofPayment" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtDateofPayment" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        txtAmtWithheldPendingClearance <asp:TextBox ID="txtAmtWithheldPendingClearance" runat="server" />
        txtNewEmpName <asp:TextBox ID="txtNewEmpName" runat="server" />
        txtNewEmpTelNo <asp:TextBox ID="txtNewEmpTelNo" runat="server" />
        txtBasisofArrAmtWithHeld <asp:TextBox ID="txtBasisofArrAmtWithHeld" runat="server" />
        txtReasonIfNoMoneyWithHeld <asp:TextBox ID="txtReasonIfNoMoneyWithHeld" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <input type="hidden" id="hidUserID" runat="server" />
        <input type="hidden" id="hidEmpNo" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
