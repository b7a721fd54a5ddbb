<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebImportMod.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebImportMod" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebImportMod</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divmain" runat="server"></div>
        <igtab:UltraWebTab ID="UltraWebTab1" runat="server" />
        WebCombo2 <igcmbo:WebCombo ID="WebCombo2" runat="server" />
        WebCombo1 <igcmbo:WebCombo ID="WebCombo1" runat="server" />
        <igtbl:UltraWebGrid ID="UltraWebGrid1" runat="server" />
    </form>
</body>
</html>
