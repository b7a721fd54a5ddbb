<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BatchSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.EllevexInternal.BatchSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BatchSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a id="menu_otsetup" runat="server" href="OverTimeSetup.aspx">menu_otsetup</a>
        <a id="menu_dataentry" runat="server" href="OverTimeDataEntry.aspx">menu_dataentry</a>
        <a id="menu_process" runat="server" href="OverTimeProcess.aspx">menu_process</a>
        <a id="menu_batch" runat="server" href="BatchSetup.aspx">menu_batch</a>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfEditValue" runat="server" />
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnIsActivate" runat="server" Text="btnIsActivate" OnClick="btnIsActivate_Click" />
        <asp:Label ID="lblFoundRecord" runat="server" />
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
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        rdolist <asp:RadioButtonList ID="rdolist" runat="server" OnSelectedIndexChanged="rdolist_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="0">All</asp:ListItem>
            <asp:ListItem Value="1">Active</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Label ID="Label7" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server">
            <asp:ListItem Value="C">Code</asp:ListItem>
            <asp:ListItem Value="D">Description</asp:ListItem>
        </asp:DropDownList>
        txtNormalSearch <asp:TextBox ID="txtNormalSearch" runat="server" />
        <asp:Button ID="btnNormalSearch" runat="server" Text="btnNormalSearch" OnClick="btnNormalSearch_Click" />
        <input type="hidden" id="hfCode" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE,DESC,DEPARTMENT,N1CLAIM" OnDataBound="gvCodeTable_DataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="Edit" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="CODE" HeaderText="Code" />
                <asp:BoundField DataField="DESC" HeaderText="Description" />
                <asp:BoundField DataField="DEPARTMENT" HeaderText="Department" />
                <asp:BoundField DataField="N1CLAIM" HeaderText="Period" />
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:TemplateField HeaderText="Active"><ItemTemplate><asp:CheckBox ID="chkIsActive" runat="server" Checked='<%# Eval("ISACTIVE").Equals(true) %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <div id="divCodeSetup" runat="server"></div>
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtCode" ErrorMessage="RequiredFieldValidator2" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtDescription" ErrorMessage="RequiredFieldValidator3" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfCodeDesc" runat="server" />
    </form>
</body>
</html>
