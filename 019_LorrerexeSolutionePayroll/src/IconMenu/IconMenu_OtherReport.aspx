<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_OtherReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_OtherReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_OtherReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <ul>
            <li><a href="../MailMerge/MailMerge.aspx">Mail Merge</a></li>
            <li><a href="../EmailMerge/EmailMerge.aspx">E-mail Merge</a></li>
            <li><a href="../Query/BackPay.aspx">Back Pay</a></li>
        </ul>
    </form>
</body>
</html>
