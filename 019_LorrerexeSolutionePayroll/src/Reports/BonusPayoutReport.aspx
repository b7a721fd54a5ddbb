<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BonusPayoutReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.BonusPayoutReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BonusPayoutReport</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
