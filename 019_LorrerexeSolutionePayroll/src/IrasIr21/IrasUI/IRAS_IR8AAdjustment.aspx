<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_IR8AAdjustment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_IR8AAdjustment" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_IR8AAdjustment</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlIRASYear <asp:DropDownList ID="ddlIRASYear" runat="server" OnSelectedIndexChanged="ddlIRASYear_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" /><asp:ListItem Value="C" /></asp:DropDownList>
        ddlBatchIndicator <asp:DropDownList ID="ddlBatchIndicator" runat="server" OnSelectedIndexChanged="ddlBatchIndicator_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="O" /><asp:ListItem Value="A" /></asp:DropDownList>
        <asp:Label ID="lblRevision" runat="server" />
        <asp:Button ID="btnFirstIR8" runat="server" Text="btnFirstIR8" />
        <asp:Button ID="btnPreviousIR8" runat="server" Text="btnPreviousIR8" />
        <asp:Button ID="btnNextIR8" runat="server" Text="btnNextIR8" />
        <asp:Button ID="btnLastIR8" runat="server" Text="btnLastIR8" />
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
        txtBatchID <asp:TextBox ID="txtBatchID" runat="server" />
        <asp:Button ID="btnQueryByBatchID" runat="server" Text="btnQueryByBatchID" OnClick="btnQueryByBatchID_Click" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblSelectedCompany" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Panel ID="pnlMain" runat="server" />
        txtGrossSalary <asp:TextBox ID="txtGrossSalary" runat="server" />
        txtBonus <asp:TextBox ID="txtBonus" runat="server" />
        txtDirectorFees <asp:TextBox ID="txtDirectorFees" runat="server" />
        txtAllowTrans <asp:TextBox ID="txtAllowTrans" runat="server" />
        txtAllowEnterain <asp:TextBox ID="txtAllowEnterain" runat="server" />
        txtAllOthers <asp:TextBox ID="txtAllOthers" runat="server" />
        txtGrossComission <asp:TextBox ID="txtGrossComission" runat="server" />
        txtPension <asp:TextBox ID="txtPension" runat="server" />
        txtLumpSumpPaymentGratuity <asp:TextBox ID="txtLumpSumpPaymentGratuity" runat="server" />
        txtLumpSumpPaymentNoticePay <asp:TextBox ID="txtLumpSumpPaymentNoticePay" runat="server" />
        txtCompensationOfLoassOffice <asp:TextBox ID="txtCompensationOfLoassOffice" runat="server" />
        txtExGratiaPaymnet <asp:TextBox ID="txtExGratiaPaymnet" runat="server" />
        txtOtherNature <asp:TextBox ID="txtOtherNature" runat="server" />
        txtExcessVol <asp:TextBox ID="txtExcessVol" runat="server" />
        txtGainsAndProfitt <asp:TextBox ID="txtGainsAndProfitt" runat="server" />
        txtShareOtionG <asp:TextBox ID="txtShareOtionG" runat="server" />
        txtShareOptionB <asp:TextBox ID="txtShareOptionB" runat="server" />
        txtValueofBenefit <asp:TextBox ID="txtValueofBenefit" runat="server" />
        txtEmpComplusoryContribut <asp:TextBox ID="txtEmpComplusoryContribut" runat="server" />
        txtDonationDeduct <asp:TextBox ID="txtDonationDeduct" runat="server" />
        txtContributionDeduct <asp:TextBox ID="txtContributionDeduct" runat="server" />
        txtLifeInsurance <asp:TextBox ID="txtLifeInsurance" runat="server" />
        txtNSP <asp:TextBox ID="txtNSP" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
    </form>
</body>
</html>
