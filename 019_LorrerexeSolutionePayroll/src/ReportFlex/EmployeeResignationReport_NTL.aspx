<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmployeeResignationReport_NTL.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.EmployeeResignationReport_NTL" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmployeeResignationReport_NTL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlLeaveFormula <asp:DropDownList ID="ddlLeaveFormula" runat="server"><asp:ListItem Value="GRPR">GRPR</asp:ListItem><asp:ListItem Value="F1">F1</asp:ListItem><asp:ListItem Value="F2">F2</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="Panel1" runat="server" />
        chkModule <asp:CheckBoxList ID="chkModule" runat="server"><asp:ListItem Value="D">Deduction</asp:ListItem><asp:ListItem Value="B">Benefit</asp:ListItem><asp:ListItem Value="A">Assets</asp:ListItem><asp:ListItem Value="T">Training</asp:ListItem></asp:CheckBoxList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
