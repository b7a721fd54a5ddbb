<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualDataEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualDataEntry" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:HiddenField ID="hfGridView1SV" runat="server" />
    <asp:HiddenField ID="hfGridView1SH" runat="server" />
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnCreateNewRow_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnShowTotalAmount" runat="server" Text="btnShowTotalAmount" />
    <asp:Label ID="lblPageSize" runat="server" />
    ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem>10</asp:ListItem>
            <asp:ListItem>20</asp:ListItem>
            <asp:ListItem>50</asp:ListItem>
        </asp:DropDownList>
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblPageCount" runat="server" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    ddlBatchNo <asp:DropDownList ID="ddlBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
    ddlOtherOption <asp:DropDownList ID="ddlOtherOption" runat="server" />
    <asp:HiddenField ID="hfOtherOption" runat="server" />
    ddlFixedColumn <asp:DropDownList ID="ddlFixedColumn" runat="server" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
    ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem></asp:DropDownList>
    <asp:GridView ID="gvDataEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,EMPCODE" OnRowDataBound="gvDataEntry_RowDataBound" OnDataBound="gvDataEntry_DataBound">
        <Columns>
            <asp:TemplateField HeaderText="No"><ItemTemplate><asp:Label ID="no" runat="server" Text='<%# Eval("RANK") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="cbSelectAll_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:TextBox ID="txtEmpCode" runat="server" Text='<%# Eval("EMPCODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMPNAME") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Date"><ItemTemplate><asp:TextBox ID="txtPdate" runat="server" Text='<%# Eval("PDATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Voucher"><ItemTemplate><asp:TextBox ID="txtVoucher" runat="server" Text='<%# Eval("VOUCHER") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Department"><ItemTemplate><asp:TextBox ID="txtDepartmentCode" runat="server" Text='<%# Eval("DEPARTMENT_CODE_DESC") %>' /><asp:HiddenField ID="hfDepartment" runat="server" Value='<%# Eval("DEPARTMENT_CODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Section"><ItemTemplate><asp:TextBox ID="txtSection" runat="server" Text='<%# Eval("SECTION_CODE_DESC") %>' /><asp:HiddenField ID="hfSection" runat="server" Value='<%# Eval("SECTION_CODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Hour/Day"><ItemTemplate><asp:TextBox ID="txtHourDay" runat="server" Text='<%# Eval("HOUR") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Rate"><ItemTemplate><asp:TextBox ID="txtRATE" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Amount"><ItemTemplate><asp:TextBox ID="txtAmount" runat="server" Text='<%# Eval("AMOUNT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance 1"><ItemTemplate><asp:TextBox ID="txtAllow1" runat="server" Text='<%# Eval("ALLOW_CODE1_DESC") %>' /><asp:HiddenField ID="hidAllowance1" runat="server" Value='<%# Eval("ALLOW_CODE1") %>' /><asp:TextBox ID="txtAmount1" runat="server" Text='<%# Eval("AMOUNT1") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance 2"><ItemTemplate><asp:TextBox ID="txtAllow2" runat="server" Text='<%# Eval("ALLOW_CODE2_DESC") %>' /><asp:HiddenField ID="hidAllowance2" runat="server" Value='<%# Eval("ALLOW_CODE2") %>' /><asp:TextBox ID="txtAmount2" runat="server" Text='<%# Eval("AMOUNT2") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance 3"><ItemTemplate><asp:TextBox ID="txtAllow3" runat="server" Text='<%# Eval("ALLOW_CODE3_DESC") %>' /><asp:HiddenField ID="hidAllowance3" runat="server" Value='<%# Eval("ALLOW_CODE3") %>' /><asp:TextBox ID="txtAmount3" runat="server" Text='<%# Eval("AMOUNT3") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance 4"><ItemTemplate><asp:TextBox ID="txtAllow4" runat="server" Text='<%# Eval("ALLOW_CODE4_DESC") %>' /><asp:HiddenField ID="hidAllowance4" runat="server" Value='<%# Eval("ALLOW_CODE4") %>' /><asp:TextBox ID="txtAmount4" runat="server" Text='<%# Eval("AMOUNT4") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance 5"><ItemTemplate><asp:TextBox ID="txtAllow5" runat="server" Text='<%# Eval("ALLOW_CODE5_DESC") %>' /><asp:HiddenField ID="hidAllowance5" runat="server" Value='<%# Eval("ALLOW_CODE5") %>' /><asp:TextBox ID="txtAmount5" runat="server" Text='<%# Eval("AMOUNT5") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Total"><ItemTemplate><asp:TextBox ID="txtTotalAmount" runat="server" Text='<%# Eval("TOTAL_AMOUNT") %>' /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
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
    ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSection <asp:DropDownList ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
</asp:Content>
