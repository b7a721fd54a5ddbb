<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_AdditionalRec.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_IRASAdditionalRec" MasterPageFile="~/IrasIr21/IrasUI/IRASMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="IsPressF10" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <input type="hidden" id="hfID" runat="server" />
    <table id="Table1" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblRecordType" runat="server" />
    <asp:Label ID="lblSelectedCompany" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Panel ID="pnlMain" runat="server" />
    txtDIRECTOR_FEE <asp:TextBox ID="txtDIRECTOR_FEE" runat="server" />
    txtBonusDeclaredDate <asp:TextBox ID="txtBonusDeclaredDate" runat="server" />
    txtRetirement <asp:TextBox ID="txtRetirement" runat="server" />
    txtAmountAccuredFrom <asp:TextBox ID="txtAmountAccuredFrom" runat="server" />
    txtContribution <asp:TextBox ID="txtContribution" runat="server" />
    txtPension <asp:TextBox ID="txtPension" runat="server" />
    ddlIsMandatory <asp:DropDownList ID="ddlIsMandatory" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="Y" Text="Y" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlIsCharged <asp:DropDownList ID="ddlIsCharged" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="Y" Text="Y" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    <asp:CheckBox ID="chkAppicable" runat="server" Text="chkAppicable" />
    <asp:Button ID="Button1" runat="server" Text="Button1" />
    ddlApproval <asp:DropDownList ID="ddlApproval" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /></asp:DropDownList>
    txtSPR <asp:TextBox ID="txtSPR" runat="server" />
    <asp:CheckBox ID="chkVoluntaryContribution" runat="server" Text="chkVoluntaryContribution" />
    <asp:Label ID="lblAdjEmployee" runat="server" />
    txtIRASAdjEmpContri <asp:TextBox ID="txtIRASAdjEmpContri" runat="server" />
    <asp:CheckBox ID="chkEmployerVariance" runat="server" Text="chkEmployerVariance" />
    <asp:Label ID="lblVarianeAmt" runat="server" />
    txtIRASAdjEmperContri <asp:TextBox ID="txtIRASAdjEmperContri" runat="server" />
    ddlVoluntaryCPF <asp:DropDownList ID="ddlVoluntaryCPF" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="Y" Text="Y" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlApprovalObtainedFromIRAS <asp:DropDownList ID="ddlApprovalObtainedFromIRAS" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="Y" Text="Y" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlEmployeeIncomeTaxBorne <asp:DropDownList ID="ddlEmployeeIncomeTaxBorne" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="P" Text="P" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    <asp:Label ID="lblTaxPartially" runat="server" />
    txtAmtBorne <asp:TextBox ID="txtAmtBorne" runat="server" />
    ddlGainsFromExercise <asp:DropDownList ID="ddlGainsFromExercise" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="E" Text="E" /></asp:DropDownList>
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
