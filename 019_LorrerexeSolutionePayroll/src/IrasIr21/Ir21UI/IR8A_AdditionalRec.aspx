<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR8A_IRASAdditionalRec.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR8A_IRASAdditionalRec" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR8A_IRASAdditionalRec</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <table id="Table1" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <input type="button" id="closeFormIr21" runat="server" value="closeFormIr21" />
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        txtIR21_DirectorFeeDate <asp:TextBox ID="txtIR21_DirectorFeeDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtIR21_DirectorFeeDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtIR21_DIRECTOR_FEE <asp:TextBox ID="txtIR21_DIRECTOR_FEE" runat="server" />
        txtIR21_Retirement <asp:TextBox ID="txtIR21_Retirement" runat="server" />
        txtIR21_AmountAccuredTo <asp:TextBox ID="txtIR21_AmountAccuredTo" runat="server" />
        txtIR21_NameOfFund <asp:TextBox ID="txtIR21_NameOfFund" runat="server" />
        txtIR21_Contribution <asp:TextBox ID="txtIR21_Contribution" runat="server" />
        txtDatePayment <asp:TextBox ID="txtDatePayment" runat="server" />
        <asp:CheckBox ID="chkIR21_GainProfilts" runat="server" Text="chkIR21_GainProfilts" />
        txtIR21_GainProfits <asp:TextBox ID="txtIR21_GainProfits" runat="server" />
        txtIR21_Fund <asp:TextBox ID="txtIR21_Fund" runat="server" />
        <div id="div1" runat="server"></div>
        ddlIR21_BonusPayment <asp:DropDownList ID="ddlIR21_BonusPayment" runat="server" />
        txtIR21_BonusDeclaredDate <asp:TextBox ID="txtIR21_BonusDeclaredDate" runat="server" />
        <asp:RegularExpressionValidator ID="revBonus" runat="server" ControlToValidate="txtIR21_BonusDeclaredDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revBonus" />
        <div id="div2" runat="server"></div>
        <asp:CheckBox ID="chkIR21_VoluntaryContribution" runat="server" Text="chkIR21_VoluntaryContribution" />
        <div id="divIR21_Contribute" runat="server"></div>
        txtIR21_AdjEmpContri <asp:TextBox ID="txtIR21_AdjEmpContri" runat="server" />
        txtIR21_AdjEmperContri <asp:TextBox ID="txtIR21_AdjEmperContri" runat="server" />
    </form>
</body>
</html>
