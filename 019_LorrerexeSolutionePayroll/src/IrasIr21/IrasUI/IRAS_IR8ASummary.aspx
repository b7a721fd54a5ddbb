<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_IR8ASummary.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_IR8ASummary" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_IR8ASummary</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblOrgantionName" runat="server" />
        <asp:Label ID="lblOrganizationID" runat="server" />
        <asp:Label ID="lblBathIndicator" runat="server" />
        <asp:Label ID="lblBasicYear" runat="server" />
        <asp:Label ID="lblNumberofRecord" runat="server" />
        <asp:Label ID="lblSalary" runat="server" />
        <asp:Label ID="lblCpf" runat="server" />
        <asp:Label ID="lblBonus" runat="server" />
        <asp:Label ID="lblDirectorFees" runat="server" />
        <asp:Label ID="lblOther" runat="server" />
        <asp:Label ID="lblDonation" runat="server" />
        <asp:Label ID="lblProfilt" runat="server" />
        <asp:Label ID="lblMBF" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:GridView ID="gvSummary" runat="server" />
    </form>
</body>
</html>
