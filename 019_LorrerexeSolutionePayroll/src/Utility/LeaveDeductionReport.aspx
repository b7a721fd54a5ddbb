<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveDeductionReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveDeductionReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveDeductionReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upLeaveDeduct" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:ValidationSummary ID="vsLeaveTakenRpt" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" />
        <asp:Panel ID="pnlOption" runat="server" />
        rdoList <asp:RadioButtonList ID="rdoList" runat="server" OnSelectedIndexChanged="rdoList_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="P" Text="Period" Selected="True" />
            <asp:ListItem Value="D" Text="Leave Date" />
            <asp:ListItem Value="N" Text="None" />
        </asp:RadioButtonList>
        <asp:MultiView ID="mvFilter" runat="server">
            <asp:View ID="vPeriod" runat="server"></asp:View>
            <asp:View ID="vDate" runat="server"></asp:View>
            <asp:View ID="vNone" runat="server"></asp:View>
        </asp:MultiView>
        <table id="tblPeriod" runat="server"><tr><td></td></tr></table>
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <table id="tblDate" runat="server"><tr><td></td></tr></table>
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ErrorMessage="CompareValidator1" />
        <table id="tblNone" runat="server"><tr><td></td></tr></table>
        <asp:CheckBox ID="CheckBox1" runat="server" Text="CheckBox1" />
        <asp:Panel ID="pnlSortBy" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server">
            <asp:ListItem Value="DEN" Text="Department, Employee No, Name" />
            <asp:ListItem Value="DNE" Text="Department, Name, Employee No" />
        </asp:DropDownList>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnReport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
