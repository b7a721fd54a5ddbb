<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLIndex_Cheer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLIndex_Cheer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GLIndex_Cheer</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblPosting" runat="server" />
        txtPostingDate <asp:TextBox ID="txtPostingDate" runat="server" />
        txtCurrentDate <asp:TextBox ID="txtCurrentDate" runat="server" />
        <asp:Button ID="btnPassExpDate" runat="server" Text="btnPassExpDate" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEPassportExpDate" runat="server" TargetControlID="txtPostingDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtPostingDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtPostingDate" ErrorMessage="RequiredFieldValidator4" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtPostingDate" Operator="DataTypeCheck" Type="Date" ErrorMessage="CompareValidator1" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Button ID="btnStart" runat="server" Text="btnStart" OnClick="btnStart_Click" />
        <asp:Button ID="btnStartPreview" runat="server" Text="btnStartPreview" OnClick="btnStartPreview_Click" />
        <asp:Button ID="btnSAP" runat="server" Text="btnSAP" OnClick="btnSAP_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    </form>
</body>
</html>
