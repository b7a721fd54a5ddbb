<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_GLIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.N_GLIndex" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc1" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_GLIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        mtsddlJobGrade <uc1:MultiSelectDropDownList ID="mtsddlJobGrade" runat="server" />
        mtsddlCategory <uc1:MultiSelectDropDownList ID="mtsddlCategory" runat="server" />
        mtsddlQuery <uc1:MultiSelectDropDownList ID="mtsddlQuery" runat="server" />
        mtsddlCompany <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" Visible="false" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        txtGLJournalID <asp:TextBox ID="txtGLJournalID" runat="server" />
        txtHeader <asp:TextBox ID="txtHeader" runat="server" />
        ddlJournalType <asp:DropDownList ID="ddlJournalType" runat="server" />
        txtAccountMonth <asp:TextBox ID="txtAccountMonth" runat="server" />
        ddlReversal <asp:DropDownList ID="ddlReversal" runat="server">
            <asp:ListItem Value="Y">Yes</asp:ListItem>
            <asp:ListItem Value="N">No</asp:ListItem>
        </asp:DropDownList>
        txtPostingDate <asp:TextBox ID="txtPostingDate" runat="server" />
        txtDocDate <asp:TextBox ID="txtDocDate" runat="server" />
        txtEntryDesc <asp:TextBox ID="txtEntryDesc" runat="server" />
        txtEntryDesc1 <asp:TextBox ID="txtEntryDesc1" runat="server" />
        txtCustomTxt <asp:TextBox ID="txtCustomTxt" runat="server" />
        txtCustomTxt2 <asp:TextBox ID="txtCustomTxt2" runat="server" />
        txtCustomTxt3 <asp:TextBox ID="txtCustomTxt3" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:CheckBox ID="chkGroup" runat="server" Text="chkGroup" />
        <asp:Label ID="lblGLJournalID" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblJournalType" runat="server" />
        <asp:Label ID="lblAccountMonth" runat="server" />
        <asp:Label ID="lblReversal" runat="server" />
        <asp:Label ID="lblGLReportFor" runat="server" />
        ddlGLReportFor <asp:DropDownList ID="ddlGLReportFor" runat="server" />
        <asp:Label ID="lblGLReportType" runat="server" />
        ddlGLReportType <asp:DropDownList ID="ddlGLReportType" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddl1stOrderBy <asp:DropDownList ID="ddl1stOrderBy" runat="server">
            <asp:ListItem Value="">None</asp:ListItem>
            <asp:ListItem Value="Cost_Centre">Cost Centre</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label4" runat="server" />
        ddl2ndOrderBy <asp:DropDownList ID="ddl2ndOrderBy" runat="server">
            <asp:ListItem Value="">None</asp:ListItem>
            <asp:ListItem Value="Cost_Centre">Cost Centre</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label6" runat="server" />
        ddl3rdOrderBy <asp:DropDownList ID="ddl3rdOrderBy" runat="server">
            <asp:ListItem Value="">None</asp:ListItem>
            <asp:ListItem Value="Cost_Centre">Cost Centre</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblPosting" runat="server" />
        <asp:Label ID="lblDocDate" runat="server" />
        <asp:Label ID="lblEntryDesc" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:Label ID="lblEntryDesc1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="lblCustomTxt" runat="server" />
        <asp:Label ID="lblCustomTxt2" runat="server" />
        <asp:Label ID="lblCustomTxt3" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <asp:Label ID="lblTo" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:Panel ID="pancelCycle" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="E">End Month</asp:ListItem>
            <asp:ListItem Value="S">Special</asp:ListItem>
            <asp:ListItem Value="B">Bonus</asp:ListItem>
        </asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server">
            <asp:ListItem Value="1">Week 1</asp:ListItem>
            <asp:ListItem Value="2">Week 2</asp:ListItem>
            <asp:ListItem Value="3">Week 3</asp:ListItem>
            <asp:ListItem Value="4">Week 4</asp:ListItem>
            <asp:ListItem Value="5">Week 5</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Button ID="btnStandardReportPdf" runat="server" Text="btnStandardReportPdf" OnClick="btnStandardReportPdf_Click" />
        <asp:Button ID="btnStandardReportExcel" runat="server" Text="btnStandardReportExcel" OnClick="btnStandardReportExcel_Click" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        <asp:Button ID="btnExportApi" runat="server" Text="btnExportApi" />
        <asp:Button ID="btnExportFolder" runat="server" Text="btnExportFolder" />
        <asp:Button ID="btnExportCSV" runat="server" Text="btnExportCSV" />
        <asp:Button ID="btnCustomExcel" runat="server" Text="btnCustomExcel" OnClick="btnCustomExcel_Click" />
        <asp:Button ID="btnExportSAP" runat="server" Text="btnExportSAP" />
        <asp:Button ID="btnExportFTP" runat="server" Text="btnExportFTP" />
        <asp:Button ID="btnExportFWL" runat="server" Text="btnExportFWL" />
        <asp:Button ID="btnExportSFTP" runat="server" Text="btnExportSFTP" />
        <asp:Button ID="btnExportOracle" runat="server" Text="btnExportOracle" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    </form>
</body>
</html>
