<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Frm_Default.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IR21_Default" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR21_Default</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
