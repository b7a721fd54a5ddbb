<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FixedAllowance.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.FixedAllowance" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>FixedAllowance</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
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
        <asp:CheckBox ID="chkGB1PageBrake" runat="server" Text="chkGB1PageBrake" />
        <asp:CheckBox ID="chkGB1SubTotal" runat="server" Text="chkGB1SubTotal" />
        <asp:Label ID="sortby" runat="server" />
        rdoOrderBy <asp:RadioButtonList ID="rdoOrderBy" runat="server"><asp:ListItem Value="EMP_NO" Selected="True">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" OnClick="btnExportEXCEL_Click" Text="btnExportExcel" />
        <asp:Label ID="Label2" runat="server" />
        txtQuery <asp:TextBox ID="txtQuery" runat="server" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Label ID="lblRWISearchHeading" runat="server" />
        <asp:Label ID="lblRWISearchDescription" runat="server" />
        <asp:GridView ID="GVAllowCode" runat="server" />
        <asp:Button ID="AddButton" runat="server" Text="AddButton" OnClick="AddButton_Click" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        ddlTitle2 <asp:DropDownList ID="ddlTitle2" runat="server" DataTextField="Title" DataValueField="Title" />
        <asp:GridView ID="GVDetails" runat="server" />
        <asp:Button ID="btnSaveGeneral" runat="server" Text="btnSaveGeneral" OnClick="btnSaveGeneral_Click" />
        <asp:Button ID="btnNewQuery" runat="server" Text="btnNewQuery" />
        <asp:Button ID="btnSaveQuery" runat="server" Text="btnSaveQuery" OnClick="btnSaveQuery_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <div id="dvTitles" runat="server"></div>
        <asp:GridView ID="GVTitles" runat="server" />
        hidIsClientChanged <input type="text" id="hidIsClientChanged" runat="server" />
        <input type="hidden" id="hfAddNew" runat="server" />
        <asp:HiddenField ID="hdnField1" runat="server" />
    </form>
</body>
</html>
