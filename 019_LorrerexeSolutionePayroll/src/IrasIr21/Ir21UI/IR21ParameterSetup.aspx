<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR21ParameterSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR21ParameterSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR21ParameterSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <table id="Table1" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        txtFullName <asp:TextBox ID="txtFullName" runat="server" />
        txtContactPerson <asp:TextBox ID="txtContactPerson" runat="server" />
        txtDesignation <asp:TextBox ID="txtDesignation" runat="server" />
        txtTelePhone <asp:TextBox ID="txtTelePhone" runat="server" />
        txtMobliePhone <asp:TextBox ID="txtMobliePhone" runat="server" />
        txtFax <asp:TextBox ID="txtFax" runat="server" />
        txtEmail <asp:TextBox ID="txtEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtEmail" ErrorMessage="RegularExpressionValidator1" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" />
        txtERISStartUpDate <asp:TextBox ID="txtERISStartUpDate" runat="server" />
        <asp:CheckBox ID="chkConvertFromPaySw" runat="server" Text="chkConvertFromPaySw" />
        ddlConvertuptoPeriod <asp:DropDownList ID="ddlConvertuptoPeriod" runat="server" />
        <input type="hidden" id="hidUserID" runat="server" />
        <input type="hidden" id="hidLoginUserID" runat="server" />
        <input type="hidden" id="hidLoginYear" runat="server" />
    </form>
</body>
</html>
