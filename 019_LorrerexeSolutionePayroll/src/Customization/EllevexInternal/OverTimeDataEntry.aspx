<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OverTimeDataEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.EllevexInternal.OverTimeDataEntry" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OverTimeDataEntry</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a id="menu_otsetup" runat="server" href="OverTimeSetup.aspx">menu_otsetup</a>
        <a id="menu_dataentry" runat="server" href="OverTimeDataEntry.aspx">menu_dataentry</a>
        <a id="menu_process" runat="server" href="OverTimeProcess.aspx">menu_process</a>
        <a id="menu_batch" runat="server" href="BatchSetup.aspx">menu_batch</a>
        <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
        <asp:HiddenField ID="hfIsNewAdded" runat="server" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem></asp:DropDownList>
        ddlBatchNo <cdd:ePayrollDropDown ID="ddlBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowFooter="true" OnRowDataBound="GridView1_RowDataBound" OnPreRender="GridView1_PreRender">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:TextBox ID="txtEmpCode" runat="server" Text='<%# Eval("EMP_NO") %>' />
                        <asp:TextBox ID="txtEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' />
                        <asp:TextBox ID="txtDepartment" runat="server" Text='<%# Eval("DEPT") %>' />
                        <asp:TextBox ID="txtSection" runat="server" Text='<%# Eval("SECTION") %>' />
                        <asp:TextBox ID="txtStartDate" runat="server" Text='<%# Eval("START_DATE", "{0:yyyy-MM-dd}") %>' />
                        <asp:TextBox ID="txtEndDate" runat="server" Text='<%# Eval("END_DATE", "{0:yyyy-MM-dd}") %>' />
                        <asp:TextBox ID="txtTimeIn" runat="server" Text='<%# Eval("TIMEIN") %>' />
                        <asp:TextBox ID="txtTimeOut" runat="server" Text='<%# Eval("TIMEOUT") %>' />
                        <input type="hidden" id="hfOTRate" runat="server" value='<%# Eval("OT_RATE_ALL") %>' />
                        <input type="hidden" id="hfOTFreq" runat="server" value='<%# Eval("OT_FREQ_ALL") %>' />
                        <asp:TextBox ID="txtTotalHours" runat="server" Text='<%# Eval("TOTAL_FREQ") %>' />
                        <asp:TextBox ID="txtRemark" runat="server" Text='<%# Eval("REMARK") %>' />
                    </ItemTemplate>
                    <FooterTemplate><asp:Label ID="lblHourDayTotal" runat="server" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="txtEmpCode" runat="server" />
        <input type="hidden" id="hdnCaller" runat="server" />
        txtBatchRename <asp:TextBox ID="txtBatchRename" runat="server" />
        ddlRenamePeriod <asp:DropDownList ID="ddlRenamePeriod" runat="server" />
        ddlRenameCycle <asp:DropDownList ID="ddlRenameCycle" runat="server" />
        ddlCopyNewBatchNo <asp:DropDownList ID="ddlCopyNewBatchNo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:HiddenField ID="hdnIsDirty" runat="server" />
        <asp:Label ID="lblHourMonthly" runat="server" />
        <asp:Label ID="lblOTRate1" runat="server" />
        txtOTFreq1 <asp:TextBox ID="txtOTFreq1" runat="server" />
        <asp:Label ID="lblOTAmount1" runat="server" />
        <asp:Label ID="lblOTRate2" runat="server" />
        txtOTFreq2 <asp:TextBox ID="txtOTFreq2" runat="server" />
        <asp:Label ID="lblOTAmount2" runat="server" />
        <asp:Label ID="lblOTRate3" runat="server" />
        txtOTFreq3 <asp:TextBox ID="txtOTFreq3" runat="server" />
        <asp:Label ID="lblOTAmount3" runat="server" />
        <asp:Label ID="lblOTRate4" runat="server" />
        txtOTFreq4 <asp:TextBox ID="txtOTFreq4" runat="server" />
        <asp:Label ID="lblOTAmount4" runat="server" />
        <asp:Label ID="lblOTRate5" runat="server" />
        txtOTFreq5 <asp:TextBox ID="txtOTFreq5" runat="server" />
        <asp:Label ID="lblOTAmount5" runat="server" />
        <asp:Label ID="lblOTRate6" runat="server" />
        txtOTFreq6 <asp:TextBox ID="txtOTFreq6" runat="server" />
        <asp:Label ID="lblOTAmount6" runat="server" />
        <asp:Label ID="lblOTRate7" runat="server" />
        <input type="hidden" id="lblOTRate8" runat="server" />
        txtOTFreq7 <asp:TextBox ID="txtOTFreq7" runat="server" />
        <asp:Label ID="lblOTAmount7" runat="server" />
    </form>
</body>
</html>
