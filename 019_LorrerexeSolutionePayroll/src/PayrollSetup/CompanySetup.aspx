<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanySetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.CompanySetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CompanySetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ajaxToolkit:TabContainer ID="containerTabCompanySetup" runat="server">
            <ajaxToolkit:TabPanel ID="tabCompanySetup" runat="server" HeaderText="tabCompanySetup"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tabSatuaryRequirement" runat="server" HeaderText="tabSatuaryRequirement"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tabSystemSetting" runat="server" HeaderText="tabSystemSetting"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
        <asp:Label ID="lblCompanySetupMesage" runat="server" />
        ddlRegion <asp:DropDownList ID="ddlRegion" runat="server"><asp:ListItem Value="ASIA" Text="ASIA" /></asp:DropDownList>
        ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" />
        txtCompRegistration <asp:TextBox ID="txtCompRegistration" runat="server" />
        txtComSetupTelNo <asp:TextBox ID="txtComSetupTelNo" runat="server" />
        txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
        txtComSetupFaxNo <asp:TextBox ID="txtComSetupFaxNo" runat="server" />
        txtCompanyName <asp:TextBox ID="txtCompanyName" runat="server" />
        txtComSetupEmail <asp:TextBox ID="txtComSetupEmail" runat="server" />
        txtComSetupAddress1 <asp:TextBox ID="txtComSetupAddress1" runat="server" />
        txtComSetupURL <asp:TextBox ID="txtComSetupURL" runat="server" />
        txtComSetupAddress2 <asp:TextBox ID="txtComSetupAddress2" runat="server" />
        txtComSetupPostalCode <asp:TextBox ID="txtComSetupPostalCode" runat="server" />
        txtContactPersonName <asp:TextBox ID="txtContactPersonName" runat="server" />
        txtContactPersonTelNo <asp:TextBox ID="txtContactPersonTelNo" runat="server" />
        ddlContactPersonDesignation <asp:DropDownList ID="ddlContactPersonDesignation" runat="server" />
        txtContactPersonFaxNo <asp:TextBox ID="txtContactPersonFaxNo" runat="server" />
        txtContactPersonEmail <asp:TextBox ID="txtContactPersonEmail" runat="server" />
        <asp:CheckBox ID="chkAutoConfirmationDueNotice" runat="server" Text="chkAutoConfirmationDueNotice" />
        <asp:CheckBox ID="chkMasterIDAuditTrail" runat="server" Text="chkMasterIDAuditTrail" />
        <asp:Button ID="btnCompSetupNext" runat="server" Text="btnCompSetupNext" OnClick="btnCompSetupNext_Click" />
        <asp:Label ID="lblSaturaryReqMesg" runat="server" />
        txtCPFAccountNo <asp:TextBox ID="txtCPFAccountNo" runat="server" />
        txtBankCode <asp:TextBox ID="txtBankCode" runat="server" />
        <asp:Button ID="btnBankMasterPopup" runat="server" Text="btnBankMasterPopup" />
        txtCPFVolAccount <asp:TextBox ID="txtCPFVolAccount" runat="server" />
        txtBranchNo <asp:TextBox ID="txtBranchNo" runat="server" />
        txtIncomeAccount <asp:TextBox ID="txtIncomeAccount" runat="server" />
        txtBankAccountNo <asp:TextBox ID="txtBankAccountNo" runat="server" />
        txtCompanyROCNo <asp:TextBox ID="txtCompanyROCNo" runat="server" />
        ddlCPFMaxFormula <asp:DropDownList ID="ddlCPFMaxFormula" runat="server" />
        txtLinkLeaveToModify <asp:TextBox ID="txtLinkLeaveToModify" runat="server" />
        txtNSPCode <asp:TextBox ID="txtNSPCode" runat="server" />
        txtLinkClaimToModify <asp:TextBox ID="txtLinkClaimToModify" runat="server" />
        txtRetiredAge <asp:TextBox ID="txtRetiredAge" runat="server" />
        <asp:Button ID="btnSaturarySetupPrevious" runat="server" Text="btnSaturarySetupPrevious" OnClick="btnSaturarySetupPrevious_Click" />
        <asp:Button ID="btnSatuaryNext" runat="server" Text="btnSatuaryNext" OnClick="btnSatuaryNext_Click" />
        <asp:Panel ID="pnlPopupBankMaster" runat="server" />
        <asp:Label ID="lblCareer" runat="server" />
        <asp:GridView ID="gvBankMaster" runat="server" OnRowDataBound="gvBankMaster_RowDataBound" OnSelectedIndexChanged="gvBankMaster_SelectedIndexChanged" />
        <asp:Button ID="btnCanceleBankMasetr" runat="server" Text="btnCanceleBankMasetr" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBankMasterCompany" runat="server" TargetControlID="btnCanceleBankMasetr" PopupControlID="pnlPopupBankMaster" />
        <asp:Button ID="btnSatuaryPrevious" runat="server" Text="btnSatuaryPrevious" OnClick="btnSatuaryPrevious_Click" />
        <asp:Button ID="btnCompSetupSave" runat="server" Text="btnCompSetupSave" OnClick="btnCompSetupSave_Click" />
        <asp:Button ID="btnCompSetupCancel" runat="server" Text="btnCompSetupCancel" />
    </form>
</body>
</html>
