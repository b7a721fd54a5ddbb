<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OffShoreBankSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.OffShoreBankSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OffShoreBankSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hfDuplicateAccOk" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblBankId" runat="server" />
        txtBank <asp:TextBox ID="txtBank" runat="server" />
        <input type="button" id="btnBankMasterBrowse" runat="server" value="btnBankMasterBrowse" />
        <asp:RequiredFieldValidator ID="revBankID" runat="server" ControlToValidate="txtBank" ErrorMessage="revBankID" />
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
        <asp:CheckBox ID="chkIsDefalt" runat="server" Text="chkIsDefalt" />
        <asp:CheckBox ID="chkMultipleCur" runat="server" Text="chkMultipleCur" />
        <asp:Panel ID="pnlBeneficiary" runat="server" />
        txtOffShoreOtherBankAccName <asp:TextBox ID="txtOffShoreOtherBankAccName" runat="server" />
        txtOffShoreOtherBankSWIFTCode <asp:TextBox ID="txtOffShoreOtherBankSWIFTCode" runat="server" />
        txtOffShoreOtherBankName <asp:TextBox ID="txtOffShoreOtherBankName" runat="server" />
        txtOffShoreOtherBankAdd1 <asp:TextBox ID="txtOffShoreOtherBankAdd1" runat="server" />
        txtOffShoreOtherBankAdd2 <asp:TextBox ID="txtOffShoreOtherBankAdd2" runat="server" />
        txtOffShoreOtherBankAdd3 <asp:TextBox ID="txtOffShoreOtherBankAdd3" runat="server" />
        ddlOffShoreOtherBankCountryCode <asp:DropDownList ID="ddlOffShoreOtherBankCountryCode" runat="server" />
        txtOffShoreOtherBankCountry <asp:TextBox ID="txtOffShoreOtherBankCountry" runat="server" />
        ddlOffShoreOtherBankCurreny <asp:DropDownList ID="ddlOffShoreOtherBankCurreny" runat="server" />
        <asp:CheckBox ID="chkOffShoreBankCurrency" runat="server" Text="chkOffShoreBankCurrency" />
        txtOffShoreOtherBankPartyIden <asp:TextBox ID="txtOffShoreOtherBankPartyIden" runat="server" />
        ddlOffshoreOtherInfoBeneRout <asp:DropDownList ID="ddlOffshoreOtherInfoBeneRout" runat="server" />
        <asp:Panel ID="pnlIntermediate" runat="server" />
        txtOffShoreInterBankSWIFT <asp:TextBox ID="txtOffShoreInterBankSWIFT" runat="server" />
        txtOffshoreInterBankName <asp:TextBox ID="txtOffshoreInterBankName" runat="server" />
        txtOffshoreInterBankAdd1 <asp:TextBox ID="txtOffshoreInterBankAdd1" runat="server" />
        txtOffshoreInterBankAdd2 <asp:TextBox ID="txtOffshoreInterBankAdd2" runat="server" />
        txtOffshoreInterBankAdd3 <asp:TextBox ID="txtOffshoreInterBankAdd3" runat="server" />
        txtOffshoreInterBankCurrency <asp:DropDownList ID="txtOffshoreInterBankCurrency" runat="server" />
        txtOffshoreInterBankIdentifier <asp:TextBox ID="txtOffshoreInterBankIdentifier" runat="server" />
        ddlOffshoreOtherInfoInterRoutMeth <asp:DropDownList ID="ddlOffshoreOtherInfoInterRoutMeth" runat="server" />
        <asp:Panel ID="pnlOther" runat="server" />
        txtOffshoreOtherInfoRegInfo <asp:TextBox ID="txtOffshoreOtherInfoRegInfo" runat="server" />
        txtOffshoreOtherInfoIBANIndi <asp:TextBox ID="txtOffshoreOtherInfoIBANIndi" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" />
        <asp:Button ID="btnMainCancel" runat="server" Text="btnMainCancel" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBankMaster" runat="server" TargetControlID="btnMainCancel" PopupControlID="pnlBankMaster" />
        <asp:Panel ID="pnlBankMaster" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
    </form>
</body>
</html>
