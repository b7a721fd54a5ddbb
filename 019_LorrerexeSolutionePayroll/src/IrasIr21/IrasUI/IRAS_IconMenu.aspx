<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_IconMenu.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_IconMenu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_IconMenu</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        txtProxyisUse <asp:TextBox ID="txtProxyisUse" runat="server" />
        <input type="hidden" id="hidIsValid" runat="server" />
        <asp:Label ID="lblIrasYear" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblAssementYear" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompanyName" runat="server" />
        <asp:Label ID="lableUserID" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblEmpCount" runat="server" />
        <asp:Label ID="lblRcb" runat="server" />
        <asp:Label ID="lblRcbNo" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:Button ID="btnShowEmpCount" runat="server" Text="btnShowEmpCount" OnClick="btnShowEmpCount_Click" />
        <div id="liAES" runat="server"></div>
        <div id="liNormal" runat="server"></div>
        <div id="liMco" runat="server"></div>
        <asp:Button ID="btnCloseSelection" runat="server" Text="btnCloseSelection" OnClick="btnCloseSelection_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeReportFilterPopup" runat="server" TargetControlID="fakeID" PopupControlID="pnlReportFilter" />
        <asp:Panel ID="pnlReportFilter" runat="server" />
        <asp:Button ID="Button6" runat="server" Text="Button6" />
        <asp:Button ID="fakeID" runat="server" Text="fakeID" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="fakeID" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="Button3" runat="server" Text="Button3" />
    </form>
</body>
</html>
