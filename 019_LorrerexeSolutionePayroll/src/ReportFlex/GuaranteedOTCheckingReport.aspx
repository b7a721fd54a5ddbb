<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GuaranteedOTCheckingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.GuaranteedOTCheckingReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GuaranteedOTCheckingReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="Hidden1" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="pnlParameter" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
