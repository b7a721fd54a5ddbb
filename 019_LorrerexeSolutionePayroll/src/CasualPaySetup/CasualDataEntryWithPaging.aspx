<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualDataEntryWithPaging.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualDataEntryWithPaging" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CasualDataEntryWithPaging</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a id="menu_casualentry" runat="server">menu_casualentry</a>
        <a id="menu_import" runat="server">menu_import</a>
        <a id="menu_process" runat="server">menu_process</a>
        <a id="menu_allow" runat="server">menu_allow</a>
        <a id="menu_batch" runat="server">menu_batch</a>
        <a id="menu_transfer" runat="server">menu_transfer</a>
        <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:HiddenField ID="hfIsNewAdded" runat="server" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList>
        ddlBatchNo <cdd:ePayrollDropDown ID="ddlBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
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
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="ID,EMPCODE" OnDataBound="GridView1_DataBound" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:TextBox ID="txtEmpCode" runat="server" Text='<%# Eval("EMPCODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" Text='<%# Eval("EMPNAME") %>' /><asp:TextBox ID="txtEmpName" runat="server" Text='<%# Eval("EMPNAME") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Date"><ItemTemplate><asp:TextBox ID="txtDate" runat="server" Text='<%# Eval("PDATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Voucher"><ItemTemplate><asp:TextBox ID="txtVoucher" runat="server" Text='<%# Eval("VOUCHER") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Department"><ItemTemplate><asp:TextBox ID="txtDepartment" runat="server" Text='<%# Eval("DEPARTMENT_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Section"><ItemTemplate><asp:TextBox ID="txtSection" runat="server" Text='<%# Eval("SECTION_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Hour/Day"><ItemTemplate><asp:TextBox ID="txtHourDay" runat="server" Text='<%# Eval("HOUR") %>' /></ItemTemplate><FooterTemplate><asp:Label ID="lblHourDayTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Rate"><ItemTemplate><asp:TextBox ID="txtRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate><FooterTemplate><asp:Label ID="lblRateTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Amount"><ItemTemplate><%# Eval("AMOUNT") %></ItemTemplate><FooterTemplate><asp:Label ID="lblAmountTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Allowance"><ItemTemplate><asp:TextBox ID="txtAllowance" runat="server" Text='<%# Eval("TOTAL_ALLOWAMT") %>' /><input type="hidden" id="hdnAllow1" runat="server" value='<%# Eval("ALLOW_CODE1") %>' /><input type="hidden" id="hdnAmount1" runat="server" value='<%# Eval("AMOUNT1") %>' /><input type="hidden" id="hdnAllow2" runat="server" value='<%# Eval("ALLOW_CODE2") %>' /><input type="hidden" id="hdnAmount2" runat="server" value='<%# Eval("AMOUNT2") %>' /><input type="hidden" id="hdnAllow3" runat="server" value='<%# Eval("ALLOW_CODE3") %>' /><input type="hidden" id="hdnAmount3" runat="server" value='<%# Eval("AMOUNT3") %>' /><input type="hidden" id="hdnAllow4" runat="server" value='<%# Eval("ALLOW_CODE4") %>' /><input type="hidden" id="hdnAmount4" runat="server" value='<%# Eval("AMOUNT4") %>' /><input type="hidden" id="hdnAllow5" runat="server" value='<%# Eval("ALLOW_CODE5") %>' /><input type="hidden" id="hdnAmount5" runat="server" value='<%# Eval("AMOUNT5") %>' /></ItemTemplate><FooterTemplate><asp:Label ID="lblAllowAmtTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Total"><ItemTemplate><asp:TextBox ID="txtTotalAmount" runat="server" Text='<%# Eval("TOTAL_AMOUNT") %>' /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalAmountTotal" runat="server" /></FooterTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="txtEmpCode" runat="server" />
        <input type="hidden" id="hdnCaller" runat="server" />
        txtBatchRename <asp:TextBox ID="txtBatchRename" runat="server" />
        ddlRenamePeriod <asp:DropDownList ID="ddlRenamePeriod" runat="server" />
        ddlRenameCycle <asp:DropDownList ID="ddlRenameCycle" runat="server" />
        ddlCopyNewBatchNo <asp:DropDownList ID="ddlCopyNewBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtEmpNo <asp:TextBox ID="txtEmpNo" runat="server" />
        txtEmpName <asp:TextBox ID="txtEmpName" runat="server" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
        txtSection <asp:TextBox ID="txtSection" runat="server" />
        txtFromPdate <asp:TextBox ID="txtFromPdate" runat="server" />
        txtToPdate <asp:TextBox ID="txtToPdate" runat="server" />
        txtSearchVoucher <asp:TextBox ID="txtSearchVoucher" runat="server" />
        <asp:HiddenField ID="hdnIsDirty" runat="server" />
        txtAllow1 <asp:TextBox ID="txtAllow1" runat="server" />
        txtAmount1 <asp:TextBox ID="txtAmount1" runat="server" />
        txtAllow2 <asp:TextBox ID="txtAllow2" runat="server" />
        txtAmount2 <asp:TextBox ID="txtAmount2" runat="server" />
        txtAllow3 <asp:TextBox ID="txtAllow3" runat="server" />
        txtAmount3 <asp:TextBox ID="txtAmount3" runat="server" />
        txtAllow4 <asp:TextBox ID="txtAllow4" runat="server" />
        txtAmount4 <asp:TextBox ID="txtAmount4" runat="server" />
        txtAllow5 <asp:TextBox ID="txtAllow5" runat="server" />
        txtAmount5 <asp:TextBox ID="txtAmount5" runat="server" />
    </form>
</body>
</html>
