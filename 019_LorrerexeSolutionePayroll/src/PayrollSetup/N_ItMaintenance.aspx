<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ItMaintenance.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_ItMaintenance" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_ItMaintenance</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
        <asp:Label ID="lblDetailMessage" runat="server" />
        txtNricLastdigit <asp:TextBox ID="txtNricLastdigit" runat="server" />
        <asp:Button ID="btnRetrieve" runat="server" Text="btnRetrieve" OnClick="btnRetrieve_Click" />
        <asp:Label ID="Label1" runat="server" />
        ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        txtCompany <asp:TextBox ID="txtCompany" runat="server" />
        txtDeparment <asp:TextBox ID="txtDeparment" runat="server" />
        txtADID <asp:TextBox ID="txtADID" runat="server" />
        txtEmail <asp:TextBox ID="txtEmail" runat="server" />
        <asp:RegularExpressionValidator ID="regexEmailValid" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="regexEmailValid" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCacenl" runat="server" Text="btnCacenl" OnClick="btnCacenl_Click" />
    </form>
</body>
</html>
