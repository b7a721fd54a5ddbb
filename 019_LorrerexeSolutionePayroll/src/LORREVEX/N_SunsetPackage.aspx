<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_SunsetPackage.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_SunsetPackage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_SunsetPackage</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnDeleteRecord" runat="server" Text="btnDeleteRecord" />
        <asp:Button ID="btnLoadData" runat="server" Text="btnLoadData" OnLoad="btnLoadData_Load" />
        <asp:HiddenField ID="hfAutoID" runat="server" />
        <asp:HiddenField ID="hfDeleteID" runat="server" />
        <asp:HiddenField ID="hfAllowCode" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
        <asp:GridView ID="gvSetup" runat="server" />
        ddlAllowance <cdd:ePayrollDropDown ID="ddlAllowance" runat="server" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" />
        ddlScheme <asp:DropDownList ID="ddlScheme" runat="server" />
        ddlTier <asp:DropDownList ID="ddlTier" runat="server" />
        txtAmount <asp:TextBox ID="txtAmount" runat="server" />
    </form>
</body>
</html>
