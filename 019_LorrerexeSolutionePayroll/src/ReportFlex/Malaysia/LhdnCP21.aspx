<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="LhdnCP21.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.LhdnCP21" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LhdnCP21</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Label ID="labelPrintingDate" runat="server" />
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="txtPrintDate" ValidationExpression="\d{2}/\d{2}/\d{4}" ErrorMessage="RegularExpressionValidator6" />
        <asp:GridView ID="gvEmployee" runat="server" OnSelectedIndexChanged="gvEmployee_SelectedIndexChanged" OnRowDataBound="gvEmployee_RowDataBound" AutoGenerateColumns="false" DataKeyNames="EMP_NO">
            <Columns>
                <asp:BoundField DataField="EMP_NO" HeaderText="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" HeaderText="EMP_NAME" />
                <asp:TemplateField HeaderText="NETT_WAGE">
                    <ItemTemplate><asp:TextBox ID="txtWithheldAmt" runat="server" Text='<%# Eval("NETT_WAGE") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlDetail" runat="server" />
        txtReason <asp:TextBox ID="txtReason" runat="server" />
        txtLeaveDate <asp:TextBox ID="txtLeaveDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtLeaveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        txtReturnDate <asp:TextBox ID="txtReturnDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtReturnDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        rdbPhoneNo <asp:RadioButtonList ID="rdbPhoneNo" runat="server" />
        <asp:CheckBox ID="chkIscorresAddrs" runat="server" Text="chkIscorresAddrs" />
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
        txtOtherPaymentDesc <asp:TextBox ID="txtOtherPaymentDesc" runat="server" />
        txtOtherPayments <asp:TextBox ID="txtOtherPayments" runat="server" />
        <asp:HiddenField ID="hidCId" runat="server" />
        <asp:Button ID="btnClear_SectionC" runat="server" Text="btnClear_SectionC" OnClick="btnClear_SectionC_Click" />
        <asp:Button ID="btnSave_SectionC" runat="server" Text="btnSave_SectionC" OnClick="btnSave_SectionC_Click" />
        <asp:Button ID="btnDelete_SectionC" runat="server" Text="btnDelete_SectionC" OnClick="btnDelete_SectionC_Click" />
        txtIncomeType <asp:TextBox ID="txtIncomeType" runat="server" />
        txtIncomeYear <asp:TextBox ID="txtIncomeYear" runat="server" />
        txtIncomeTotal <asp:TextBox ID="txtIncomeTotal" runat="server" />
        txtContribution <asp:TextBox ID="txtContribution" runat="server" />
        <asp:GridView ID="gvEmpCP21C" runat="server" OnRowDataBound="gvEmpCP21C_RowDataBound" OnSelectedIndexChanged="gvEmpCP21C_SelectedIndexChanged" AutoGenerateColumns="false" DataKeyNames="ID">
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
        txtCaruman <asp:TextBox ID="txtCaruman" runat="server" />
        txtElaun <asp:TextBox ID="txtElaun" runat="server" />
        txtJenisBayaran <asp:TextBox ID="txtJenisBayaran" runat="server" />
        txtTarikhBayaran <asp:TextBox ID="txtTarikhBayaran" runat="server" />
        txtAmounYang <asp:TextBox ID="txtAmounYang" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
