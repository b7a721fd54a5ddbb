<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N-Transfer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_Transfer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_Transfer</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfMinDate" runat="server" />
        <asp:HiddenField ID="hfMaxDate" runat="server" />
        <input type="hidden" id="hfOldCareer" runat="server" />
        <input type="hidden" id="hfOldOccu" runat="server" />
        <input type="hidden" id="hfScheme" runat="server" />
        <input type="hidden" id="hfLastIncrementDate" runat="server" />
        <input type="hidden" id="hfEffectiveDate" runat="server" />
        <input type="hidden" id="hfOldSalary" runat="server" />
        <input type="hidden" id="hfDepTier" runat="server" />
        <input type="hidden" id="hfEducation" runat="server" />
        <input type="hidden" id="hfCategory" runat="server" />
        <asp:Button ID="btnLoadByEmployee" runat="server" Text="btnLoadByEmployee" OnClick="btnLoadByEmployee_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        rdolistSearchBy <asp:RadioButtonList ID="rdolistSearchBy" runat="server" OnSelectedIndexChanged="rdolistSearchBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="S" Text="S" Selected="True" /><asp:ListItem Value="M" Text="M" /></asp:RadioButtonList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
        ddlEmploymentType <cdd:ePayrollDropDown ID="ddlEmploymentType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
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
        txtStoreEmail <asp:TextBox ID="txtStoreEmail" runat="server" />
        txtWageMinSalary <asp:TextBox ID="txtWageMinSalary" runat="server" />
        txtWageMaxSalary <asp:TextBox ID="txtWageMaxSalary" runat="server" />
        txtNewProgressionDate <asp:TextBox ID="txtNewProgressionDate" runat="server" />
        inputNewCostCenter <input type="text" id="inputNewCostCenter" runat="server" />
        <input type="hidden" id="hiddenOldCostCenter" runat="server" />
        <input type="hidden" id="hiddenCostCenter" runat="server" />
        ddlNewDepartment <cdd:ePayrollDropDown ID="ddlNewDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblTier" runat="server" />
        inputNewDivision <input type="text" id="inputNewDivision" runat="server" />
        txtNewWage <asp:TextBox ID="txtNewWage" runat="server" />
        inputNewSection <input type="text" id="inputNewSection" runat="server" />
        <table id="tblHeader" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvCurrentInfo" runat="server" />
    </form>
</body>
</html>
