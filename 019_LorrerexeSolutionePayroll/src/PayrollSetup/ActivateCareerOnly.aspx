<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivateCareerOnly.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.ActivateCareerOnly" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ActivateCareerOnly</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="IsEnableControlAutoCreate" runat="server" />
        ddlAppraisalGrade <asp:DropDownList ID="ddlAppraisalGrade" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlClassification <asp:DropDownList ID="ddlClassification" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        ddlCostCentre <asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="G&A" Text="G&A" /></asp:DropDownList>
        ddlDivision <asp:DropDownList ID="ddlDivision" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="HRRT" Text="HRRT" /><asp:ListItem Value="SAEE" Text="SAEE" /><asp:ListItem Value="MRRT" Text="MRRT" /></asp:DropDownList>
        ddlJobGrade <asp:DropDownList ID="ddlJobGrade" runat="server" />
        ddlOccupation <asp:DropDownList ID="ddlOccupation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlOccupation_SelectedIndexChanged" AutoPostBack="true" />
        ddlPayGroupDropdown <asp:DropDownList ID="ddlPayGroupDropdown" runat="server" />
        ddlSRIR21Indicator <asp:DropDownList ID="ddlSRIR21Indicator" runat="server"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        ddlScheme <asp:DropDownList ID="ddlScheme" runat="server" />
        ddlSection <asp:DropDownList ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlWorkGroup <asp:DropDownList ID="ddlWorkGroup" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:HiddenField ID="hfBonusFactor" runat="server" />
        <asp:HiddenField ID="hfCPrdDate" runat="server" />
        <asp:HiddenField ID="hfComputedSalary" runat="server" />
        <asp:HiddenField ID="hfCostCenter" runat="server" />
        <asp:HiddenField ID="hfEducation" runat="server" />
        <asp:HiddenField ID="hfEmployerCpfRef" runat="server" />
        <asp:HiddenField ID="hfHiredAge" runat="server" />
        <asp:HiddenField ID="hfLeaveScheme" runat="server" />
        <asp:HiddenField ID="hfMaxDate" runat="server" />
        <asp:HiddenField ID="hfMinDate" runat="server" />
        <asp:HiddenField ID="hfNextAwsDate" runat="server" />
        <asp:HiddenField ID="hfOccupation" runat="server" />
        <asp:HiddenField ID="hfProbationPeriod" runat="server" />
        <asp:HiddenField ID="hfRetiredAge" runat="server" />
        <asp:HiddenField ID="hfSalarType" runat="server" />
        <asp:HiddenField ID="hfSalaryRange" runat="server" />
        <asp:HiddenField ID="hfScheme" runat="server" />
        <asp:HiddenField ID="hfTerDate" runat="server" />
        <asp:HiddenField ID="hfWorkGroup" runat="server" />
        <asp:HiddenField ID="inputIr21Indi" runat="server" />
        <asp:Label ID="lblMaxSalary" runat="server" />
        <asp:Label ID="lblMinSalary" runat="server" />
        <div id="lblSalaryRangeMessage" runat="server"></div>
        <div id="spanExclude" runat="server"></div>
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        txtConfirmationDue <asp:TextBox ID="txtConfirmationDue" runat="server" />
        txtConfirmationOn <asp:TextBox ID="txtConfirmationOn" runat="server" />
        txtEffectiveDate <asp:TextBox ID="txtEffectiveDate" runat="server" />
        txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
        txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
        txtEmploymentEffectiveDate <asp:TextBox ID="txtEmploymentEffectiveDate" runat="server" />
        txtEmploymentReason <asp:TextBox ID="txtEmploymentReason" runat="server" />
        txtLeaveSCheme <asp:TextBox ID="txtLeaveSCheme" runat="server" />
        txtOldHiredDate <asp:TextBox ID="txtOldHiredDate" runat="server" />
        txtProbationPeriod <asp:TextBox ID="txtProbationPeriod" runat="server" OnTextChanged="txtProbationPeriod_TextChanged" AutoPostBack="true" />
        txtReason <asp:TextBox ID="txtReason" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        txtResignationReason <asp:TextBox ID="txtResignationReason" runat="server" />
        txtSalary <asp:TextBox ID="txtSalary" runat="server" />
        txtTerminationDate <asp:TextBox ID="txtTerminationDate" runat="server" />
        <asp:Button ID="btnFinish" runat="server" Text="btnFinish" OnClick="btnFinish_Click" />
        <asp:Button ID="btnReloadPage" runat="server" Text="btnReloadPage" OnClick="btnReloadPage_Click" />
    </form>
</body>
</html>
