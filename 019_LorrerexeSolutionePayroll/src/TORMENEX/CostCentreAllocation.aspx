<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CostCentreAllocation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.TORMENEX.CostCentreAllocation" %>
<%@ Register Src="~/UserControls/EMPSearch.ascx" TagPrefix="uc" TagName="EMPSearch" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>CostCentreAllocation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Label ID="lblEmpNo" runat="server" />
        txtEmpNo <asp:TextBox ID="txtEmpNo" runat="server" />
        <asp:Button ID="btnEmpNo" runat="server" Text="btnEmpNo" OnClick="btnEmpNo_Click" />
        <asp:Label ID="lblName" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblCst" runat="server" />
        ddlCostcentre <asp:DropDownList ID="ddlCostcentre" runat="server" />
        <asp:Label ID="lblDep" runat="server" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" />
        <asp:Label ID="lblPercent" runat="server" />
        txtPercent <lc:WebNumericEdit ID="txtPercent" runat="server" />
        <asp:HiddenField ID="HiddenFieldEmp" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnAllocate" runat="server" Text="btnAllocate" OnClick="btnAllocate_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Panel ID="PanelServiceAward" runat="server" />
        <asp:GridView ID="GridAllocate" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanged="Grid_SelectedIndexChanged">
        <Columns><asp:BoundField DataField="Costcentre" /><asp:BoundField DataField="Description" /><asp:BoundField DataField="Department" /><asp:TemplateField><ItemTemplate><lc:WebNumericEdit ID="txtPercent" runat="server" Text='<%# Eval("Percent") %>' /></ItemTemplate></asp:TemplateField><asp:CommandField ShowSelectButton="true" /></Columns>
        </asp:GridView>
        <ajaxToolkit:ModalPopupExtender ID="mpeCostCtrConfirmation" runat="server" TargetControlID="btnFakepnlCostCtrConfirmation" PopupControlID="pnlCostCtrConfirmation" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeCostCtrConfirmation" runat="server" TargetControlID="btnFakepnlCostCtrConfirmation" />
        <asp:Panel ID="pnlCostCtrConfirmation" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Button ID="btnCostCtrConfirmationYes" runat="server" Text="btnCostCtrConfirmationYes" OnClick="btnCostCtrConfirmationYes_Click" />
        <asp:Button ID="btnCostCtrConfirmationNo" runat="server" Text="btnCostCtrConfirmationNo" OnClick="btnCostCtrConfirmationNo_Click" />
        <asp:Button ID="btnFakepnlCostCtrConfirmation" runat="server" Text="btnFakepnlCostCtrConfirmation" />
        <asp:Button ID="btnFake" runat="server" Text="btnFake" />
        <asp:HiddenField ID="hfArgument" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployeeSearch" runat="server" TargetControlID="btnFake" PopupControlID="pnlEmployeeSearch" />
        <asp:Panel ID="pnlEmployeeSearch" runat="server" />
        <asp:Label ID="lblEmpSearchHead" runat="server" />
        <uc:EMPSearch ID="EmsDetailSearch" runat="server" />
        <asp:HiddenField ID="fakeOKID" runat="server" />
        <asp:HiddenField ID="fakeCancelID" runat="server" />
        <asp:Button ID="bntSearchClose" runat="server" Text="bntSearchClose" OnClick="bntSearchClose_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderPrint" runat="server" TargetControlID="btnHidden" PopupControlID="PanelPrint" />
        <asp:Panel ID="PanelPrint" runat="server" />
        <asp:Label ID="lblDialogue" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <asp:Label ID="lblEmpFrom" runat="server" />
        txtEmpFrom <asp:TextBox ID="txtEmpFrom" runat="server" />
        <asp:Button ID="btnEmpFrom" runat="server" Text="btnEmpFrom" OnClick="btnEmpFrom_Click" />
        <asp:Label ID="lblEmpTo" runat="server" />
        txtEmpTo <asp:TextBox ID="txtEmpTo" runat="server" />
        <asp:Button ID="btnEmpTo" runat="server" Text="btnEmpTo" OnClick="btnEmpTo_Click" />
        <asp:Label ID="lblGroupby" runat="server" />
        ddlGroupby <asp:DropDownList ID="ddlGroupby" runat="server"><asp:ListItem Value="EMPCODE">Employee No</asp:ListItem><asp:ListItem Value="PERIOD">Period</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnPrintOk" runat="server" Text="btnPrintOk" OnClick="btnPrintOk_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Button ID="btnHidden2" runat="server" Text="btnHidden2" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderAllocateDialogue" runat="server" TargetControlID="btnHidden2" PopupControlID="PanelAllocateDialogue" />
        <asp:Panel ID="PanelAllocateDialogue" runat="server" />
        <asp:Label ID="lblAllocateTitle" runat="server" />
        <asp:Label ID="lblEmpNoA" runat="server" />
        <asp:Label ID="lblAEmpNo" runat="server" />
        <asp:Label ID="lblEmpNameA" runat="server" />
        <asp:Label ID="lblAEmpName" runat="server" />
        <asp:Label ID="lblFromPeriodA" runat="server" />
        <asp:Label ID="lblAPeriodFrom" runat="server" />
        <asp:Label ID="lblToPeriodA" runat="server" />
        ddlAPeriodTo <asp:DropDownList ID="ddlAPeriodTo" runat="server" />
        <asp:Button ID="btnAllocate2" runat="server" Text="btnAllocate2" OnClick="btnAllocate2_Click" />
        <asp:Button ID="btnAllocateCancel" runat="server" Text="btnAllocateCancel" />
    </form>
</body>
</html>

