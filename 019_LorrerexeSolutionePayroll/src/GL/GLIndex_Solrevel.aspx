<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLIndex_Solrevel.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLIndex_Solrevel" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLIndex_Solrevel</title>
</head>
<body>
    <form id="form1" runat="server">
        mtsddlCompany <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="lblPosting" runat="server" />
        txtPostingDate <asp:TextBox ID="txtPostingDate" runat="server" />
        txtCurrentDate <asp:TextBox ID="txtCurrentDate" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtCurrentDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtCurrentDate" ErrorMessage="RequiredFieldValidator4" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        <asp:Button ID="btnExtract" runat="server" Text="btnExtract" OnClick="btnExtract_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployee" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        <asp:Label ID="lblFoundRecord" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="btnFakeCancel" runat="server" Text="btnFakeCancel" />
        <asp:Button ID="btnFakeTarget" runat="server" Text="btnFakeTarget" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeTarget" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
