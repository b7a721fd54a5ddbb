<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CostCenterAllocation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.CostCenterAllocation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CostCenterAllocation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        ddlEmployeeNo <asp:DropDownList ID="ddlEmployeeNo" runat="server" OnSelectedIndexChanged="ddlEmployeeNo_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCostCenter" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblDepartment" runat="server" />
        <asp:Label ID="lblPercent" runat="server" />
        <asp:GridView ID="gvCostCenter" runat="server" DataKeyNames="ID,COSTCENTRE,DEPARTMENT,PERCENT" OnRowDeleting="gvCostCenter_RowDeleting">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblCostCentre" runat="server" /><asp:Label ID="lblCostDesc" runat="server" /><asp:Label ID="lblDepartment" runat="server" /><asp:Button ID="imgDelete" runat="server" Text="imgDelete" CommandName="Delete" CommandArgument="delete" OnClick="imgDelete_Click" /><asp:TextBox ID="txtPercent" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" />
        <input type="button" id="btnSave" runat="server" value="btnSave" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnAddNewCancel" runat="server" Text="btnAddNewCancel" OnClick="btnAddNewCancel_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:HiddenField ID="hfCostCentre" runat="server" />
        <asp:HiddenField ID="hfDepartment" runat="server" />
        <asp:HiddenField ID="hfPercent" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCodeSetup" runat="server" TargetControlID="btnLast" PopupControlID="pnlCodeSetup" />
        <asp:Panel ID="pnlCodeSetup" runat="server" />
        <asp:Label ID="lblCodeSetuplookup" runat="server" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <asp:Panel ID="pnlAddNewCostCentre" runat="server" />
        <asp:Label ID="lblempsearchTitle" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        ddlCostCentre <asp:DropDownList ID="ddlCostCentre" runat="server" />
        <input type="button" id="CodeSetupCostCenter" runat="server" value="CodeSetupCostCenter" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="ddlCostCentre" ErrorMessage="RequiredFieldValidator6" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" />
        txtPercent <asp:TextBox ID="txtPercent" runat="server" />
        <asp:Button ID="btnAddCostCenter" runat="server" Text="btnAddCostCenter" OnClick="btnAddCostCenter_Click" />
        <asp:Button ID="btnAddCostCtrCancel" runat="server" Text="btnAddCostCtrCancel" OnClick="btnAddCostCtrCancel_Click" />
        <asp:ValidationSummary ID="vsCostCentre" runat="server" />
        <asp:Label ID="lblPopupError" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAddNewCostCentre" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlEmpSearch" />
        <asp:HiddenField ID="fakeCancelID" runat="server" />
        <asp:HiddenField ID="isCodeSetupAdded" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAllocateCostCentre" runat="server" TargetControlID="fakeTargetId" PopupControlID="pnlAllocateCostCentre" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeAllocateCostCentre" runat="server" TargetControlID="btnHidden" />
        <asp:Panel ID="pnlAllocateCostCentre" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lblSalExceedMsg" runat="server" />
        <asp:Button ID="btnYesAllocate" runat="server" Text="btnYesAllocate" OnClick="btnYesAllocate_Click" />
        <asp:Button ID="btnNoAllocate" runat="server" Text="btnNoAllocate" OnClick="btnNoAllocate_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="fakeTargetId" runat="server" Text="fakeTargetId" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="fakeTargetId" PopupControlID="pnlPopupDelete" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <ajaxToolkit:ModalPopupExtender ID="mpePrintDialog" runat="server" TargetControlID="btnPopupCancel" PopupControlID="pnlPrintDialog" />
        <ajaxToolkit:ConfirmButtonExtender ID="cfPrintDialog" runat="server" TargetControlID="btnPopupCancel" />
        <asp:Panel ID="pnlPrintDialog" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlGroupby <asp:DropDownList ID="ddlGroupby" runat="server"><asp:ListItem Value="EMPCODE">Employee No</asp:ListItem><asp:ListItem Value="PERIOD">Period</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnOkReport" runat="server" Text="btnOkReport" OnClick="btnOkReport_Click" />
        <asp:Button ID="btnOkClose" runat="server" Text="btnOkClose" OnClick="btnOkClose_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="fakeTargetId" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
