<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Leavebalance.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Leave.LeaveBalance" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeaveBalance</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnShowDialog" runat="server" Text="btnShowDialog" OnClick="btnShowDialog_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderDialogue" runat="server" TargetControlID="btnHidden" PopupControlID="PanelLeaveBalance" />
        <asp:Panel ID="PanelLeaveBalance" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelRange" runat="server" />
        <asp:Label ID="lblLvCode" runat="server" />
        ddlLvCodeFrom <asp:DropDownList ID="ddlLvCodeFrom" runat="server" />
        ddlLvCodeTo <asp:DropDownList ID="ddlLvCodeTo" runat="server" />
        <asp:Label ID="lblEmpCode" runat="server" />
        txtEmpCodeFrom <asp:TextBox ID="txtEmpCodeFrom" runat="server" />
        <asp:Button ID="btnEmpCodeFrom" runat="server" Text="btnEmpCodeFrom" OnClick="btnEmpCodeFrom_Click" />
        txtEmpCodeTo <asp:TextBox ID="txtEmpCodeTo" runat="server" />
        <asp:Button ID="btnEmpCodeTo" runat="server" Text="btnEmpCodeTo" OnClick="btnEmpCodeTo_Click" />
        <asp:Label ID="lblDepartment" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        <asp:Label ID="lblDate" runat="server" />
        txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
        <asp:Button ID="btnDateFrom" runat="server" Text="btnDateFrom" />
        txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
        <asp:Button ID="btnDateTo" runat="server" Text="btnDateTo" />
        <asp:Panel ID="PanelOption" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server">
            <asp:ListItem Value="EMPSERV.DEPARTMENT" Text="Department" />
            <asp:ListItem Value="EMP_LVTX.EMPCODE" Text="Employee" />
        </asp:DropDownList>
        <asp:Label ID="lblGroupby3" runat="server" />
        ddlGroupby3 <asp:DropDownList ID="ddlGroupby3" runat="server">
            <asp:ListItem Value="EMP_LVTX.EMPCODE" Text="Employee" />
            <asp:ListItem Value="EMPSERV.DEPARTMENT" Text="Department" />
        </asp:DropDownList>
        <asp:Label ID="lblOption1" runat="server" />
        <asp:CheckBox ID="chb1" runat="server" Text="chb1" />
        <asp:Label ID="lblOption2" runat="server" />
        <asp:CheckBox ID="chb2" runat="server" Text="chb2" />
        <asp:Label ID="lblOption3" runat="server" />
        <asp:CheckBox ID="chb3" runat="server" Text="chb3" />
        <asp:Label ID="lblOption4" runat="server" />
        <asp:CheckBox ID="chb4" runat="server" Text="chb4" />
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="chb5" runat="server" Text="chb5" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDateFrom" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDateTo" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderEmployee" runat="server" TargetControlID="btnCancel" PopupControlID="PanelEmployee" />
        <asp:Panel ID="PanelEmployee" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:GridView ID="GridEmployee" runat="server" OnSelectedIndexChanging="GridEmployee_SelectedIndexChanging" />
        txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
        <asp:Button ID="btnEmpSearch" runat="server" Text="btnEmpSearch" OnClick="btnEmpSearch_Click" />
        <asp:Button ID="btnEmpCancel" runat="server" Text="btnEmpCancel" />
    </form>
</body>
</html>
