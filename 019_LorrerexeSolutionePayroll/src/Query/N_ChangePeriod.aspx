<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ChangePeriod.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.N_ChangePeriod" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_ChangePeriod</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblChangePeriodHeader" runat="server" />
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" />
        ddlMonth <asp:DropDownList ID="ddlMonth" runat="server" />
        ddlChangeCycle <asp:DropDownList ID="ddlChangeCycle" runat="server" />
        <asp:Button ID="btn" runat="server" Text="btn" OnClick="btnChange_Click" />
    </form>
</body>
</html>
