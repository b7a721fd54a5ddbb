<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SlipJawapanPCB.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SlipJawapanPCB" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SlipJawapanPCB</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        <asp:Label ID="labPrintingDate" runat="server" />
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:Label ID="labPeriod" runat="server" />
        <asp:Button ID="btnGenerateReport" runat="server" Text="btnGenerateReport" OnClick="btnGenerateReport_Click" />
        <asp:Button ID="btnGenerateEA" runat="server" Text="btnGenerateEA" OnClick="btnGenerateEA_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
    </form>
</body>
</html>
