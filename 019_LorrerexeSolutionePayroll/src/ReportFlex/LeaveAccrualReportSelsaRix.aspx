<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveAccrualReportSelsaRix.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LeaveAccrualReportSelsaRix" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveAccrualReportSelsaRix</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        rdoReportType <asp:RadioButtonList ID="rdoReportType" runat="server"><asp:ListItem Value="L" Selected="True">Leave Accrual</asp:ListItem><asp:ListItem Value="B">Bonus Accrual</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblBonusFactor" runat="server" />
        txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
        ddlCompanyList <asp:DropDownList ID="ddlCompanyList" runat="server" />
        <asp:CheckBox ID="chkIncludeTerminatedStaff" runat="server" Text="chkIncludeTerminatedStaff" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnExcelDetails" runat="server" Text="btnExcelDetails" OnClick="btnExcelDetails_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
