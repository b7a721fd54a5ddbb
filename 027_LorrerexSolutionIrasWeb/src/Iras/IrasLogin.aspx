<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Iras.Web.Base.BaseIRASLogin" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS</title>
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
            <asp:Label ID="lblPeriod" runat="server" Text="Year" />
            <asp:DropDownList ID="ddlYearMonthCycle" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYearMonthCycle_SelectedIndexChanged" />
        </div>
        <div id="trComp" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Company" />
            <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
        </div>
        <div id="trReport" runat="server">
            <asp:Label ID="Label6" runat="server" Text="Type" />
            <asp:DropDownList ID="ddlReportType" runat="server" />
        </div>
        <div id="trBtn" runat="server">
            <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        </div>
        <div id="Tr1" runat="server">
            <asp:HyperLink ID="hyDownload" runat="server" />
        </div>
        <asp:TextBox ID="txtID" runat="server" />
        <asp:Label ID="lblVal" runat="server" />
        <asp:Label ID="lblDisclaimer" runat="server" />
        <div id="trCaptcha" runat="server" visible="false">
            <asp:TextBox ID="txtCaptcha" runat="server" />
            <img id="imgCap" runat="server" alt="imgCap" />
        </div>
    </form>
</body>
</html>
