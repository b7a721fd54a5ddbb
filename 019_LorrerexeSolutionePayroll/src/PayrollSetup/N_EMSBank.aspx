<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSBank.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSBank" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnDeleteRecord" runat="server" Text="btnDeleteRecord" OnClick="btnDeleteRecord_Click" />
    <asp:Button ID="btnSaveRecord" runat="server" Text="btnSaveRecord" OnClick="btnSaveRecord_Click" />
    <asp:HiddenField ID="hfDeleteID" runat="server" />
    <asp:HiddenField ID="hfTransID" runat="server" />
    <asp:HiddenField ID="hfBankID" runat="server" />
    <asp:HiddenField ID="hfBranch" runat="server" />
    <asp:HiddenField ID="hfAccount" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfNewAdd" runat="server" />
    <asp:HiddenField ID="hfOldBankAcc" runat="server" />
    <asp:HiddenField ID="hfIsMultiCurrency" runat="server" />
    <asp:HiddenField ID="hfIsHavePayRecord" runat="server" />
    <asp:HiddenField ID="hfIsAllowModifyPayRecord" runat="server" />
    <asp:HiddenField ID="hfIsUpdatePayRecord" runat="server" />
    <asp:Button ID="btnHiddenSave" runat="server" Text="btnHiddenSave" OnClick="btnHiddenSave_Click" />
    <asp:HiddenField ID="EditMultiCurr" runat="server" />
    <input type="hidden" id="hidBankID" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Button ID="btnFakeDialogOpen" runat="server" Text="btnFakeDialogOpen" />
    <asp:HiddenField ID="hfRowCount" runat="server" />
    <asp:HiddenField ID="fakeOk" runat="server" />
    <asp:HiddenField ID="fakeCancel" runat="server" />
    <asp:HiddenField ID="isClean" runat="server" />
    <asp:HiddenField ID="hf_GridIndex" runat="server" />
    <input type="hidden" id="hfEmpNo" runat="server" />
    <input type="hidden" id="hfDefaultMulti" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Panel ID="pnlGridView" runat="server" />
    <div id="divEmployerBank" runat="server"></div>
    <asp:Label ID="Label1" runat="server" />
    ddlEmployerBankAccount <asp:DropDownList ID="ddlEmployerBankAccount" runat="server" DataTextField="ACCOUNT_NO" DataValueField="ER_BANK_CODE" />
    txtEmployerBankAccount <input type="text" id="txtEmployerBankAccount" runat="server" />
    <asp:Label ID="lblEmployerCompanyCode" runat="server" />
    <asp:HiddenField ID="hfErBankCode" runat="server" />
    <div id="divResidentStatus" runat="server"></div>
    <asp:Label ID="Label2" runat="server" />
    <asp:CheckBox ID="chkBankResidentStatus" runat="server" Text="chkBankResidentStatus" />
    <asp:Label ID="lblLocalBankTitle" runat="server" />
    <asp:Label ID="lblLocalBank" runat="server" />
    <asp:Label ID="lblErrorMessage" runat="server" />
    <asp:GridView ID="gvEmpBank" runat="server" DataKeyNames="TRANSACTIONID,BANK_AC_NO,BANK_ID,BANK_BRANCH">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" /><asp:Button ID="btnDelete" runat="server" /><asp:TextBox ID="txtAmount" runat="server" /><asp:TextBox ID="txtPercent" runat="server" /><asp:CheckBox ID="chkGvIsDefault" runat="server" /><asp:TextBox ID="txtBankAccountNo" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblBankId" runat="server" />
    txtBank <asp:TextBox ID="txtBank" runat="server" />
    <input type="button" id="btnBankMasterBrowse" runat="server" value="btnBankMasterBrowse" />
    ddlBANK <asp:DropDownList ID="ddlBANK" runat="server" />
    <asp:Label ID="lblBankBranch" runat="server" />
    txtBranch <asp:TextBox ID="txtBranch" runat="server" />
    <asp:Label ID="lblBankAccountNo" runat="server" />
    txtAccount <asp:TextBox ID="txtAccount" runat="server" />
    <asp:Label ID="lblBankName" runat="server" />
    txtBankName <asp:TextBox ID="txtBankName" runat="server" />
    <asp:Label ID="lblReference" runat="server" />
    txtReference <asp:TextBox ID="txtReference" runat="server" />
    <asp:Label ID="lblParticular" runat="server" />
    txtParticular <asp:TextBox ID="txtParticular" runat="server" />
    <asp:Label ID="lblbenificery" runat="server" />
    txtBeneficiary <asp:TextBox ID="txtBeneficiary" runat="server" />
    <asp:CheckBox ID="chkIsDefault" runat="server" Text="chkIsDefault" />
    <asp:Label ID="lblCurrencyCode" runat="server" />
    ddlCurrencyCode <asp:DropDownList ID="ddlCurrencyCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:CheckBox ID="chkMultipleCur" runat="server" Text="chkMultipleCur" />
    <table><tr id="trMalaysia" runat="server"><td></td></tr></table>
    txtBeneficiaryName <asp:TextBox ID="txtBeneficiaryName" runat="server" />
    ddlIDType <asp:DropDownList ID="ddlIDType" runat="server" />
    txtIDNumber <asp:TextBox ID="txtIDNumber" runat="server" />
    <div id="Div1" runat="server"></div>
    <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" OnClick="btnAddNewRecord_Click" />
    <asp:Label ID="lblEmpNo" runat="server" />
    <asp:Label ID="lblEmpName" runat="server" />
    <asp:Label ID="lblBankAccount" runat="server" />
    <asp:Label ID="lblCompanyCode" runat="server" />
    <asp:Label ID="lblHiredDate" runat="server" />
    <asp:Label ID="lblTerminationDate" runat="server" />
    <asp:Panel ID="pnlMultiPage" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    txtBankId2 <asp:TextBox ID="txtBankId2" runat="server" />
    <input type="button" id="btnBankMasterBrowse2" runat="server" value="btnBankMasterBrowse2" />
    <asp:Label ID="lblBankBranch2" runat="server" />
    txtBranch2 <asp:TextBox ID="txtBranch2" runat="server" />
    <asp:Label ID="lblBankAccountNo2" runat="server" />
    txtAccount2 <asp:TextBox ID="txtAccount2" runat="server" />
    <asp:Label ID="lblBankName2" runat="server" />
    txtBankName2 <asp:TextBox ID="txtBankName2" runat="server" />
    <asp:Label ID="lblReference2" runat="server" />
    txtReference2 <asp:TextBox ID="txtReference2" runat="server" />
    <asp:Label ID="lblParticular2" runat="server" />
    txtParticular2 <asp:TextBox ID="txtParticular2" runat="server" />
    <asp:CheckBox ID="chkDefaultBank2" runat="server" Text="chkDefaultBank2" />
    ddlB_Curreny <asp:DropDownList ID="ddlB_Curreny" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="MYR" Text="MYR" /></asp:DropDownList>
    <asp:CheckBox ID="chkMultipleCur2" runat="server" Text="chkMultipleCur2" />
    txtI_BankSWIFT <asp:TextBox ID="txtI_BankSWIFT" runat="server" />
    txtI_BankName <asp:TextBox ID="txtI_BankName" runat="server" />
    txtI_BankAdd1 <asp:TextBox ID="txtI_BankAdd1" runat="server" />
    txtI_BankAdd2 <asp:TextBox ID="txtI_BankAdd2" runat="server" />
    txtI_BankAdd3 <asp:TextBox ID="txtI_BankAdd3" runat="server" />
    ddlI_BankCountry <asp:DropDownList ID="ddlI_BankCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlI_RoutMeth <asp:DropDownList ID="ddlI_RoutMeth" runat="server"><asp:ListItem Value="SWF" Text="SWF" /></asp:DropDownList>
    txtI_BankIdentifier <asp:TextBox ID="txtI_BankIdentifier" runat="server" />
    txtB_InterBankClearingCodeType <asp:TextBox ID="txtB_InterBankClearingCodeType" runat="server" />
    txtB_InterBankClearingCode <asp:TextBox ID="txtB_InterBankClearingCode" runat="server" />
    txtB_BankAccName <asp:TextBox ID="txtB_BankAccName" runat="server" />
    txtB_BankSWIFTCode <asp:TextBox ID="txtB_BankSWIFTCode" runat="server" />
    txtB_BankName <asp:TextBox ID="txtB_BankName" runat="server" />
    txtB_BankAdd1 <asp:TextBox ID="txtB_BankAdd1" runat="server" />
    txtB_BankAdd2 <asp:TextBox ID="txtB_BankAdd2" runat="server" />
    txtB_BankAdd3 <asp:TextBox ID="txtB_BankAdd3" runat="server" />
    ddlB_CountryCode <asp:DropDownList ID="ddlB_CountryCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtB_PartyIden <asp:TextBox ID="txtB_PartyIden" runat="server" />
    ddlB_InfoBeneRout <asp:DropDownList ID="ddlB_InfoBeneRout" runat="server"><asp:ListItem Value="SWF" Text="SWF" /></asp:DropDownList>
    <asp:CheckBox ID="chkB_Currency" runat="server" Text="chkB_Currency" />
    txtB_BankClearingCodeType <asp:TextBox ID="txtB_BankClearingCodeType" runat="server" />
    txtB_BankClearingCode <asp:TextBox ID="txtB_BankClearingCode" runat="server" />
    txtB_BankClearingInstructionCode <asp:TextBox ID="txtB_BankClearingInstructionCode" runat="server" />
    <table><tr id="trBankCC" runat="server"><td></td></tr></table>
    txtB_BankClearingCodeType2 <asp:TextBox ID="txtB_BankClearingCodeType2" runat="server" />
    txtB_BankClearingCode2 <asp:TextBox ID="txtB_BankClearingCode2" runat="server" />
    txtB_BankClearingInstructionCode2 <asp:TextBox ID="txtB_BankClearingInstructionCode2" runat="server" />
    txtInfo_RegInfo <asp:TextBox ID="txtInfo_RegInfo" runat="server" />
    txtBenIdAcctIban <asp:TextBox ID="txtBenIdAcctIban" runat="server" />
    txtInfo_IBANIndi <asp:TextBox ID="txtInfo_IBANIndi" runat="server" />
    txtBenIdSwiftGbdsc <asp:TextBox ID="txtBenIdSwiftGbdsc" runat="server" />
    <div id="Div2" runat="server"></div>
    <asp:Button ID="btnOtherBankSave" runat="server" Text="btnOtherBankSave" OnClick="btnOtherBankSave_Click" />
    <asp:Button ID="btnOtherBankCacel" runat="server" Text="btnOtherBankCacel" />
</asp:Content>
