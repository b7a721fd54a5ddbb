<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_CodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_CodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hfIsDirtyCodeTable" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnIsActivate" runat="server" Text="btnIsActivate" OnClick="btnIsActivate_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="lblsortby" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblSearch" runat="server" />
        <asp:Button ID="btnNormalSearch" runat="server" Text="btnNormalSearch" OnClick="btnNormalSearch_Click" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="Label1" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        rdoListSort <asp:RadioButtonList ID="rdoListSort" runat="server" OnSelectedIndexChanged="rdoListSort_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE,DESC,BMDESC,METHOD,SOCSO_CODE" OnRowDataBound="gvCodeTable_RowDataBound">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelectToDDL" runat="server" Text="Select" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate>ACTIVE <asp:CheckBox ID="cbSelectAllActive" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkIsActive" runat="server" /><asp:Button ID="imgSelect" runat="server" Text="Edit" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="CODE" HeaderText="CODE" />
            <asp:BoundField DataField="DESC" HeaderText="DESCRIPTION" />
            <asp:BoundField DataField="METHOD" HeaderText="CP39" />
            <asp:BoundField DataField="SOCSO_CODE" HeaderText="SOCSO" />
            <asp:BoundField DataField="ApyMsg" HeaderText="IBG BANK CODE" />
            <asp:TemplateField HeaderText="PAYGROUP"><ItemTemplate><asp:DropDownList ID="ddlPayGroup" runat="server" /><asp:TextBox ID="txtCountryCode" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CROSS MONTH"><ItemTemplate><asp:CheckBox ID="chkCrossMonth" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="MAPPING" />
            <asp:BoundField HeaderText="MAPPING 2" />
            <asp:TemplateField HeaderText="MIN"><ItemTemplate><asp:TextBox ID="txtMinSalary" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MAX"><ItemTemplate><asp:TextBox ID="txtMaxSalary" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="BRANCH PROFIT"><ItemTemplate><asp:TextBox ID="txtBranchProfit" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="GL MAPPING"><ItemTemplate><asp:TextBox ID="txtGlMapping" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="COMPANY"><ItemTemplate><asp:DropDownList ID="ddlCompany" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="TIER"><ItemTemplate><asp:DropDownList ID="ddlTier" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SUNSET TIER"><ItemTemplate><asp:DropDownList ID="ddlSunsetTier" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MAP CODE"><ItemTemplate><asp:TextBox ID="txtMapCode" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MID"><ItemTemplate><asp:Label ID="lblMidSalary" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="TIME KEEPER"><ItemTemplate><asp:CheckBox ID="chkIsTimeKeeperRequired" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="ENTERED DATE IN REQ"><ItemTemplate><asp:TextBox ID="txtMVC" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PROFIT CENTER"><ItemTemplate><asp:TextBox ID="txtProfitCenter" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="MAP CODE"><ItemTemplate><asp:DropDownList ID="ddlMapCode" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="BMDESC" HeaderText="BM DESCRIPTION" />
            <asp:TemplateField HeaderText="ESS MAP CODE"><ItemTemplate><asp:DropDownList ID="ddlESSMapCode" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate>IDAM <asp:CheckBox ID="cbSelectAllIDAM" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkIsIDAM" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate>DROP CENTS <asp:CheckBox ID="chkDropCentAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkDropCent" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="GL MAPPING 2"><ItemTemplate><asp:TextBox ID="txtMapCode2" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="REPORT PASSWORD"><ItemTemplate><asp:TextBox ID="txtDepRptPwd" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="SELECTED"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
        <input type="hidden" id="hfCode" runat="server" />
        <div id="divCodeSetup" runat="server"></div>
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtCode" ErrorMessage="RequiredFieldValidator2" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtDescription" ErrorMessage="RequiredFieldValidator3" />
        <table><tr><td id="tdBMLocalHeader" runat="server"></td></tr></table>
        <table><tr><td id="tdBMLocalDetail" runat="server"></td></tr></table>
        txtBMDesc <asp:TextBox ID="txtBMDesc" runat="server" />
        <table><tr id="TRCP39" runat="server"><td></td></tr></table>
        txtCP39 <asp:TextBox ID="txtCP39" runat="server" />
        <table><tr id="TRSOCSO" runat="server"><td></td></tr></table>
        txtSOCSO <asp:TextBox ID="txtSOCSO" runat="server" />
        <table><tr id="txtApy_Msg" runat="server"><td></td></tr></table>
        txtIBGBankCode <asp:TextBox ID="txtIBGBankCode" runat="server" />
        <table><tr id="ALPHA_2" runat="server"><td></td></tr></table>
        txtAlpha2 <asp:TextBox ID="txtAlpha2" runat="server" />
        <table><tr id="ALPHA_3" runat="server"><td></td></tr></table>
        txtAlpha3 <asp:TextBox ID="txtAlpha3" runat="server" />
        txtDialingCode <asp:TextBox ID="txtDialingCode" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfCodeDesc" runat="server" />
        <input type="hidden" id="hidBtnId" runat="server" />
    </form>
</body>
</html>
