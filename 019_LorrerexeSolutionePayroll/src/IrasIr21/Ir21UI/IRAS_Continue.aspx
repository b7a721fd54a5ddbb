<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_Continue.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IRAS_Continue" MasterPageFile="~/IrasIr21/Ir21UI/IR21MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="hfID" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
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
    <input type="button" id="closeFormIras" runat="server" value="closeFormIras" />
    <input type="button" id="closeFormIr21" runat="server" value="closeFormIr21" />
    <asp:Label ID="Label2" runat="server" />
    ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Panel ID="pnlMain" runat="server" />
    txtEducationExpenses <asp:TextBox ID="txtEducationExpenses" runat="server" />
    txtEducationPayroll <asp:TextBox ID="txtEducationPayroll" runat="server" />
    txtEntranceTransfer <asp:TextBox ID="txtEntranceTransfer" runat="server" />
    txtEntraceTransferPayroll <asp:TextBox ID="txtEntraceTransferPayroll" runat="server" />
    txtGainsFromAssets <asp:TextBox ID="txtGainsFromAssets" runat="server" />
    txtGainsFromAssestPayroll <asp:TextBox ID="txtGainsFromAssestPayroll" runat="server" />
    txtFullCostofMotor <asp:TextBox ID="txtFullCostofMotor" runat="server" />
    txtFullCostMotorPayroll <asp:TextBox ID="txtFullCostMotorPayroll" runat="server" />
    txtCarBenefit <asp:TextBox ID="txtCarBenefit" runat="server" />
    txtCarBenefitPayroll <asp:TextBox ID="txtCarBenefitPayroll" runat="server" />
    txtOtherBehefit <asp:TextBox ID="txtOtherBehefit" runat="server" />
    txtOtherBenefitPayroll <asp:TextBox ID="txtOtherBenefitPayroll" runat="server" />
    txtLifeInsurance <asp:TextBox ID="txtLifeInsurance" runat="server" />
    txtLifeInsurancePayroll <asp:TextBox ID="txtLifeInsurancePayroll" runat="server" />
    txtNonMoneratryAwds <asp:TextBox ID="txtNonMoneratryAwds" runat="server" />
    txtNonMonerataryPayroll <asp:TextBox ID="txtNonMonerataryPayroll" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
