<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SalaryReconciliationReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.SalaryReconciliationReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SalaryReconciliationReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upSalaryRecon" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server"><asp:ListItem Value="S">Standard</asp:ListItem><asp:ListItem Value="L">Landscape</asp:ListItem><asp:ListItem Value="J">Landscape (joined employees)</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label2" runat="server" />
        rdoSortBy <asp:RadioButtonList ID="rdoSortBy" runat="server"><asp:ListItem Value="Emp_No" Selected="True">Employee No</asp:ListItem><asp:ListItem Value="Emp_Name">Employee Name</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
