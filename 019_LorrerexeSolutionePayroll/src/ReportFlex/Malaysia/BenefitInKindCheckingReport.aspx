<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BenefitInKindCheckingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.BenefitInKindCheckingReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BenefitInKindCheckingReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
