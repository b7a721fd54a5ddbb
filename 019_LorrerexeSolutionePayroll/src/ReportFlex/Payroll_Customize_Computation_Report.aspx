<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Payroll_Customize_Computation_Report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Payroll_Customize_Computation_Report" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Payroll_Customize_Computation_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblSortby1" runat="server" />
        ddlSortby1 <asp:DropDownList ID="ddlSortby1" runat="server" />
        <asp:Label ID="lblSortby2" runat="server" />
        ddlSortby2 <asp:DropDownList ID="ddlSortby2" runat="server" />
        <asp:Label ID="lblSortby3" runat="server" />
        ddlSortby3 <asp:DropDownList ID="ddlSortby3" runat="server" />
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:CheckBox ID="chkExcludeZero" runat="server" Text="chkExcludeZero" />
        <asp:Button ID="btnPDFExport" runat="server" Text="btnPDFExport" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExcelExport" runat="server" Text="btnExcelExport" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
