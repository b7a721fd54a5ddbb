<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ucDefaultSelection.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.ucDefaultSelection" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ucDefaultSelection</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table><tr id="trAssessmentYear" runat="server"><td></td></tr></table>
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
        <table><tr id="trPeriod" runat="server"><td></td></tr></table>
        ddlChangePeriod <asp:DropDownList ID="ddlChangePeriod" runat="server" />
        ddlCompanySelect <asp:DropDownList ID="ddlCompanySelect" runat="server" />
        ddlQuerySelect <asp:DropDownList ID="ddlQuerySelect" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
    </form>
</body>
</html>
