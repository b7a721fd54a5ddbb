<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR21EmploymentRec2014.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR21EmploymentRec2014" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IR21EmploymentRec2014</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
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
        <asp:Label ID="Label2" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        txtDateArrivalInSg <asp:TextBox ID="txtDateArrivalInSg" runat="server" />
        txtDateOfDepature <asp:TextBox ID="txtDateOfDepature" runat="server" />
        txtDateOfResignationTendered <asp:TextBox ID="txtDateOfResignationTendered" runat="server" />
        rdoFullyBorn <asp:RadioButtonList ID="rdoFullyBorn" runat="server" OnSelectedIndexChanged="rdoFullyBorn_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="P" Text="P" /><asp:ListItem Value="N" Text="N" /></asp:RadioButtonList>
        txtPartialReason <asp:TextBox ID="txtPartialReason" runat="server" />
        txtReasonCessDep <asp:TextBox ID="txtReasonCessDep" runat="server" />
        rdoReason <asp:RadioButtonList ID="rdoReason" runat="server" OnSelectedIndexChanged="rdoReason_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="I" Text="I" /><asp:ListItem Value="R" Text="R" /><asp:ListItem Value="O" Text="O" /></asp:RadioButtonList>
        txtReasonLess1month <asp:TextBox ID="txtReasonLess1month" runat="server" />
        txtAmtLastSalaryPaid <asp:TextBox ID="txtAmtLastSalaryPaid" runat="server" />
        txtPeriodApplicable <asp:TextBox ID="txtPeriodApplicable" runat="server" />
        txtDateofPayment <asp:TextBox ID="txtDateofPayment" runat="server" />
        txtAmtWithheldPendingClearance <asp:TextBox ID="txtAmtWithheldPendingClearance" runat="server" />
        txtNewEmpName <asp:TextBox ID="txtNewEmpName" runat="server" />
        txtNewEmpTelNo <asp:TextBox ID="txtNewEmpTelNo" runat="server" />
        txtBasisofArrAmtWithHeld <asp:TextBox ID="txtBasisofArrAmtWithHeld" runat="server" />
        rdoMoneyWithheld <asp:RadioButtonList ID="rdoMoneyWithheld" runat="server" OnSelectedIndexChanged="rdoMoneyWithheld_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="Y" Text="Y" Selected="True" /><asp:ListItem Value="N" Text="N" /></asp:RadioButtonList>
        rdoSpouseIncome <asp:RadioButtonList ID="rdoSpouseIncome" runat="server"><asp:ListItem Value="Y" Text="Y" /><asp:ListItem Value="N" Text="N" Selected="True" /></asp:RadioButtonList>
        ddlReasonMoneyNoWithheld <asp:DropDownList ID="ddlReasonMoneyNoWithheld" runat="server" OnSelectedIndexChanged="ddlMoneyNoWithheld_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="" /><asp:ListItem Value="R" Text="R" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="D" Text="D" /><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="O" Text="O" /></asp:DropDownList>
        txtReasonIfNoMoneyWithHeld <asp:TextBox ID="txtReasonIfNoMoneyWithHeld" runat="server" />
        <input type="hidden" id="hidUserID" runat="server" />
        <input type="hidden" id="hidEmpNo" runat="server" />
    </form>
</body>
</html>
