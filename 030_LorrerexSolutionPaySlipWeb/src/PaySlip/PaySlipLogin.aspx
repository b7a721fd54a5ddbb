<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.PaySlip.Web.Base.BasePaySlipLogin" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PaySlip</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTitle" runat="server" />
        <div id="trPassword" runat="server">
            <asp:Label ID="lblPassword" runat="server" Text="Password" />
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:Label ID="lblPassValid" runat="server" />
        </div>
        <div id="trCycle" runat="server">
            <asp:Label ID="lblPeriod" runat="server" Text="Period" />
            <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
            <asp:DropDownList ID="ddlPeriod" runat="server" />
        </div>
        <div id="trComp" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Company" />
            <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
        </div>
        <div id="trReportType" runat="server">
            <asp:Label ID="lblType" runat="server" Text="Type" />
            <asp:DropDownList ID="ddlReportType" runat="server">
                <asp:ListItem Value="1" Text="PaySlip" />
                <asp:ListItem Value="2" Text="Pay History" />
            </asp:DropDownList>
        </div>
        <div id="trBtn" runat="server">
            <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
            <asp:HyperLink ID="lnkForgotPwd" runat="server" Text="lnkForgotPwd" Visible="false" />
        </div>
        <div id="trDownload" runat="server">
            <asp:HyperLink ID="hyDownload" runat="server" />
        </div>
        <div id="trDisclaimer" runat="server">
            <asp:Label ID="lblVal" runat="server" />
            <asp:TextBox ID="txtID" runat="server" />
            <asp:Label ID="lblDisclaimer" runat="server" />
        </div>
        <div id="trCaptcha" runat="server" visible="false">
            <asp:TextBox ID="txtCaptcha" runat="server" />
            <img id="imgCap" runat="server" alt="imgCap" />
        </div>
    </form>
</body>
</html>
