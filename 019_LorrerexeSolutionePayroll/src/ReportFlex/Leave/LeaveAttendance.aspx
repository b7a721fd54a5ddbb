<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveAttendance.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Leave.LeaveAttendance" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeaveAttendance</title>
</head>
<body>
    <form id="form1" runat="server">
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnShowDialog" runat="server" Text="btnShowDialog" OnClick="btnShowDialog_Click" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderDialogue" runat="server" TargetControlID="btnHidden" PopupControlID="PanelLeaveBalance" />
        <asp:Panel ID="PanelLeaveBalance" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblLvCode" runat="server" />
        ddlLvCodeFrom <asp:DropDownList ID="ddlLvCodeFrom" runat="server" />
        ddlLvCodeTo <asp:DropDownList ID="ddlLvCodeTo" runat="server" />
        <asp:Label ID="lblEmpCode" runat="server" />
        txtEmpCodeFrom <asp:TextBox ID="txtEmpCodeFrom" runat="server" />
        <asp:Button ID="btnEmpCodeFrom" runat="server" Text="btnEmpCodeFrom" OnClick="btnEmpCodeFrom_Click" />
        txtEmpCodeTo <asp:TextBox ID="txtEmpCodeTo" runat="server" />
        <asp:Button ID="btnEmpCodeTo" runat="server" Text="btnEmpCodeTo" OnClick="btnEmpCodeTo_Click" />
        <asp:Label ID="lblDepFrom" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        <asp:Panel ID="PanelOption" runat="server" />
        rblPrintOption <asp:RadioButtonList ID="rblPrintOption" runat="server">
            <asp:ListItem Value="D" Text="Detail" Selected="True" />
            <asp:ListItem Value="S" Text="Summary" />
        </asp:RadioButtonList>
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
