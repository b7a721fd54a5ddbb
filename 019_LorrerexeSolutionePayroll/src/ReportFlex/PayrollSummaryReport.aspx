<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollSummaryReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayrollSummaryReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayrollSummaryReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hidselect" runat="server" />
        <a id="f" runat="server">f</a>
        <a id="u" runat="server">u</a>
        <a id="ub" runat="server">ub</a>
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="E">End Month</asp:ListItem>
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="S">Special Period</asp:ListItem>
            <asp:ListItem Value="B">Bonus Period</asp:ListItem>
        </asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server">
            <asp:ListItem Value="1">Period 1</asp:ListItem>
            <asp:ListItem Value="2">Period 2</asp:ListItem>
            <asp:ListItem Value="3">Period 3</asp:ListItem>
            <asp:ListItem Value="4">Period 4</asp:ListItem>
            <asp:ListItem Value="5">Period 5</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Label ID="lblGroupBy1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        <asp:CheckBox ID="chkGB1PageBrake" runat="server" Text="chkGB1PageBrake" />
        <asp:CheckBox ID="chkGB1SubTotal" runat="server" Text="chkGB1SubTotal" />
        <asp:Label ID="lblGroupBy2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server" />
        <asp:CheckBox ID="chkGB2PageBrake" runat="server" Text="chkGB2PageBrake" />
        <asp:CheckBox ID="chkGB2SubTotal" runat="server" Text="chkGB2SubTotal" />
        <asp:Label ID="lblGroupBy3" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkExcludeZero" runat="server" Text="chkExcludeZero" />
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" OnClick="btnExportEXCEL_Click" Text="btnExportExcel" />
        <asp:Button ID="btnGenerateCode" runat="server" Text="btnGenerateCode" OnClick="btnGenerateCode_Click" />
        <asp:Button ID="btnSaveGeneral" runat="server" Text="btnSaveGeneral" OnClick="btnSaveGeneral_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        txtQuery <asp:TextBox ID="txtQuery" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        ddlTitle2 <asp:DropDownList ID="ddlTitle2" runat="server" DataTextField="Title" DataValueField="Title" />
        <asp:GridView ID="GVDetails" runat="server" />
        <asp:Button ID="btnNewQuery" runat="server" Text="btnNewQuery" />
        <asp:Button ID="btnSaveQuery" runat="server" Text="btnSaveQuery" OnClick="btnSaveQuery_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <div id="dvTitle" runat="server"></div>
        <asp:GridView ID="GVTitle" runat="server" />
        hidIsClientChanged <input type="text" id="hidIsClientChanged" runat="server" />
        <input type="hidden" id="hfAddNew" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:HiddenField ID="hdnField1" runat="server" />
    </form>
</body>
</html>
