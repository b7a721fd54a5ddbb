<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CarumanSIPText.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CarumanSIPText" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CarumanSIPText</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Button ID="btnExportToText" runat="server" Text="btnExportToText" OnClick="btnExportToText_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
