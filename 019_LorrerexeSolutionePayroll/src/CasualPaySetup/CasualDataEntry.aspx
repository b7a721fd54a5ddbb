<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualDataEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualDataEntry" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hfGridView1SV" runat="server" />
    <asp:HiddenField ID="hfGridView1SH" runat="server" />
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnNew" runat="server" Text="btnNew" />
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
    ddlBatchNo <asp:DropDownList ID="ddlBatchNo" runat="server" OnSelectedIndexChanged="ddlBatchNo_SelectedIndexChanged" AutoPostBack="true" />
    ddlOtherOption <asp:DropDownList ID="ddlOtherOption" runat="server" />
    <asp:HiddenField ID="hfOtherOption" runat="server" />
    ddlFixedColumn <asp:DropDownList ID="ddlFixedColumn" runat="server" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
    ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvDataEntry" runat="server" OnRowDataBound="gvDataEntry_RowDataBound" OnDataBound="gvDataEntry_DataBound" />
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
    ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" />
    ddlSection <asp:DropDownList ID="ddlSection" runat="server" />
</asp:Content>
