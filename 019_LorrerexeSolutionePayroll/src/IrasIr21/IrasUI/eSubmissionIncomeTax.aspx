<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="eSubmissionIncomeTax.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.eSubmissionIncomeTax" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>eSubmissionIncomeTax</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanger1" runat="server" />
        <asp:Button ID="btnGetTotalCount" runat="server" Text="btnGetTotalCount" OnClick="btnGetTotalCount_Click" />
        <asp:Label ID="lblTitle" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:CheckBox ID="chkIR8A" runat="server" Text="chkIR8A" />
        txtIR8A <asp:TextBox ID="txtIR8A" runat="server" />
        <asp:Label ID="lblTotalIR8AEmpCount" runat="server" />
        <asp:CheckBox ID="chkIR8S" runat="server" Text="chkIR8S" />
        txtIR8S <asp:TextBox ID="txtIR8S" runat="server" />
        <asp:Label ID="lblTotalIR8SEmpCount" runat="server" />
        <asp:CheckBox ID="chkA8A" runat="server" Text="chkA8A" />
        txtAppendix8A <asp:TextBox ID="txtAppendix8A" runat="server" />
        <asp:Label ID="lblTotalAP8AEmpCount" runat="server" />
        <asp:CheckBox ID="chkA8B" runat="server" Text="chkA8B" />
        txtAppendix8B <asp:TextBox ID="txtAppendix8B" runat="server" />
        <asp:Label ID="lblTotalA8BEmpCount" runat="server" />
        <asp:CheckBox ID="chkIR8ASupplement" runat="server" Text="chkIR8ASupplement" />
        txtIR8ASupplement <asp:TextBox ID="txtIR8ASupplement" runat="server" />
        <asp:Label ID="lblTotalIR8ASupp" runat="server" />
        <asp:CheckBox ID="chkGeneratePayZero" runat="server" Text="chkGeneratePayZero" />
        <asp:CheckBox ID="chkExclude21" runat="server" Text="chkExclude21" />
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" ><asp:ListItem Value="O" /><asp:ListItem Value="A" /></asp:DropDownList>
        <asp:CheckBox ID="chkIsNegative" runat="server" Text="chkIsNegative" />
        ddlNameofCpf <asp:DropDownList ID="ddlNameofCpf" runat="server" ><asp:ListItem Value="0" Text="CENTRAL PROVIDENT FUND" /></asp:DropDownList>
        <table><tr><td id="tdDate" runat="server"></td></tr></table>
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnXML" runat="server" Text="btnXML" />
    </form>
</body>
</html>
