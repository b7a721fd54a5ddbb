<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CPFReturnReport_MSO.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.CPFReturnReport_MSO" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CPFReturnReport_MSO</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnCloseSelection" runat="server" Text="btnCloseSelection" OnClick="btnCloseSelection_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lblMSOAccNo" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenerateExcel_Click" />
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        ddlSortedBy <asp:DropDownList ID="ddlSortedBy" runat="server" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        txtInterestFWLevy <asp:TextBox ID="txtInterestFWLevy" runat="server" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        txtInterestCPFContribution <asp:TextBox ID="txtInterestCPFContribution" runat="server" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        txtAdditionalFWL <asp:TextBox ID="txtAdditionalFWL" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExludeFWL" runat="server" Text="chkExludeFWL" />
        <input type="hidden" id="hidMediSaveScheme" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnOpenSelection" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
