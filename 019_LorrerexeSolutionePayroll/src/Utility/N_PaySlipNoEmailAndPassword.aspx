<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_PaySlipNoEmailAndPassword.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_PaySlipNoEmailAndPassword" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_PaySlipNoEmailAndPassword</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server"></div>
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenerateExcel_Click" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
