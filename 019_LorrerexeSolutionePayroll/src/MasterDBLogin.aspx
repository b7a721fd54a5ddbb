<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MasterDBLogin.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterDBLogin" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>e-Payroll Login</title>
    <link rel="stylesheet" href="/javascript/jquery-ui/themes/base/all.css" />
    <script src="/javascript/jquery/jquery.min.js"></script>
    <script src="/javascript/jquery-ui/jquery-ui.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Literal ID="litTop1" runat="server" />
        <asp:Literal ID="litTop2" runat="server" />
        <asp:Literal ID="litMessage" runat="server" />
        <div id="login_box" runat="server"></div>
        <asp:Label ID="lblGreetingMsg" runat="server" />
        <div id="liCountry" runat="server"></div>
        <asp:Label ID="lblCountry" runat="server" />
        <asp:DropDownList ID="ddlCountry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" />
        <div id="liCompany" runat="server"></div>
        <asp:TextBox ID="txtCompany" runat="server" />
        <asp:Label ID="lblEmpNo" runat="server" />
        <asp:TextBox ID="txtUserId" runat="server" />
        <div id="liPeriod" runat="server"></div>
        <asp:TextBox ID="txtYear" runat="server" />
        <asp:TextBox ID="txtMonth" runat="server" />
        <asp:TextBox ID="txtCycle" runat="server" />
        <input type="hidden" id="hidAppliedPost" runat="server" />
        <input type="hidden" id="hidCompany" runat="server" />
        <input type="hidden" id="hidEmpType" runat="server" />
        <input type="hidden" id="hidRetry" runat="server" />
        <input type="hidden" id="hidPassword" runat="server" />
        <asp:Label ID="lblStopApplication" runat="server" />
        <asp:Label ID="lblStopApplicationMsg" runat="server" />
        <div id="login_box2" runat="server"></div>
        <asp:Label ID="lblDbSelection" runat="server" />
        <div id="liGroupId" runat="server"></div>
        <asp:DropDownList ID="ddlGroupId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroupId_SelectedIndexChanged" DataTextField="GroupName" DataValueField="GroupId" />
        <div id="liDbName" runat="server"></div>
        <asp:DropDownList ID="ddlDbName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDbName_SelectedIndexChanged" DataTextField="Description" DataValueField="Name" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="litSSLScript" runat="server" />
        <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
        <asp:Button ID="btnLogout" runat="server" Text="Logout" OnClick="btnLogout_Click" />
        <div id="divNews" runat="server"></div>
        <asp:Literal ID="litNews" runat="server" />
    </form>
</body>
</html>
