<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BankMasterSetup_New.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_BankMasterSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_BankMasterSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:Button ID="imgEdit" runat="server" Text="imgEdit" OnClick="imgSelect_Click" />
        <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfBankID" runat="server" />
        <asp:HiddenField ID="hfBankBranch" runat="server" />
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:UpdatePanel ID="upBankMaster" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfProgressValue" runat="server" />
        <asp:MultiView ID="mvMain" runat="server">
            <asp:View ID="mvDetails" runat="server"></asp:View>
            <asp:View ID="mvEntry" runat="server"></asp:View>
        </asp:MultiView>
        <table id="titleSG" runat="server"><tr><td></td></tr></table>
        <table id="titleMYS" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvBankMaster" runat="server" DataKeyNames="BANK_ID,BANK_BRANCH,BankName" OnDataBound="gvBankMaster_DataBound">
        <Columns><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:Button ID="btnHiddenSearch" runat="server" Text="btnHiddenSearch" OnClick="btnHiddenSearch_OnClick" />
        <table><tr id="ddlIBGControl" runat="server"><td></td></tr></table>
        ddlIBGList <cdd:ePayrollDropDown ID="ddlIBGList" runat="server"><asp:ListItem Value="-1" Text="-1" /></cdd:ePayrollDropDown>
        txtBankId <asp:TextBox ID="txtBankId" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtBankId" ErrorMessage="RequiredFieldValidator1" />
        <asp:Label ID="lblAccountLength" runat="server" />
        txtAccountLenght <asp:TextBox ID="txtAccountLenght" runat="server" />
        ddlBankCountry <asp:DropDownList ID="ddlBankCountry" runat="server" />
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtBankBranch" ErrorMessage="RequiredFieldValidator2" />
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
        <table><tr id="tdCheckAccNumber" runat="server"><td></td></tr></table>
        txtFirst3Digit <asp:TextBox ID="txtFirst3Digit" runat="server" />
        <asp:HiddenField ID="hfQueryString" runat="server" />
    </form>
</body>
</html>
