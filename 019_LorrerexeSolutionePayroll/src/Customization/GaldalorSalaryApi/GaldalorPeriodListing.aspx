<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GaldalorPeriodListing.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi.GaldalorPeriodListing" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GaldalorPeriodListing</title>
</head>
<body>
    <form id="form1" runat="server">
        <a id="menu_otsetup" runat="server">menu_otsetup</a>
        <a id="menu_dataentry" runat="server">menu_dataentry</a>
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnSetupPeriods" runat="server" Text="btnSetupPeriods" OnClick="btnSetupPeriods_Click" />
        <asp:Button ID="btnRun" runat="server" Text="btnRun" OnClick="btnRun_Click" />
        <asp:Button ID="btnLockPeriod" runat="server" Text="btnLockPeriod" OnClick="btnLockPeriod_Click" />
        <asp:GridView ID="gvPeriods" runat="server" DataKeyNames="PERIOD,LOCKED" />
    </form>
</body>
</html>
