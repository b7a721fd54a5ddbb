<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="staff_mvt_report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.StaffMovementReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>StaffMovementReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upStaffMov" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlOption <asp:DropDownList ID="ddlOption" runat="server"><asp:ListItem Value="S">Monthly Staff Turnover</asp:ListItem><asp:ListItem Value="A">Annual Staff Turnover</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label2" runat="server" />
        ddlMethod <asp:DropDownList ID="ddlMethod" runat="server"><asp:ListItem Value="L">Last Month</asp:ListItem><asp:ListItem Value="C">Current Month</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupBy1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value="COMPANY">Company</asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="SECTION">Section</asp:ListItem><asp:ListItem Value="CATEGORY">Category</asp:ListItem><asp:ListItem Value="OCCUPATION">Occupation</asp:ListItem><asp:ListItem Value="JOB_GRADE">Job Grade</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem><asp:ListItem Value="COMPANY">Company</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="SECTION">Section</asp:ListItem><asp:ListItem Value="CATEGORY">Category</asp:ListItem><asp:ListItem Value="OCCUPATION">Occupation</asp:ListItem><asp:ListItem Value="JOB_GRADE">Job Grade</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chbExclude" runat="server" Text="chbExclude" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
