<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveCostingReport_Landscape.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LeaveCostingReport_Landscape" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveCostingReport_Landscape</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upLeaveCost" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="pnlPrintBy" runat="server" />
        <asp:Label ID="lblFirstGroup" runat="server" />
        ddlFirstGroup <asp:DropDownList ID="ddlFirstGroup" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEP">DEPARTMENT</asp:ListItem><asp:ListItem Value="CST">COST CENTRE</asp:ListItem><asp:ListItem Value="CAT">CATEGORY</asp:ListItem><asp:ListItem Value="SEC">SECTION</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblSecondGroup" runat="server" />
        ddlSecondGroup <asp:DropDownList ID="ddlSecondGroup" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEP">DEPARTMENT</asp:ListItem><asp:ListItem Value="CST">COST CENTRE</asp:ListItem><asp:ListItem Value="CAT">CATEGORY</asp:ListItem><asp:ListItem Value="SEC">SECTION</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblOrderBy" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server" />
        <asp:Label ID="lblReportFormat" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="1">FORMAT 1</asp:ListItem><asp:ListItem Value="2">FORMAT 2</asp:ListItem><asp:ListItem Value="3">FORMAT 3</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="pnlOption" runat="server" />
        <asp:CheckBox ID="chkIncludeBFLeave" runat="server" Text="chkIncludeBFLeave" />
        <asp:CheckBox ID="chkIncludeServicePoint" runat="server" Text="chkIncludeServicePoint" />
        <asp:CheckBox ID="chkIncludeOffInLieu" runat="server" Text="chkIncludeOffInLieu" />
        <asp:CheckBox ID="chkExcludeResignedStaff" runat="server" Text="chkExcludeResignedStaff" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
