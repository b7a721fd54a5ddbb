<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ClaimableLeaveReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ClaimableLeaveReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ClaimableLeaveReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <a id="ReportParam" runat="server">ReportParam</a>
        <a id="LeaveMapping" runat="server">LeaveMapping</a>
        <asp:UpdatePanel ID="upLeaveCost" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlLeave <asp:DropDownList ID="ddlLeave" runat="server"><asp:ListItem Value="CHILDLVE">Childcare Leave</asp:ListItem><asp:ListItem Value="ECHILD">Extended Childcare Leave</asp:ListItem><asp:ListItem Value="EMATE">Extended Maternity Leave</asp:ListItem><asp:ListItem Value="PATE">Government Paid Paternity Leave</asp:ListItem><asp:ListItem Value="SPATE">Shared Parental Leave</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label1" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="Show" ValueFieldName="EMP_NO" />
        <asp:Label ID="lblPaycodeFrom" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Panel ID="pnlOption" runat="server" />
        <asp:MultiView ID="mvFilter" runat="server">
            <asp:View ID="vDate" runat="server"></asp:View>
        </asp:MultiView>
        <table id="tblDate" runat="server"><tr><td></td></tr></table>
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ErrorMessage="CompareValidator1" />
        <asp:Panel ID="pnlSortBy" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="COMPANY">Company</asp:ListItem><asp:ListItem Value="SECTION">Section</asp:ListItem><asp:ListItem Value="DIVISION">Division</asp:ListItem></asp:DropDownList>
        ddlSortBy2 <asp:DropDownList ID="ddlSortBy2" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
