<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="LhdnCP22.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.LhdnCP22" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LhdnCP22</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnTextFile" runat="server" Text="btnTextFile" OnClick="btnTextFile_Click" />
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
                <asp:BoundField DataField="HIRED_DATE" HeaderText="HIRED_DATE" />
                <asp:BoundField DataField="NEW_IC" HeaderText="NEW_IC" />
                <asp:BoundField DataField="PASSPORT_NO" HeaderText="PASSPORT_NO" />
                <asp:TemplateField HeaderText="NEW_SALARY">
                    <ItemTemplate><asp:TextBox ID="txtSalary" runat="server" Text='<%# Eval("NEW_SALARY") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlDetail" runat="server" />
        txtPassportNo <asp:TextBox ID="txtPassportNo" runat="server" />
        txtRegPassportNo <asp:TextBox ID="txtRegPassportNo" runat="server" />
        <asp:CheckBox ID="chkIscorresAddrs" runat="server" Text="chkIscorresAddrs" />
        txtExpectedDuration <asp:TextBox ID="txtExpectedDuration" runat="server" />
        txtCorrAddress1 <asp:TextBox ID="txtCorrAddress1" runat="server" />
        txtCorrAddress2 <asp:TextBox ID="txtCorrAddress2" runat="server" />
        txtCorrAddress3 <asp:TextBox ID="txtCorrAddress3" runat="server" />
        txtCorrAddPostCode <asp:TextBox ID="txtCorrAddPostCode" runat="server" />
        txtSalary <asp:TextBox ID="txtSalary" runat="server" />
        txtLeavePay <asp:TextBox ID="txtLeavePay" runat="server" />
        txtCommission <asp:TextBox ID="txtCommission" runat="server" />
        txtCashAllow <asp:TextBox ID="txtCashAllow" runat="server" />
        ddlOtherAllowType <asp:DropDownList ID="ddlOtherAllowType" runat="server" />
        txtOtherAllow <asp:TextBox ID="txtOtherAllow" runat="server" />
        txtBIK <asp:TextBox ID="txtBIK" runat="server" />
        txtLivingAccom <asp:TextBox ID="txtLivingAccom" runat="server" />
        txtAllowIK <asp:TextBox ID="txtAllowIK" runat="server" />
        txtOtherPayments <asp:TextBox ID="txtOtherPayments" runat="server" />
        txtOtherPaymentsDesc <asp:TextBox ID="txtOtherPaymentsDesc" runat="server" />
        txtName1 <asp:TextBox ID="txtName1" runat="server" />
        txtAddr1 <asp:TextBox ID="txtAddr1" runat="server" />
        txtName2 <asp:TextBox ID="txtName2" runat="server" />
        txtAddr2 <asp:TextBox ID="txtAddr2" runat="server" />
        txtName3 <asp:TextBox ID="txtName3" runat="server" />
        txtAddr3 <asp:TextBox ID="txtAddr3" runat="server" />
        <asp:Label ID="lblCCity" runat="server" />
        txtCCity <asp:TextBox ID="txtCCity" runat="server" />
        <asp:Label ID="lblCPostcode" runat="server" />
        txtCPostcode <asp:TextBox ID="txtCPostcode" runat="server" />
        <asp:Label ID="lblCState" runat="server" />
        ddlCState <asp:DropDownList ID="ddlCState" runat="server" />
        <asp:Label ID="lblCCountry" runat="server" />
        ddlCCountry <asp:DropDownList ID="ddlCCountry" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
