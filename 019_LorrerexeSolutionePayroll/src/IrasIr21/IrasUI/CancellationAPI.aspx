<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CancellationAPI.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.CancellationAPI" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CancellationAPI</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvSubmitted" runat="server" />
        <div id="legnedEntry" runat="server"></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnFirstNPO" runat="server" Text="btnFirstNPO" />
        <asp:Button ID="btnPreviousNPO" runat="server" Text="btnPreviousNPO" />
        ddlNextPageNo <asp:DropDownList ID="ddlNextPageNo" runat="server" OnSelectedIndexChanged="ddlNextPageNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextNPO" runat="server" Text="btnNextNPO" />
        <asp:Button ID="btnLastNPO" runat="server" Text="btnLastNPO" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvDetails" runat="server" OnDataBound="gvDetails_DataBound" />
    </form>
</body>
</html>
