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
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        ddlBatchNo <cdd:ePayrollDropDown ID="ddlBatchNo" runat="server" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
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
        <asp:GridView ID="GridView1" runat="server" OnDataBound="GridView1_DataBound" OnRowDataBound="GridView1_RowDataBound" />
        <asp:HiddenField ID="txtEmpCode" runat="server" />
        <input type="hidden" id="hdnCaller" runat="server" />
        txtBatchRename <asp:TextBox ID="txtBatchRename" runat="server" />
        ddlRenamePeriod <asp:DropDownList ID="ddlRenamePeriod" runat="server" />
        ddlRenameCycle <asp:DropDownList ID="ddlRenameCycle" runat="server" />
        ddlCopyNewBatchNo <asp:DropDownList ID="ddlCopyNewBatchNo" runat="server" />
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
