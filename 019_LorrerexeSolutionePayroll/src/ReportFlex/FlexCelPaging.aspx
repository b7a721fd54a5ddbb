<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FlexCelPaging.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.FlexCelPaging" %>
<%@ Assembly Name="Lorrerex.eSolution.ePayroll.Adapter" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>FlexCelPaging</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" />
        txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        txtEmpNoFrom <asp:TextBox ID="txtEmpNoFrom" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        txtEmpNoTo <asp:TextBox ID="txtEmpNoTo" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnClick="btnFirst_Click" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnClick="btnPrevious_Click" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnClick="btnNext_Click" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnClick="btnLast_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
