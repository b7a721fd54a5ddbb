<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_ParameterSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_ParameterSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_ParameterSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="codeSetup" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="IsPressF10" runat="server" />
        <asp:HiddenField ID="IsLinkedEmpNo" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:HiddenField ID="hf9998" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        ddlTypeOfOrganisation <asp:DropDownList ID="ddlTypeOfOrganisation" runat="server" />
        ddlPayerIDType <asp:DropDownList ID="ddlPayerIDType" runat="server" />
        ddlGrossCommissionPaymentBy <asp:DropDownList ID="ddlGrossCommissionPaymentBy" runat="server" />
        txtBonusDeclarationDate <asp:TextBox ID="txtBonusDeclarationDate" runat="server" />
        txtDirectorApprovalDate <asp:TextBox ID="txtDirectorApprovalDate" runat="server" />
        ddlDirectoryAppPeriod <asp:DropDownList ID="ddlDirectoryAppPeriod" runat="server" />
        <asp:Label ID="lblBonusForPeriod" runat="server" />
        ddlBonusForPeriodFrom <asp:DropDownList ID="ddlBonusForPeriodFrom" runat="server" />
        ddlBonusForPeriodTo <asp:DropDownList ID="ddlBonusForPeriodTo" runat="server" />
        <asp:Label ID="lbl3OldYear" runat="server" />
        <asp:Label ID="lbl3CurrentYear" runat="server" />
        <asp:CheckBox ID="chkBonusYN" runat="server" Text="chkBonusYN" />
        <asp:Label ID="lbl3ContOldYear" runat="server" />
        <asp:Label ID="lbl3ContCurrentYear" runat="server" />
        ddlBonusUpTo <asp:DropDownList ID="ddlBonusUpTo" runat="server" />
        <asp:Label ID="lblBonusCpfContribute" runat="server" />
        <asp:CheckBox ID="chkIncludeBonusCPFContribute" runat="server" Text="chkIncludeBonusCPFContribute" />
        <asp:Label ID="lbl4CurrentYear" runat="server" />
        <asp:Label ID="lbl4NextYear" runat="server" />
        <asp:CheckBox ID="chkBonusIn2010" runat="server" Text="chkBonusIn2010" />
        <asp:Label ID="lblIncludeCpfNextYear" runat="server" />
        <asp:CheckBox ID="chkInlucdeCPFNextYear" runat="server" Text="chkInlucdeCPFNextYear" />
        <asp:Label ID="lblIncludeCpfCurrentYear" runat="server" />
        <asp:CheckBox ID="chkInlucdeCPFCurrentYear" runat="server" Text="chkInlucdeCPFCurrentYear" />
        <asp:Label ID="lblIsDataBaseCurrentYear" runat="server" />
        <asp:CheckBox ID="chkConvertedIn2010" runat="server" Text="chkConvertedIn2010" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlNSPCode1 <asp:DropDownList ID="ddlNSPCode1" runat="server" />
        ddlNSPCode2 <asp:DropDownList ID="ddlNSPCode2" runat="server" />
        txtERISDate <asp:TextBox ID="txtERISDate" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="chkAutoComputeRv" runat="server" Text="chkAutoComputeRv" />
        <asp:CheckBox ID="chkOverwriteHomeLeavePassage" runat="server" Text="chkOverwriteHomeLeavePassage" />
        <asp:CheckBox ID="chkCopyAddress" runat="server" Text="chkCopyAddress" />
        <asp:CheckBox ID="chkIncomeTaxBorneByEmployer" runat="server" Text="chkIncomeTaxBorneByEmployer" />
        txtAutorisedPerson <asp:TextBox ID="txtAutorisedPerson" runat="server" />
        txtDesignation <asp:TextBox ID="txtDesignation" runat="server" />
        txtEmail <asp:TextBox ID="txtEmail" runat="server" />
        <asp:RegularExpressionValidator ID="regexEmailValid" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="regexEmailValid" />
        txtTelephoneNumber <asp:TextBox ID="txtTelephoneNumber" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    </form>
</body>
</html>
