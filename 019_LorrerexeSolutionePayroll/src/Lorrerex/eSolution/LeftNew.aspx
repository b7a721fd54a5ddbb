<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeftNew.aspx.cs" Inherits="Lorrerex.eSolution.LeftNew" %>
<%@ Assembly Name="Lorrerex.eSolution.ePayroll.Adapter" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeftNew</title>
</head>
<body>
    <form id="form1" runat="server">
        ddlApplication <asp:DropDownList ID="ddlApplication" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" />
        <div id="dvMenu" runat="server"></div>
        <asp:PlaceHolder ID="controlHolder" runat="server" />
        <table><tr><td id="tdArrowLeft" runat="server"></td></tr></table>
    </form>
</body>
</html>
