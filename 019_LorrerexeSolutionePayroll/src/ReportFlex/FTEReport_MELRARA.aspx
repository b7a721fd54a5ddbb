<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FTEReport_MELRARA.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.FTEReport_MELRARA" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>FTEReport_MELRARA</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="ftePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="FTE">FTE Report</asp:ListItem><asp:ListItem Value="FTEW">FTE Working Report</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnLeaveSetup" runat="server" Text="btnLeaveSetup" OnClick="btnLeaveSetup_Click" />
        <asp:HiddenField ID="hdnField" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnLeaveSetup" PopupControlID="pnlLeaveSetup" />
        <asp:Panel ID="pnlLeaveSetup" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:GridView ID="gvLeaveCode" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="DESCR"><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESCR") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="IS_REPORT"><ItemTemplate><asp:CheckBox ID="chkIsReport" runat="server" Checked='<%# Eval("IS_REPORT").ToString() == "T" %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
