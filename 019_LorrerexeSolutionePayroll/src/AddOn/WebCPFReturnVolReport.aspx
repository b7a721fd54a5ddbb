<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebCPFReturnVolReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebCPFReturnVolReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebCPFReturnVolReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExportExcel_onclick" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" OnClick="btnOpenSelection_Click" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        WebNumInterestFWL <lc:WebNumericEdit ID="WebNumInterestFWL" runat="server" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        WebNumInterestCPF <lc:WebNumericEdit ID="WebNumInterestCPF" runat="server" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        WebNumAddFWL <lc:WebNumericEdit ID="WebNumAddFWL" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
