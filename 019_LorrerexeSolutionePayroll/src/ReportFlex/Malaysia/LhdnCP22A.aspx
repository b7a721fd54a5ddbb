<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="LhdnCP22A.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.LhdnCP22A" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LhdnCP22A</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnTextFile" runat="server" Text="btnTextFile" OnClick="btnTestFile_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Label ID="labelPrintingDate" runat="server" />
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="txtPrintDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator6" />
        <asp:GridView ID="gvEmployee" runat="server" OnSelectedIndexChanged="gvEmployee_SelectedIndexChanged" OnRowDataBound="gvEmployee_RowDataBound" AutoGenerateColumns="false" DataKeyNames="EMP_NO">
            <Columns>
                <asp:BoundField DataField="EMP_NO" HeaderText="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" HeaderText="EMP_NAME" />
                <asp:BoundField DataField="TERMINATION_DATE" HeaderText="TERMINATION_DATE" />
                <asp:BoundField DataField="LAST_PAYMENT_DATE" HeaderText="LAST_PAYMENT_DATE" />
                <asp:TemplateField HeaderText="NETT_WAGE">
                    <ItemTemplate><asp:TextBox ID="txtWithheldAmt" runat="server" Text='<%# Eval("NETT_WAGE") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlDetail" runat="server" />
        ddlRetirementType <asp:DropDownList ID="ddlRetirementType" runat="server" />
        ddlNotiStatus <asp:DropDownList ID="ddlNotiStatus" runat="server" />
        ddlAcceptOfferScheme <asp:DropDownList ID="ddlAcceptOfferScheme" runat="server" />
        txtReason <asp:TextBox ID="txtReason" runat="server" />
        txtLeaveDate <asp:TextBox ID="txtLeaveDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtLeaveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        txtReturnDate <asp:TextBox ID="txtReturnDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtReturnDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        rdbPhoneNo <asp:RadioButtonList ID="rdbPhoneNo" runat="server" />
        <asp:CheckBox ID="chkIscorresAddrs" runat="server" Text="chkIscorresAddrs" />
        txtFullName <asp:TextBox ID="txtFullName" runat="server" />
        txtReferenceNo <asp:TextBox ID="txtReferenceNo" runat="server" />
        txtRelationShip <asp:TextBox ID="txtRelationShip" runat="server" />
        TextBox1 <asp:TextBox ID="TextBox1" runat="server" />
        txtMailingAddr1 <asp:TextBox ID="txtMailingAddr1" runat="server" />
        txtMailingAddr2 <asp:TextBox ID="txtMailingAddr2" runat="server" />
        txtMailingAddr3 <asp:TextBox ID="txtMailingAddr3" runat="server" />
        txtMailingAddr4 <asp:TextBox ID="txtMailingAddr4" runat="server" />
        txtMailingAddr5 <asp:TextBox ID="txtMailingAddr5" runat="server" />
        txtTelephoneNum <asp:TextBox ID="txtTelephoneNum" runat="server" />
        txtNotificationDate <asp:TextBox ID="txtNotificationDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator7" runat="server" ControlToValidate="txtNotificationDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator7" />
        txtGajiSalary <asp:TextBox ID="txtGajiSalary" runat="server" />
        txtGajiLeavePay <asp:TextBox ID="txtGajiLeavePay" runat="server" />
        txtCommission <asp:TextBox ID="txtCommission" runat="server" />
        txtGratuity <asp:TextBox ID="txtGratuity" runat="server" />
        txtPampasan <asp:TextBox ID="txtPampasan" runat="server" />
        txtAllowDesc <asp:TextBox ID="txtAllowDesc" runat="server" />
        txtAllowances <asp:TextBox ID="txtAllowances" runat="server" />
        txtPension <asp:TextBox ID="txtPension" runat="server" />
        txtBenefitInKind <asp:TextBox ID="txtBenefitInKind" runat="server" />
        txtAccommodation <asp:TextBox ID="txtAccommodation" runat="server" />
        txtAllowInKind <asp:TextBox ID="txtAllowInKind" runat="server" />
        txtMotorcarAndDriver <asp:TextBox ID="txtMotorcarAndDriver" runat="server" />
        txtOtherPaymentDesc <asp:TextBox ID="txtOtherPaymentDesc" runat="server" />
        txtOtherPayments <asp:TextBox ID="txtOtherPayments" runat="server" />
        txtTarikhOpsyenDiberi <asp:TextBox ID="txtTarikhOpsyenDiberi" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtTarikhOpsyenDiberi" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
        txtJumlahManfaat <asp:TextBox ID="txtJumlahManfaat" runat="server" />
        txtTarikhOpsyenBolehDilaksana <asp:TextBox ID="txtTarikhOpsyenBolehDilaksana" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="txtTarikhOpsyenBolehDilaksana" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator5" />
        txtBakiYang <asp:TextBox ID="txtBakiYang" runat="server" />
        txtTarikhOpsyenDilaksana <asp:TextBox ID="txtTarikhOpsyenDilaksana" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtTarikhOpsyenDilaksana" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        txtBilanganSahamLayak <asp:TextBox ID="txtBilanganSahamLayak" runat="server" />
        <asp:HiddenField ID="hidCId" runat="server" />
        <asp:Button ID="btnClear_SectionC" runat="server" Text="btnClear_SectionC" OnClick="btnClear_SectionC_Click" />
        <asp:Button ID="btnSave_SectionC" runat="server" Text="btnSave_SectionC" OnClick="btnSave_SectionC_Click" />
        <asp:Button ID="btnDelete_SectionC" runat="server" Text="btnDelete_SectionC" OnClick="btnDelete_SectionC_Click" />
        txtIncomeType <asp:TextBox ID="txtIncomeType" runat="server" />
        txtIncomeYear <asp:TextBox ID="txtIncomeYear" runat="server" />
        txtIncomeTotal <asp:TextBox ID="txtIncomeTotal" runat="server" />
        txtContribution <asp:TextBox ID="txtContribution" runat="server" />
        <asp:GridView ID="gvEmpCP22AC" runat="server" OnRowDataBound="gvEmpCP22AC_RowDataBound" OnSelectedIndexChanged="gvEmpCP22AC_SelectedIndexChanged" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:BoundField DataField="RowNo" HeaderText="RowNo" />
                <asp:BoundField DataField="YEAR" HeaderText="YEAR" />
                <asp:BoundField DataField="EMP_NO" HeaderText="EMP_NO" />
                <asp:BoundField DataField="INCOME_TYPE" HeaderText="INCOME_TYPE" />
                <asp:BoundField DataField="INCOME_YEAR" HeaderText="INCOME_YEAR" />
                <asp:BoundField DataField="INCOME_TOTAL" HeaderText="INCOME_TOTAL" />
                <asp:BoundField DataField="CONTRIBUTION" HeaderText="CONTRIBUTION" />
            </Columns>
        </asp:GridView>
        txtWithHeld <asp:TextBox ID="txtWithHeld" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
