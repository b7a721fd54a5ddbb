<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BM_Approval.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.BM_Approval" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BM_Approval</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
