<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewCasualDataEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.NewCasualDataEntry" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="updatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:HiddenField ID="hfIndex" runat="server" />
    <asp:HiddenField ID="hfGridView1SV" runat="server" />
    <asp:HiddenField ID="hfGridView1SH" runat="server" />
    <asp:Button ID="bntLoadallowance" runat="server" Text="bntLoadallowance" OnClick="bntLoadallowance_Click" />
    ddlBatchNo <cdd:ePayrollDropDown ID="ddlBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnShowTotalAmount" runat="server" Text="btnShowTotalAmount" />
    ddlOtherOption <asp:DropDownList ID="ddlOtherOption" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="CB" Text="Copy Batch" /><asp:ListItem Value="RB" Text="Rename Batch" /><asp:ListItem Value="EP" Text="Export All Batches" /></asp:DropDownList>
    <asp:HiddenField ID="hfOtherOption" runat="server" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlCycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem Value="E" Text="End Month" /><asp:ListItem Value="M" Text="Mid Month" /></asp:DropDownList>
    <input type="button" id="btnMap" runat="server" value="btnMap" />
    <asp:Panel ID="pnl" runat="server" />
    txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
    txtEmpCode <asp:TextBox ID="txtEmpCode" runat="server" />
    <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
    ddlEmpNoByDepartment <cdd:ePayrollDropDown ID="ddlEmpNoByDepartment" runat="server" DataTextField="EMP_NAME_CODE" DataValueField="EMP_NO" />
    txtEmpName <asp:TextBox ID="txtEmpName" runat="server" />
    txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
    ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSection <cdd:ePayrollDropDown ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtSection <asp:TextBox ID="txtSection" runat="server" />
    txtVoucher <asp:TextBox ID="txtVoucher" runat="server" />
    txtPdate <asp:TextBox ID="txtPdate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtPdate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    txtHourDay <asp:TextBox ID="txtHourDay" runat="server" />
    txtRATE <asp:TextBox ID="txtRATE" runat="server" />
    txtAmount <asp:TextBox ID="txtAmount" runat="server" />
    txtTotalAmount <asp:TextBox ID="txtTotalAmount" runat="server" />
    ddlAllowCode1 <cdd:ePayrollDropDown ID="ddlAllowCode1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtAllowAmount1 <asp:TextBox ID="txtAllowAmount1" runat="server" />
    ddlAllowCode2 <cdd:ePayrollDropDown ID="ddlAllowCode2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtAllowAmount2 <asp:TextBox ID="txtAllowAmount2" runat="server" />
    ddlAllowCode3 <cdd:ePayrollDropDown ID="ddlAllowCode3" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtAllowAmount3 <asp:TextBox ID="txtAllowAmount3" runat="server" />
    ddlAllowCode4 <cdd:ePayrollDropDown ID="ddlAllowCode4" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtAllowAmount4 <asp:TextBox ID="txtAllowAmount4" runat="server" />
    ddlAllowCode5 <cdd:ePayrollDropDown ID="ddlAllowCode5" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtAllowAmount5 <asp:TextBox ID="txtAllowAmount5" runat="server" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
    ddlFreezeColumn <asp:DropDownList ID="ddlFreezeColumn" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:DropDownList>
    <asp:Label ID="lblMessaeg" runat="server" />
    ddlSearch <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="EMPNO" Text="Employee No" /><asp:ListItem Value="EMPNAME" Text="Employee Name" /><asp:ListItem Value="DEP" Text="Department" /><asp:ListItem Value="SEC" Text="Section" /><asp:ListItem Value="PDATE" Text="Date" /><asp:ListItem Value="VOUCHER" Text="Voucher" /></asp:DropDownList>
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
    <asp:GridView ID="gvDataEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvDataEntry_RowDataBound">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="cbSelectAll_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="DEPARTMENT_CODE_DESC" HeaderText="Department" />
            <asp:BoundField DataField="EMPCODE" HeaderText="Employee" />
            <asp:BoundField DataField="EMPNAME" HeaderText="Name" />
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblTotalHour" runat="server" />
    <asp:Label ID="lblTotalAmount" runat="server" />
    txtCopyOldBatchNo <asp:TextBox ID="txtCopyOldBatchNo" runat="server" />
    txtCopyOldBatchDesc <asp:TextBox ID="txtCopyOldBatchDesc" runat="server" />
    ddlCopyPeriod <asp:DropDownList ID="ddlCopyPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlCopyCycle <asp:DropDownList ID="ddlCopyCycle" runat="server" DataTextField="CYCLE" DataValueField="CYCLE" />
    ddlCopyNewBatchNo <asp:DropDownList ID="ddlCopyNewBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Button ID="btnCopyBatchNo" runat="server" Text="btnCopyBatchNo" OnClick="btnCopyBatchNo_Click" />
    txtRenameBatchNo <asp:TextBox ID="txtRenameBatchNo" runat="server" />
    txtRenameBatchDesc <asp:TextBox ID="txtRenameBatchDesc" runat="server" />
    ddlRenamePeriod <asp:DropDownList ID="ddlRenamePeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlRenameCycle <asp:DropDownList ID="ddlRenameCycle" runat="server" DataTextField="CYCLE" DataValueField="CYCLE" />
    ddlRenameNewBatchNo <asp:DropDownList ID="ddlRenameNewBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Button ID="btnRenameBatch" runat="server" Text="btnRenameBatch" OnClick="btnRenameBatch_Click" />
    <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
</asp:Content>
