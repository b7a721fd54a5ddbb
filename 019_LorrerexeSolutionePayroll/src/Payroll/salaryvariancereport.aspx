<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="salaryvariancereport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.salaryvariancereport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>salaryvariancereport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="smSalaryVarianceReport" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="content" runat="server"></div>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlGrouping <asp:DropDownList ID="ddlGrouping" runat="server" />
        <table><tr id="trCurrency" runat="server"><td></td></tr></table>
        ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenerateExcel_Click" />
        <asp:Button ID="btnGenerateBRATATIA" runat="server" Text="btnGenerateBRATATIA" OnClick="btnGenerateBRATATIA_Click" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnHidden" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
