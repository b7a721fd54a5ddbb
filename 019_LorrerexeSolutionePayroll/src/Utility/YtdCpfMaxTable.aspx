<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YtdCpfMaxTable.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.YtdCpfMaxTable" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>YtdCpfMaxTable</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
