<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YearToDateUpdate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.YearToDateUpdate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>YearToDateUpdate</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
