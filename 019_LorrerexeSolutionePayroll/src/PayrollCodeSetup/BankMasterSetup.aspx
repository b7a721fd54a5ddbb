<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BankMasterSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.BankMasterSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>BankMasterSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <div id="divSearch" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server"><asp:ListItem Value="BID" Text="BID" /><asp:ListItem Value="BRID" Text="BRID" /><asp:ListItem Value="BNAME" Text="BNAME" /></asp:DropDownList>
        txtSearchBankMaster <asp:TextBox ID="txtSearchBankMaster" runat="server" OnTextChanged="txtSearchBankMaster_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
        <asp:UpdatePanel ID="upBankMaster" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfProgressValue" runat="server" />
        <asp:MultiView ID="mvMain" runat="server">
            <asp:View ID="mvDetails" runat="server"></asp:View>
            <asp:View ID="mvEntry" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="lblErrorMessageBankMaster" runat="server" />
        <asp:Label ID="lblMessageBankMaster" runat="server" />
        <div id="divBankMasterSetup" runat="server"></div>
        <asp:GridView ID="gvBankMaster" runat="server" DataKeyNames="ID,BANK_ID,BANK_BRANCH,BankName" OnRowDataBound="gvBankMaster_RowDataBound" OnDataBound="gvBankMaster_DataBound">
        <Columns><asp:BoundField />
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelectToDDL" runat="server" Text="imgSelectToDDL" OnClick="imgSelectToDDL_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnCommand="Paginate" CommandArgument="first" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnCommand="Paginate" CommandArgument="prev" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnCommand="Paginate" CommandArgument="next" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnCommand="Paginate" CommandArgument="last" />
        <asp:Button ID="btnHiddenSearch" runat="server" Text="btnHiddenSearch" OnClick="btnHiddenSearch_OnClick" />
        <asp:HiddenField ID="hfCode" runat="server" />
        <asp:Button ID="btnFakePopup" runat="server" Text="" Style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopupDelete" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:ValidationSummary ID="vsLB" runat="server" />
        txtBankId <asp:TextBox ID="txtBankId" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtBankId" ErrorMessage="RequiredFieldValidator1" />
        <asp:HiddenField ID="hfBankID" runat="server" />
        ddlBankCountry <asp:DropDownList ID="ddlBankCountry" runat="server"><asp:ListItem Value="SG" Text="SG" /></asp:DropDownList>
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtBankBranch" ErrorMessage="RequiredFieldValidator2" />
        <asp:HiddenField ID="hfBankBranch" runat="server" />
        txtBankAddress1 <asp:TextBox ID="txtBankAddress1" runat="server" />
        txtBankName <asp:TextBox ID="txtBankName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtBankName" ErrorMessage="RequiredFieldValidator3" />
        txtBankAddress2 <asp:TextBox ID="txtBankAddress2" runat="server" />
        txtBankOfficer <asp:TextBox ID="txtBankOfficer" runat="server" />
        txtBankAddress3 <asp:TextBox ID="txtBankAddress3" runat="server" />
        txtBankTel <asp:TextBox ID="txtBankTel" runat="server" />
        txtBankAddress4 <asp:TextBox ID="txtBankAddress4" runat="server" />
        txtBankFax <asp:TextBox ID="txtBankFax" runat="server" />
        txtBankPostalCode <asp:TextBox ID="txtBankPostalCode" runat="server" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    </form>
</body>
</html>
