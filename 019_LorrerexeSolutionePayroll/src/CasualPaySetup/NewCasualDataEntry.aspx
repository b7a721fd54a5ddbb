<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewCasualDataEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.NewCasualDataEntry" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="updatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:HiddenField ID="hfIndex" runat="server" />
    <asp:HiddenField ID="hfGridView1SV" runat="server" />
    <asp:HiddenField ID="hfGridView1SH" runat="server" />
    <asp:Button ID="bntLoadallowance" runat="server" Text="bntLoadallowance" OnClick="bntLoadallowance_Click" />
    ddlBatchNo <cdd:ePayrollDropDown ID="ddlBatchNo" runat="server" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnShowTotalAmount" runat="server" Text="btnShowTotalAmount" />
    ddlOtherOption <asp:DropDownList ID="ddlOtherOption" runat="server" />
    <asp:HiddenField ID="hfOtherOption" runat="server" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
    ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
    <input type="button" id="btnMap" runat="server" value="btnMap" />
    <asp:Panel ID="pnl" runat="server" />
    txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
    txtEmpCode <asp:TextBox ID="txtEmpCode" runat="server" />
    <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
    ddlEmpNoByDepartment <cdd:ePayrollDropDown ID="ddlEmpNoByDepartment" runat="server" />
    txtEmpName <asp:TextBox ID="txtEmpName" runat="server" />
    txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
    ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" />
    ddlSection <cdd:ePayrollDropDown ID="ddlSection" runat="server" />
    txtSection <asp:TextBox ID="txtSection" runat="server" />
    txtVoucher <asp:TextBox ID="txtVoucher" runat="server" />
    txtPdate <asp:TextBox ID="txtPdate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtPdate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    txtHourDay <asp:TextBox ID="txtHourDay" runat="server" />
    txtRATE <asp:TextBox ID="txtRATE" runat="server" />
    txtAmount <asp:TextBox ID="txtAmount" runat="server" />
    txtTotalAmount <asp:TextBox ID="txtTotalAmount" runat="server" />
    ddlAllowCode1 <cdd:ePayrollDropDown ID="ddlAllowCode1" runat="server" />
    txtAllowAmount1 <asp:TextBox ID="txtAllowAmount1" runat="server" />
    ddlAllowCode2 <cdd:ePayrollDropDown ID="ddlAllowCode2" runat="server" />
    txtAllowAmount2 <asp:TextBox ID="txtAllowAmount2" runat="server" />
    ddlAllowCode3 <cdd:ePayrollDropDown ID="ddlAllowCode3" runat="server" />
    txtAllowAmount3 <asp:TextBox ID="txtAllowAmount3" runat="server" />
    ddlAllowCode4 <cdd:ePayrollDropDown ID="ddlAllowCode4" runat="server" />
    txtAllowAmount4 <asp:TextBox ID="txtAllowAmount4" runat="server" />
    ddlAllowCode5 <cdd:ePayrollDropDown ID="ddlAllowCode5" runat="server" />
    txtAllowAmount5 <asp:TextBox ID="txtAllowAmount5" runat="server" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
    ddlFreezeColumn <asp:DropDownList ID="ddlFreezeColumn" runat="server" />
    <asp:Label ID="lblMessaeg" runat="server" />
    ddlSearch <asp:DropDownList ID="ddlSearch" runat="server" />
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
    <asp:GridView ID="gvDataEntry" runat="server" OnRowDataBound="gvDataEntry_RowDataBound" />
    <asp:Label ID="lblTotalHour" runat="server" />
    <asp:Label ID="lblTotalAmount" runat="server" />
    txtCopyOldBatchNo <asp:TextBox ID="txtCopyOldBatchNo" runat="server" />
    txtCopyOldBatchDesc <asp:TextBox ID="txtCopyOldBatchDesc" runat="server" />
    ddlCopyPeriod <asp:DropDownList ID="ddlCopyPeriod" runat="server" />
    ddlCopyCycle <asp:DropDownList ID="ddlCopyCycle" runat="server" />
    ddlCopyNewBatchNo <asp:DropDownList ID="ddlCopyNewBatchNo" runat="server" />
    <asp:Button ID="btnCopyBatchNo" runat="server" Text="btnCopyBatchNo" OnClick="btnCopyBatchNo_Click" />
    txtRenameBatchNo <asp:TextBox ID="txtRenameBatchNo" runat="server" />
    txtRenameBatchDesc <asp:TextBox ID="txtRenameBatchDesc" runat="server" />
    ddlRenamePeriod <asp:DropDownList ID="ddlRenamePeriod" runat="server" />
    ddlRenameCycle <asp:DropDownList ID="ddlRenameCycle" runat="server" />
    ddlRenameNewBatchNo <asp:DropDownList ID="ddlRenameNewBatchNo" runat="server" />
    <asp:Button ID="btnRenameBatch" runat="server" Text="btnRenameBatch" OnClick="btnRenameBatch_Click" />
    <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
</asp:Content>
