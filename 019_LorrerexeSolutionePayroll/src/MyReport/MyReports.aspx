<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MyReports.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MyReport.MyReports" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>MyReports</title>
</head>
<body>
    <form id="mainForm" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="PanelMain" runat="server" />
        <asp:GridView ID="GridSavedReport" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowCommand="GridReports_RowCommand" OnSelectedIndexChanged="GridReports_SelectedIndexChanged" OnSorting="GridReports_Sorting">
            <Columns>
                <asp:CommandField ShowSelectButton="true" SelectText="Open" />
                <asp:BoundField DataField="RPTNAME" HeaderText="RPTNAME" SortExpression="RPTNAME" />
                <asp:BoundField DataField="REPORTID" HeaderText="REPORTID" SortExpression="REPORTID" />
                <asp:BoundField DataField="RPTDESCR" HeaderText="RPTDESCR" />
                <asp:BoundField DataField="ADD_DATE" HeaderText="ADD_DATE" SortExpression="ADD_DATE" />
                <asp:ButtonField CommandName="SendCommand" Text="Send" />
                <asp:ButtonField CommandName="DeleteCommand" Text="Delete" />
            </Columns>
        </asp:GridView>
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderMail" runat="server" TargetControlID="btnHidden" PopupControlID="PanelMail" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Panel ID="PanelMail" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:HiddenField ID="HiddenFieldReportID" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        txtMailTo <asp:TextBox ID="txtMailTo" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        txtSubject <asp:TextBox ID="txtSubject" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        txtContent <asp:TextBox ID="txtContent" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" />
        <asp:Button ID="btnRptCancel" runat="server" Text="btnRptCancel" />
    </form>
</body>
</html>
