<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ReDesignation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_ReDesignation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_ReDesignation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfMinDate" runat="server" />
        <asp:HiddenField ID="hfMaxDate" runat="server" />
        <input type="hidden" id="hfOldCareer" runat="server" />
        <input type="hidden" id="hfOldOccu" runat="server" />
        <input type="hidden" id="hfOldEmpt" runat="server" />
        <input type="hidden" id="hfWorkGroup" runat="server" />
        <input type="hidden" id="hfOldScheme" runat="server" />
        <input type="hidden" id="hfScheme" runat="server" />
        <input type="hidden" id="hfLastIncrementDate" runat="server" />
        <input type="hidden" id="hfEffectiveDate" runat="server" />
        <input type="hidden" id="hfOldSalary" runat="server" />
        <input type="hidden" id="hfDepTier" runat="server" />
        <input type="hidden" id="hfEducation" runat="server" />
        <input type="hidden" id="IsAWS" runat="server" />
        <input type="hidden" id="hfAwsBonus" runat="server" />
        <input type="hidden" id="hfNexAwsBonus" runat="server" />
        <input type="hidden" id="IsIncrement" runat="server" />
        <input type="hidden" id="hfHrrtSalary" runat="server" />
        <input type="hidden" id="hfIsHRRT" runat="server" />
        <input type="hidden" id="hfConversionYear" runat="server" />
        <input type="hidden" id="hfCalResult" runat="server" />
        <asp:HiddenField ID="hfCurrentPayGroup" runat="server" />
        <asp:HiddenField ID="hfOldLeaveScheme" runat="server" />
        <input type="hidden" id="buitInFormula" runat="server" />
        <input type="hidden" id="hidSkipIncrement" runat="server" />
        <asp:Button ID="btnLoadByEmployee" runat="server" Text="btnLoadByEmployee" OnClick="btnLoadByEmployee_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnGenerateCalResult" runat="server" Text="btnGenerateCalResult" OnClick="btnGenerateCalResult_Click" />
        rdolistSearchBy <asp:RadioButtonList ID="rdolistSearchBy" runat="server" OnSelectedIndexChanged="rdolistSearchBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="S" Text="S" Selected="True" /><asp:ListItem Value="M" Text="M" /></asp:RadioButtonList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
        ddlEmploymentType <cdd:ePayrollDropDown ID="ddlEmploymentType" runat="server" DataTextField="DESC_CODE" DataValueField="Code" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblHireDate" runat="server" />
        <asp:Label ID="lblOldAppraisalGrade" runat="server" />
        <asp:Label ID="lblOldProgressionCode" runat="server" />
        <asp:Label ID="lblOldTier" runat="server" />
        <asp:Label ID="lblOldProgressionDate" runat="server" />
        <asp:Label ID="lblOldEducation" runat="server" />
        <asp:Label ID="lblOldOccuaption" runat="server" />
        <asp:Label ID="lblOldJobGrade" runat="server" />
        <asp:Panel ID="pnlTranfer" runat="server" />
        <asp:Label ID="lblProgressionCode" runat="server" />
        <asp:HiddenField ID="hfOldPayGroup" runat="server" />
        ddlPayGroup <asp:DropDownList ID="ddlPayGroup" runat="server" DataTextField="PAYGROUP" DataValueField="PAYGROUP" />
        ddlPayGroup2 <asp:DropDownList ID="ddlPayGroup2" runat="server" />
        txtWageMinSalary <asp:TextBox ID="txtWageMinSalary" runat="server" />
        txtWageMaxSalary <asp:TextBox ID="txtWageMaxSalary" runat="server" />
        txtNewProgressionDate <asp:TextBox ID="txtNewProgressionDate" runat="server" />
        <asp:Label ID="lblFromEmployment" runat="server" />
        <asp:Image ID="imgRightArrow" runat="server" />
        <asp:Label ID="lblToEmployment" runat="server" />
        txtComputedWage <asp:TextBox ID="txtComputedWage" runat="server" />
        txtPbBonus <asp:TextBox ID="txtPbBonus" runat="server" />
        <asp:Label ID="lblRedesignation" runat="server" />
        ddlPromotionType <asp:DropDownList ID="ddlPromotionType" runat="server" />
        <asp:Label ID="lblNewCostCenter" runat="server" />
        <asp:Label ID="lblLeaveScheme" runat="server" />
        <asp:Label ID="lblNewEmployementType" runat="server" />
        ddlNewEmploymentType <asp:DropDownList ID="ddlNewEmploymentType" runat="server" OnSelectedIndexChanged="ddlNewEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewDivision" runat="server" />
        <asp:Label ID="lblNewSection" runat="server" />
        ddlNewOccupation <cdd:ePayrollDropDown ID="ddlNewOccupation" runat="server" DataTextField="DESC_CODE" DataValueField="Code" />
        txtNewJobGrade <asp:TextBox ID="txtNewJobGrade" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="Code" />
        txtNewWage <asp:TextBox ID="txtNewWage" runat="server" />
        ddlAppraisalRating <asp:DropDownList ID="ddlAppraisalRating" runat="server" DataTextField="DESC_CODE" DataValueField="Code" />
        ddlWorkGroup <asp:DropDownList ID="ddlWorkGroup" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlWorkGroup_SelectedIndexChanged" AutoPostBack="true" />
        <table id="tblHeader" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvCurrentInfo" runat="server" />
    </form>
</body>
</html>
