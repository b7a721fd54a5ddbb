<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_Report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_Report" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeReportFilterPopup" runat="server" TargetControlID="Button6" PopupControlID="pnlReportFilter" />
        <asp:Panel ID="pnlReportFilter" runat="server" />
        <asp:Button ID="Button6" runat="server" Text="Button6" />
        <asp:Button ID="fakeID" runat="server" Text="fakeID" />
    </form>
</body>
</html>
