<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReDesignation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.ReDesignation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReDesignation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:Label ID="lblHeader" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hfPage" runat="server" />
        <input type="hidden" id="hfOldCareer" runat="server" />
        <input type="hidden" id="hfOldOccu" runat="server" />
        <input type="hidden" id="hfOldEmpt" runat="server" />
        <input type="hidden" id="hfOldScheme" runat="server" />
        <input type="hidden" id="hfScheme" runat="server" />
        <input type="hidden" id="hfLastIncrementDate" runat="server" />
        <input type="hidden" id="hfEffectiveDate" runat="server" />
        <input type="hidden" id="hfOldSalary" runat="server" />
        <input type="hidden" id="hfDepTier" runat="server" />
        <input type="hidden" id="hfEducation" runat="server" />
        <input type="hidden" id="hfBonusDue" runat="server" />
        <input type="hidden" id="hfLastBonusDue" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        ddlEmploymentType <cdd:ePayrollDropDown ID="ddlEmploymentType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblHireDate" runat="server" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblOldTier" runat="server" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblWorkGroup" runat="server" />
        <asp:Label ID="lblOccuaption" runat="server" />
        <asp:Label ID="lblJobGrade" runat="server" />
        <asp:Label ID="lblOldAppraisalGrade" runat="server" />
        <asp:Panel ID="pnlTranfer" runat="server" />
        ddlProgressionCode <cdd:ePayrollDropDown ID="ddlProgressionCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtWageMinSalary <asp:TextBox ID="txtWageMinSalary" runat="server" />
        txtWageMaxSalary <asp:TextBox ID="txtWageMaxSalary" runat="server" />
        <table><tr id="trPromotion" runat="server"><td></td></tr></table>
        <asp:Label ID="lblPromotion" runat="server" />
        ddlPromotionType <asp:DropDownList ID="ddlPromotionType" runat="server" />
        <asp:Label ID="lblNewEmployementType" runat="server" />
        ddlNewEmploymentType <asp:DropDownList ID="ddlNewEmploymentType" runat="server" OnSelectedIndexChanged="ddlNewEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        <table><tr id="trPromotion2" runat="server"><td></td></tr></table>
        ddlNewOccupation <cdd:ePayrollDropDown ID="ddlNewOccupation" runat="server" />
        ddlNewJobGrade <asp:DropDownList ID="ddlNewJobGrade" runat="server" />
        txtNewWage <asp:TextBox ID="txtNewWage" runat="server" />
        txtComputedWage <asp:TextBox ID="txtComputedWage" runat="server" />
        ddlNewCostCenter <cdd:ePayrollDropDown ID="ddlNewCostCenter" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtNewProgressionDate <asp:TextBox ID="txtNewProgressionDate" runat="server" />
        <div id="spanPbBonus" runat="server"></div>
        txtPbBonus <asp:TextBox ID="txtPbBonus" runat="server" />
        ddlNewDivision <cdd:ePayrollDropDown ID="ddlNewDivision" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlNewSection <cdd:ePayrollDropDown ID="ddlNewSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <table id="tblHeader" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvCurrentInfo" runat="server" />
    </form>
</body>
</html>
