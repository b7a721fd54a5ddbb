<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SectionGAppendix.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SectionGAppendix" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SectionGAppendix</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtPrintDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Button ID="btnAppendix" runat="server" Text="btnAppendix" OnClick="btnAppendix_Click" />
        <asp:Button ID="btnChecking" runat="server" Text="btnChecking" OnClick="btnChecking_Click" />
        <asp:Button ID="btnGenerateEA" runat="server" Text="btnGenerateEA" OnClick="btnGenerateEA_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
