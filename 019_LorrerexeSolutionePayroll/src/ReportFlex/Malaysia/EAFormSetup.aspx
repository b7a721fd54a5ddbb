<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EAFormSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EAFormSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EAFormSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlVersion <asp:DropDownList ID="ddlVersion" runat="server" />
        txt1 <asp:TextBox ID="txt1" runat="server" />
        <asp:Label ID="lbl2" runat="server" />
        txt2 <asp:TextBox ID="txt2" runat="server" />
        <asp:Label ID="lbl3" runat="server" />
        txt3 <asp:TextBox ID="txt3" runat="server" />
        txtBonusPeriodFrom <asp:TextBox ID="txtBonusPeriodFrom" runat="server" />
        txtBonusPeriodTo <asp:TextBox ID="txtBonusPeriodTo" runat="server" />
        txtSectionFPeriodFrom <asp:TextBox ID="txtSectionFPeriodFrom" runat="server" />
        txtSectionFPeriodTo <asp:TextBox ID="txtSectionFPeriodTo" runat="server" />
        txtSectionFDescEA22 <asp:TextBox ID="txtSectionFDescEA22" runat="server" />
        txtSectionFDescEA23 <asp:TextBox ID="txtSectionFDescEA23" runat="server" />
        txtPrintingDate <asp:TextBox ID="txtPrintingDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtPrintingDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:CheckBox ID="chkPrintSerial" runat="server" Text="chkPrintSerial" />
        ddlPrintSerialGroup <asp:DropDownList ID="ddlPrintSerialGroup" runat="server" />
        txtPrintSerial <asp:TextBox ID="txtPrintSerial" runat="server" />
        <asp:CheckBox ID="chkPreprint" runat="server" Text="chkPreprint" />
        <asp:CheckBox ID="chkSectionFEA22" runat="server" Text="chkSectionFEA22" />
        <asp:CheckBox ID="chkSectionFEA23" runat="server" Text="chkSectionFEA23" />
        <asp:CheckBox ID="chkCP39Line22" runat="server" Text="chkCP39Line22" />
        ddlCP39Line22 <asp:DropDownList ID="ddlCP39Line22" runat="server" />
        <asp:CheckBox ID="chkCP39Line23" runat="server" Text="chkCP39Line23" />
        ddlCP39Line23 <asp:DropDownList ID="ddlCP39Line23" runat="server" />
        <asp:CheckBox ID="chkIncludeVoluntary" runat="server" Text="chkIncludeVoluntary" />
        <asp:CheckBox ID="chkEnglishVersion" runat="server" Text="chkEnglishVersion" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnGenerateEA" runat="server" Text="btnGenerateEA" OnClick="btnGenerateEA_Click" />
        <asp:Button ID="btnClearEA" runat="server" Text="btnClearEA" OnClick="btnClearEA_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
