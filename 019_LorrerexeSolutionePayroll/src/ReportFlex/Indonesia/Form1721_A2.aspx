<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Form1721_A2.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.Form1721_A2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Form1721_A2</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_onChanged" AutoPostBack="true" />
        <asp:Label ID="lblWife" runat="server" />
        txtWife <asp:TextBox ID="txtWife" runat="server" />
        <asp:Label ID="lblChild" runat="server" />
        txtChild <asp:TextBox ID="txtChild" runat="server" />
        <asp:Label ID="lblBenefit" runat="server" />
        txtBenefit <asp:TextBox ID="txtBenefit" runat="server" />
        <asp:Label ID="lblStructure" runat="server" />
        txtStruct <asp:TextBox ID="txtStruct" runat="server" />
        <asp:Label ID="lblRice" runat="server" />
        txtRice <asp:TextBox ID="txtRice" runat="server" />
        <asp:Label ID="lblCourse" runat="server" />
        txtCourse <asp:TextBox ID="txtCourse" runat="server" />
        <asp:Label ID="lblOther" runat="server" />
        txtOthers <asp:TextBox ID="txtOthers" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
    </form>
</body>
</html>
