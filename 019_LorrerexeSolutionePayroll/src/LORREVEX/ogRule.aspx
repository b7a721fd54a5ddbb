<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ogRule.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_AnnualIncrement" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_AnnualIncrement</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvWageSetup" runat="server" DataKeyNames="CAREERID,NOWPR">
            <Columns>
            <asp:TemplateField HeaderText="PAYMENT"><ItemTemplate><asp:CheckBox ID="chkIsPayment" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" />
        <asp:Label ID="lblMessaeg" runat="server" />
        ddlPerformanceRating <asp:DropDownList ID="ddlPerformanceRating" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        txtProgressionDate <asp:TextBox ID="txtProgressionDate" runat="server" />
        txtAnnualIncrementDate <asp:TextBox ID="txtAnnualIncrementDate" runat="server" />
        txtEffectiveDate <asp:TextBox ID="txtEffectiveDate" runat="server" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
        txtNewSalary <asp:TextBox ID="txtNewSalary" runat="server" />
        txtScheme <asp:TextBox ID="txtScheme" runat="server" />
        txtMinSalarywage <asp:TextBox ID="txtMinSalarywage" runat="server" />
        txtMaxSalaryWage <asp:TextBox ID="txtMaxSalaryWage" runat="server" />
        txtOccupation <asp:TextBox ID="txtOccupation" runat="server" />
        txtWageIncrementAmount <asp:TextBox ID="txtWageIncrementAmount" runat="server" />
        txtEducation <asp:TextBox ID="txtEducation" runat="server" />
        txtCurrentWage <asp:TextBox ID="txtCurrentWage" runat="server" />
        txtJobGrade <asp:TextBox ID="txtJobGrade" runat="server" />
        txtComputedSalary <asp:TextBox ID="txtComputedSalary" runat="server" />
        txtLastIncrementDate <asp:TextBox ID="txtLastIncrementDate" runat="server" />
        txtPerformanceBonus <asp:TextBox ID="txtPerformanceBonus" runat="server" />
        <asp:HiddenField ID="EmploymentCode" runat="server" />
        <asp:HiddenField ID="DepTier" runat="server" />
        <asp:HiddenField ID="SusetTier" runat="server" />
        <asp:HiddenField ID="Scheme" runat="server" />
        <asp:HiddenField ID="EmpNo" runat="server" />
    </form>
</body>
</html>
