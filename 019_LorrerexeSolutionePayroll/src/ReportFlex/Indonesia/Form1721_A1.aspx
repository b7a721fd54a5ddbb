<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Form1721_A1.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.Form1721_A1" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Form1721_A1</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="Label2" runat="server" />
        ddlCompany <cdd:ePayrollDropDown ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_onChanged" AutoPostBack="true" />
        <asp:Label ID="lblName" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="lblNPWP" runat="server" />
        txtNPWP <asp:TextBox ID="txtNPWP" runat="server" />
        <asp:Label ID="lblDate" runat="server" />
        txtDate <asp:TextBox ID="txtDate" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceHiredDateDetail" runat="server" TargetControlID="txtDate" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
    </form>
</body>
</html>
