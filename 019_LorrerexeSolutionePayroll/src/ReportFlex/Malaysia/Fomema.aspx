<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Fomema.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.Fomema" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Fomema</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        rdoSector <asp:RadioButtonList ID="rdoSector" runat="server">
            <asp:ListItem Value="D" Selected="True">D</asp:ListItem>
            <asp:ListItem Value="S">S</asp:ListItem>
            <asp:ListItem Value="M">M</asp:ListItem>
            <asp:ListItem Value="E">E</asp:ListItem>
            <asp:ListItem Value="A">A</asp:ListItem>
            <asp:ListItem Value="C">C</asp:ListItem>
        </asp:RadioButtonList>
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtFromDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtToDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        ddlClinicCode <asp:DropDownList ID="ddlClinicCode" runat="server" />
        txtDoctorName <asp:TextBox ID="txtDoctorName" runat="server" />
        txtClinicName <asp:TextBox ID="txtClinicName" runat="server" />
        txtTown <asp:TextBox ID="txtTown" runat="server" />
        txtDoctorCode <asp:TextBox ID="txtDoctorCode" runat="server" />
        txtReportDate <asp:TextBox ID="txtReportDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtReportDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
