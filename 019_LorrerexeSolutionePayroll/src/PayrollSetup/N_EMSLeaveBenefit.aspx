<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSLeaveBenefit.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSLeaveBenefit" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    ddlActionCode <asp:DropDownList ID="ddlActionCode" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlBenefitScheme <asp:DropDownList ID="ddlBenefitScheme" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    ddlHoliday <asp:DropDownList ID="ddlHoliday" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlLeaveScheme <asp:DropDownList ID="ddlLeaveScheme" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    ddlPRGen <asp:DropDownList ID="ddlPRGen" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
    ddlPreBenefitScheme <asp:DropDownList ID="ddlPreBenefitScheme" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    ddlPreLeaveScheme <asp:DropDownList ID="ddlPreLeaveScheme" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlShitWorker <asp:DropDownList ID="ddlShitWorker" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    dtpAnnualLeaveEffective <asp:TextBox ID="dtpAnnualLeaveEffective" runat="server" />
    dtpBenefitSchecmeEffective <asp:TextBox ID="dtpBenefitSchecmeEffective" runat="server" />
    <asp:GridView ID="gvBenefit" runat="server" DataKeyNames="ID,BENEFIT_SCHEME,OLD_BF_SCHEME,BF_EFF_DATE" OnRowDataBound="gvBenefit_RowDataBound" OnSelectedIndexChanged="gvBenefit_SelectedIndexChanged">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblbenefitscheme" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:GridView ID="gvLeave" runat="server" DataKeyNames="ID,LEAVE_SCHEME,SHIFTWORKER,OLD_LV_SCHEME,LV_EFF_DATE,STATE,ActionCode,PR_GEN" OnRowDataBound="gvLeave_RowDataBound" OnSelectedIndexChanged="gvLeave_SelectedIndexChanged">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblLeaveScheme" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:HiddenField ID="hfAddNew" runat="server" />
    <asp:HiddenField ID="hfBenefit" runat="server" />
    <asp:HiddenField ID="hfBenefitScheme" runat="server" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:HiddenField ID="hfLeave" runat="server" />
    <asp:HiddenField ID="hfLeaveScheme" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfgvLeaveRowCount" runat="server" />
    <asp:Label ID="lblPRGen" runat="server" />
    <asp:Panel ID="pnlBenefitScheme" runat="server" />
    <asp:Panel ID="pnlLeaveScheme" runat="server" />
    rdoListLeaveBenefit <asp:RadioButtonList ID="rdoListLeaveBenefit" runat="server" OnSelectedIndexChanged="rdoListLeaveBenefit_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="L" Text="L" Selected="True" /><asp:ListItem Value="B" Text="B" /></asp:RadioButtonList>
</asp:Content>
