<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_UENSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_UENSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_UENSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
        ddlUENNo <asp:DropDownList ID="ddlUENNo" runat="server" OnSelectedIndexChanged="ddlUENNo_SelectedIndexChanged" AutoPostBack="true" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
        <asp:GridView ID="gvMain" runat="server" />
    </form>
</body>
</html>
