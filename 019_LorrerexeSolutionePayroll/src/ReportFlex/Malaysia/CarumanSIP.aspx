<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CarumanSIP.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CarumanSIP" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CarumanSIP</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
