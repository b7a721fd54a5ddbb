<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSMisc.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSMisc" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnNew" runat="server" Text="btnNew" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" />
    <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:ValidationSummary ID="vsEmpt" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Label ID="lblMisc" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblMessageError" runat="server" />
    <div id="miscPanel" runat="server"></div>
    <asp:Panel ID="pnlVFSDF" runat="server" />
    <asp:Label ID="lblVoluntaryFund" runat="server" />
    txtVoluntaryFund <asp:TextBox ID="txtVoluntaryFund" runat="server" />
    <asp:Label ID="lblEmployer" runat="server" />
    txtEmployer <asp:TextBox ID="txtEmployer" runat="server" />
    <asp:Label ID="lblEmployee" runat="server" />
    txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
    <asp:Label ID="lblActualCpfLevy" runat="server" />
    txtCpfFundLevy <asp:TextBox ID="txtCpfFundLevy" runat="server" />
    <asp:HiddenField ID="hfCpfFundLevy" runat="server" />
    <asp:Label ID="lblExludeSDFFund" runat="server" />
    ddlExcudeSDFFundContribute <asp:DropDownList ID="ddlExcudeSDFFundContribute" runat="server" />
    <asp:Panel ID="pnlOtherClass" runat="server" />
    <asp:Label ID="lblMediSaveScheme" runat="server" />
    ddlMediSaveScheme <asp:DropDownList ID="ddlMediSaveScheme" runat="server"><asp:ListItem Value="A" Text="A" /></asp:DropDownList>
    <asp:Label ID="lblCPFIndicator" runat="server" />
    ddlCPFIndicator <asp:DropDownList ID="ddlCPFIndicator" runat="server" />
    <asp:Label ID="lblEffectiveDate" runat="server" />
    dtpEffectiveDate <asp:TextBox ID="dtpEffectiveDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpEffectiveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    <asp:Label ID="lblUniWorker" runat="server" />
    ddlUnionWorker <asp:DropDownList ID="ddlUnionWorker" runat="server" />
    <asp:Label ID="lblUnionJoinDate" runat="server" />
    dtpUnionJoinDate <asp:TextBox ID="dtpUnionJoinDate" runat="server" />
    <asp:RegularExpressionValidator ID="revUnionJoinDate" runat="server" ControlToValidate="dtpUnionJoinDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revUnionJoinDate" />
    <asp:Label ID="lblUnionLeftDate" runat="server" />
    dtpUnionLeftDate <asp:TextBox ID="dtpUnionLeftDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpUnionLeftDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    <asp:Panel ID="pnlServicePoint" runat="server" />
    <asp:Label ID="lblServicePoints" runat="server" />
    txtServicePoint <input type="text" id="txtServicePoint" runat="server" />
    <asp:Label ID="lblAllowCode" runat="server" />
    ddlAllowCode <asp:DropDownList ID="ddlAllowCode" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    <input type="button" id="btnPopupAllowanceDeduction" runat="server" value="btnPopupAllowanceDeduction" />
    <asp:Label ID="lblCvpScheme" runat="server" />
    ddlCVPScheme <asp:DropDownList ID="ddlCVPScheme" runat="server" />
    <asp:Label ID="lblAmtPoint" runat="server" />
    txtAmtPoint <input type="text" id="txtAmtPoint" runat="server" />
    <asp:Label ID="lblPeriod" runat="server" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
    <asp:Label ID="lblTotal" runat="server" />
    txtTotal <input type="text" id="txtTotal" runat="server" />
    <asp:Label ID="lblFirstHlafPercent" runat="server" />
    txtFirstHalfPercent <asp:TextBox ID="txtFirstHalfPercent" runat="server" />
    <asp:Label ID="lblLocation" runat="server" />
    ddlLocation <asp:DropDownList ID="ddlLocation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <input type="button" id="CodeSetupLocation" runat="server" value="CodeSetupLocation" />
    <asp:Label ID="Label1" runat="server" />
    ddlBranch <asp:DropDownList ID="ddlBranch" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <input type="button" id="CodeSetupBranch" runat="server" value="CodeSetupBranch" />
    <asp:Panel ID="pnlCropId" runat="server" />
    <asp:Label ID="lblCropId" runat="server" />
    txtCropID <asp:TextBox ID="txtCropID" runat="server" />
    <asp:Label ID="Label9" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="lblCodeCPF" runat="server" />
    <asp:Label ID="lblCodeOT" runat="server" />
    <asp:GridView ID="gvFwLevy" runat="server" AutoGenerateColumns="false">
        <Columns><asp:BoundField DataField="CODE" /><asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /> <asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
</asp:Content>
