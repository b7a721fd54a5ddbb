<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IndexForm_IR21.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IndexForm_IR21" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IndexForm_IR21</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        rdoTypeOfForm <asp:RadioButtonList ID="rdoTypeOfForm" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rdoTypeOfForm_OnChanged"><asp:ListItem Value="0" Text="Original" /><asp:ListItem Value="1" Text="Additional" /><asp:ListItem Value="2" Text="Amended" /></asp:RadioButtonList>
        <div id="datespan" runat="server"></div>
        txtFromIR21Dated <asp:TextBox ID="txtFromIR21Dated" runat="server" />
        <asp:Button ID="btntxtFromIR21Dated" runat="server" Text="btntxtFromIR21Dated" />
        <asp:Label ID="Label2" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceOCCP_TO" runat="server" TargetControlID="txtFromIR21Dated" />
        <asp:RegularExpressionValidator ID="revOCCP_TO" runat="server" ControlToValidate="txtFromIR21Dated" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revOCCP_TO" />
        <asp:CheckBox ID="chkcompleteappendix" runat="server" Text="chkcompleteappendix" />
        <asp:CheckBox ID="chkincludeonlyemployee" runat="server" Text="chkincludeonlyemployee" />
        <asp:CheckBox ID="chkIncludePRforIR21" runat="server" Text="chkIncludePRforIR21" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportEXCEL_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    </form>
</body>
</html>
