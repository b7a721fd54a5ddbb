<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_GlobalChange.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_GlobalChange" MasterPageFile="~/Utility/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpGlobalChange" runat="server">
        <input type="hidden" id="hidCallerID" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="HiddenCodeType" runat="server" />
        <input type="hidden" id="HiddenValue" runat="server" />
        <asp:HiddenField ID="hfTableName" runat="server" />
        <asp:HiddenField ID="hfColumn" runat="server" />
        <asp:Button ID="btnLoadDropDownByClient" runat="server" Text="btnLoadDropDownByClient" OnClick="btnLoadDropDownByClient_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        ddlTableName <asp:DropDownList ID="ddlTableName" runat="server" OnSelectedIndexChanged="ddlTableName_SelectedIndexChanged" AutoPostBack="true" />
        ddlOperation <asp:DropDownList ID="ddlOperation" runat="server" />
        txtValueCalender <asp:TextBox ID="txtValueCalender" runat="server" />
        txtValue <asp:TextBox ID="txtValue" runat="server" />
        ddlValue <cdd:ePayrollDropDown ID="ddlValue" runat="server" />
        ddlQuerySelection <cdd:ePayrollDropDown ID="ddlQuerySelection" runat="server" />
        txtField <asp:TextBox ID="txtField" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblCPF" runat="server" />
        <asp:Label ID="lblTAX" runat="server" />
        <asp:Label ID="lblGLDI" runat="server" />
        <asp:Label ID="lblPGD" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:GridView ID="gvGlobalTable" runat="server" OnRowDataBound="gvGlobalTable_RowDataBound" />
        <asp:Panel ID="pnlAllowance" runat="server" />
        txtOldAllowed <asp:TextBox ID="txtOldAllowed" runat="server" />
        txtOldDesc <asp:TextBox ID="txtOldDesc" runat="server" />
        txtNewAllowed <asp:TextBox ID="txtNewAllowed" runat="server" />
        txtNewDesc <asp:TextBox ID="txtNewDesc" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
</asp:Content>
