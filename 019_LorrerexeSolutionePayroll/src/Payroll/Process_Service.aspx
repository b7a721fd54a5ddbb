<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Process_Service.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.Process_Service" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Process_Service</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Timer ID="Timer1" runat="server" OnTick="Timer1_Tick" />
        <asp:HiddenField ID="hfIsProcess" runat="server" />
        <asp:Button ID="btnRequestStart" runat="server" Text="btnRequestStart" OnClick="btnRequestStart_Click" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" />
        <asp:Label ID="lblEventLog" runat="server" />
        rblist1 <asp:RadioButtonList ID="rblist1" runat="server">
            <asp:ListItem Value="0">0</asp:ListItem>
            <asp:ListItem Value="1">1</asp:ListItem>
            <asp:ListItem Value="2">2</asp:ListItem>
            <asp:ListItem Value="3">3</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Label ID="lblBatchGroup" runat="server" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        <asp:Label ID="lblSelectedQuery" runat="server" />
        <asp:CheckBox ID="chkSendEmailToUser" runat="server" Text="chkSendEmailToUser" />
        txtInterValTime <asp:TextBox ID="txtInterValTime" runat="server" />
        rblInterval <asp:RadioButtonList ID="rblInterval" runat="server" />
        <asp:Label ID="lblStart" runat="server" />
        <asp:Label ID="lblEnd" runat="server" />
        <asp:Label ID="lblProcessTime" runat="server" />
        <table><tr id="trnote" runat="server"><td></td></tr></table>
        <asp:Label ID="lbl1" runat="server" />
        <asp:Label ID="lbl2" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtPanelRefresh <asp:TextBox ID="txtPanelRefresh" runat="server" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
    </form>
</body>
</html>
