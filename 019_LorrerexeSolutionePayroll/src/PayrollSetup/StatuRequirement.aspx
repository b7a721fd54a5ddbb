<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StatuRequirement.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.StatuRequirement" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnCalcuateExpireDate" runat="server" Text="btnCalcuateExpireDate" OnClick="btnCalcuateExpireDate_Click" />
    <asp:HiddenField ID="hfIsUpdate" runat="server" />
    <asp:HiddenField ID="hfStatuType" runat="server" />
    rdoControlType <asp:RadioButtonList ID="rdoControlType" runat="server" />
    ddlEPFClass <asp:DropDownList ID="ddlEPFClass" runat="server" />
    <asp:CheckBox ID="chkEPFAge" runat="server" Text="chkEPFAge" />
    txtEPFAC <asp:TextBox ID="txtEPFAC" runat="server" />
    txtEPFIn <asp:TextBox ID="txtEPFIn" runat="server" />
    ddlEPFAC <asp:DropDownList ID="ddlEPFAC" runat="server" DataTextField="TransCCodeComb" DataValueField="TRANSVALUE" />
    txtNk <asp:TextBox ID="txtNk" runat="server" />
    ddlSOCSO <asp:DropDownList ID="ddlSOCSO" runat="server"><asp:ListItem Value="1" Text="1 - EMPLOYMENT INJURY AND INVALIDITY (EMPLOYER AND EMPLOYEE)" /><asp:ListItem Value="2" Text="2 - EMPLOYER ONLY" /><asp:ListItem Value="3" Text="3 - NO CONTRIBUTION" /><asp:ListItem Value="4" Text="4 - EMPLOYMENT INJURY ONLY (EMPLOYER)" /></asp:DropDownList>
    txtSOCSO <asp:TextBox ID="txtSOCSO" runat="server" />
    ddlSOCSOEmpStatus <asp:DropDownList ID="ddlSOCSOEmpStatus" runat="server"><asp:ListItem Value="1" Text="1 - NEW (B) / LEFT (H)" /><asp:ListItem Value="2" Text="2 - DIED (M)" /><asp:ListItem Value="3" Text="3 - S" /><asp:ListItem Value="4" Text="4 - T" /></asp:DropDownList>
    txtSecurityID <asp:TextBox ID="txtSecurityID" runat="server" />
    TXTSSFW <asp:TextBox ID="TXTSSFW" runat="server" />
    ddlEmployerSOCSO <asp:DropDownList ID="ddlEmployerSOCSO" runat="server" DataTextField="TransCCodeComb" DataValueField="TRANSVALUE" />
    ddlRaceCode <asp:DropDownList ID="ddlRaceCode" runat="server"><asp:ListItem Value="1" Text="1 - MALAY" /><asp:ListItem Value="2" Text="2 - CHINESE" /><asp:ListItem Value="3" Text="3 - INDIAN" /><asp:ListItem Value="4" Text="4 - OTHERS" /></asp:DropDownList>
    ddlContriSOCSO <asp:DropDownList ID="ddlContriSOCSO" runat="server"><asp:ListItem Value="1" Text="YES" /><asp:ListItem Value="2" Text="NO" /></asp:DropDownList>
    ddlEisClass <asp:DropDownList ID="ddlEisClass" runat="server"><asp:ListItem Value="1" Text="1 - EMPLOYER AND EMPLOYEE" /><asp:ListItem Value="3" Text="3 - NO CONTRIBUTION" /></asp:DropDownList>
    rdoVEPF <asp:RadioButtonList ID="rdoVEPF" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="P" Text="P" /><asp:ListItem Value="1" Text="1" /></asp:RadioButtonList>
    txtEMPER <asp:TextBox ID="txtEMPER" runat="server" />
    txtEMPEE <asp:TextBox ID="txtEMPEE" runat="server" />
    ddlUnionWorker <asp:DropDownList ID="ddlUnionWorker" runat="server" />
    txtJoinDate <asp:TextBox ID="txtJoinDate" runat="server" />
    txtLeftDate <asp:TextBox ID="txtLeftDate" runat="server" />
    ddlIncometaxS <asp:DropDownList ID="ddlIncometaxS" runat="server"><asp:ListItem Value="NRES" Text="NRES" /><asp:ListItem Value="REP" Text="REP" /></asp:DropDownList>
    txtNonResTaxPeriod <asp:TextBox ID="txtNonResTaxPeriod" runat="server" />
    txtExpertPeriod <asp:TextBox ID="txtExpertPeriod" runat="server" />
    ddlMaritalStatus <asp:DropDownList ID="ddlMaritalStatus" runat="server"><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
    ddlDisabledIndividual <asp:DropDownList ID="ddlDisabledIndividual" runat="server"><asp:ListItem Value="1" Text="YES" /><asp:ListItem Value="2" Text="NO" /></asp:DropDownList>
    <table><tr><td id="lblDisabledSpouse" runat="server"></td></tr></table>
    ddlDisabledSpouse <asp:DropDownList ID="ddlDisabledSpouse" runat="server"><asp:ListItem Value="1" Text="YES" /><asp:ListItem Value="2" Text="NO" /></asp:DropDownList>
    txtIncomeTaxNo <asp:TextBox ID="txtIncomeTaxNo" runat="server" />
    txtIncomeTaxBranch <asp:TextBox ID="txtIncomeTaxBranch" runat="server" />
    ddlIncomeTaxNo <asp:DropDownList ID="ddlIncomeTaxNo" runat="server" DataTextField="TransCCodeComb" DataValueField="TRANSVALUE" />
    <asp:Label ID="lblDependentChild" runat="server" />
    ddlCTaxEmployer <asp:DropDownList ID="ddlCTaxEmployer" runat="server"><asp:ListItem Value="1" Text="YES" /><asp:ListItem Value="2" Text="NO" /></asp:DropDownList>
    ddlEmployeeStatus <asp:DropDownList ID="ddlEmployeeStatus" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /></asp:DropDownList>
    ddlExcludeFormE <asp:DropDownList ID="ddlExcludeFormE" runat="server"><asp:ListItem Value="1" Text="YES" /><asp:ListItem Value="2" Text="NO" /></asp:DropDownList>
    ddlIDIncomeTax <asp:DropDownList ID="ddlIDIncomeTax" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    ddlIDBank <asp:DropDownList ID="ddlIDBank" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    ddlIDSOCSO <asp:DropDownList ID="ddlIDSOCSO" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - SOCSO NO" /><asp:ListItem Value="W" Text="W - FOREIGN WORKER SOCSO NO" /></asp:DropDownList>
    ddlIDASB <asp:DropDownList ID="ddlIDASB" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    ddlIDEPF <asp:DropDownList ID="ddlIDEPF" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    ddlIDtabungHaji <asp:DropDownList ID="ddlIDtabungHaji" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    ddlIDEis <asp:DropDownList ID="ddlIDEis" runat="server"><asp:ListItem Value="1" Text="1 - NEW IC" /><asp:ListItem Value="2" Text="2 - OLD IC" /><asp:ListItem Value="3" Text="3 - PASSPORT" /></asp:DropDownList>
    txtASBAccNo <asp:TextBox ID="txtASBAccNo" runat="server" />
    txtTHAccNo <asp:TextBox ID="txtTHAccNo" runat="server" />
    txtZakatAccNo <asp:TextBox ID="txtZakatAccNo" runat="server" />
    txtPTPTNAccNo <asp:TextBox ID="txtPTPTNAccNo" runat="server" />
    txtEmpPass <asp:TextBox ID="txtEmpPass" runat="server" />
    TXTArrivalDate <asp:TextBox ID="TXTArrivalDate" runat="server" />
    ddlHolder <asp:DropDownList ID="ddlHolder" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtIssueDate <asp:TextBox ID="txtIssueDate" runat="server" />
    ddlEPCat <asp:DropDownList ID="ddlEPCat" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtEffectiveDate <asp:TextBox ID="txtEffectiveDate" runat="server" />
    ddlWPRenewal <asp:DropDownList ID="ddlWPRenewal" runat="server" />
    txtValidity <asp:TextBox ID="txtValidity" runat="server" />
    txtFWLDate <asp:TextBox ID="txtFWLDate" runat="server" />
    txtExpDate <asp:TextBox ID="txtExpDate" runat="server" />
    txtPRApprovalDate <asp:TextBox ID="txtPRApprovalDate" runat="server" />
    txtCancelDate <asp:TextBox ID="txtCancelDate" runat="server" />
    txtFomenaWorker <asp:TextBox ID="txtFomenaWorker" runat="server" />
    txtImmigrationFile <asp:TextBox ID="txtImmigrationFile" runat="server" />
    ddlNationalCode <asp:DropDownList ID="ddlNationalCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txta1 <asp:TextBox ID="txta1" runat="server" />
    txta2 <asp:TextBox ID="txta2" runat="server" />
    txtb1 <asp:TextBox ID="txtb1" runat="server" />
    txtb2 <asp:TextBox ID="txtb2" runat="server" />
    txtc1 <asp:TextBox ID="txtc1" runat="server" />
    txtc2 <asp:TextBox ID="txtc2" runat="server" />
    txtd1 <asp:TextBox ID="txtd1" runat="server" />
    txtd2 <asp:TextBox ID="txtd2" runat="server" />
    txte1 <asp:TextBox ID="txte1" runat="server" />
    txte2 <asp:TextBox ID="txte2" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hdnEMP_NO" runat="server" />
</asp:Content>
