<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR21_IconMenu.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IR21.IR21_IconMenu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IR21_IconMenu</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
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
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Button1" />
        <div id="IRFormSetup" runat="server"></div>
        <div id="IRFormSetupNew" runat="server"></div>
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeReportFilterPopup" runat="server" TargetControlID="fakeID" PopupControlID="pnlReportFilter" />
        <asp:Panel ID="pnlReportFilter" runat="server" />
        <asp:Button ID="Button6" runat="server" Text="Button6" />
        <asp:Button ID="fakeID" runat="server" Text="fakeID" />
    </form>
</body>
</html>
