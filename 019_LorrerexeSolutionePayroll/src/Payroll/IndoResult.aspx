<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IndoResult.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.IndoResult" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IndoResult</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server"></div>
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
    </form>
</body>
</html>
