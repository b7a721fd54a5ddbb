<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CPFReturnReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.CPFReturnReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CPFReturnReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnCloseSelection" runat="server" Text="btnCloseSelection" OnClick="btnCloseSelection_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnGenerateExcel_Click" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" />
        ddlSortedBy <asp:DropDownList ID="ddlSortedBy" runat="server">
            <asp:ListItem Value="EMPCODE">Employee No</asp:ListItem>
            <asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem>
        </asp:DropDownList>
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server" />
        <asp:Label ID="lblInterestFWLevy" runat="server" />
        txtInterestFWLevy <asp:TextBox ID="txtInterestFWLevy" runat="server" />
        <asp:Label ID="lblInterestCPFContribution" runat="server" />
        txtInterestCPFContribution <asp:TextBox ID="txtInterestCPFContribution" runat="server" />
        <asp:Label ID="lblAdditionalFWL" runat="server" />
        txtAdditionalFWL <asp:TextBox ID="txtAdditionalFWL" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:CheckBox ID="chkExludeFWL" runat="server" Text="chkExludeFWL" />
        <table><tr id="trGB1" runat="server"><td></td></tr></table>
        ddlGroupBy1 <asp:DropDownList ID="ddlGroupBy1" runat="server">
            <asp:ListItem Value="">None</asp:ListItem>
            <asp:ListItem Value="COM">Company</asp:ListItem>
            <asp:ListItem Value="DEP">Department</asp:ListItem>
            <asp:ListItem Value="CAT">Category</asp:ListItem>
            <asp:ListItem Value="CST">Cost Centre</asp:ListItem>
            <asp:ListItem Value="SEC">Section</asp:ListItem>
            <asp:ListItem Value="DIV">Division</asp:ListItem>
        </asp:DropDownList>
        <table><tr id="trGB2" runat="server"><td></td></tr></table>
        ddlGroupBy2 <asp:DropDownList ID="ddlGroupBy2" runat="server">
            <asp:ListItem Value="">None</asp:ListItem>
            <asp:ListItem Value="COM">Company</asp:ListItem>
            <asp:ListItem Value="DEP">Department</asp:ListItem>
            <asp:ListItem Value="CAT">Category</asp:ListItem>
            <asp:ListItem Value="CST">Cost Centre</asp:ListItem>
            <asp:ListItem Value="SEC">Section</asp:ListItem>
            <asp:ListItem Value="DIV">Division</asp:ListItem>
        </asp:DropDownList>
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnOpenSelection" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
