<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AllowDeducCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.AllowDeducCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>AllowDeducCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlSearch" runat="server" />
        <div id="divSearch" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server"><asp:ListItem Value="D" Text="D" /><asp:ListItem Value="C" Text="C" /></asp:DropDownList>
        txtSearchAllowance <asp:TextBox ID="txtSearchAllowance" runat="server" OnTextChanged="txtSearchAllowance_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
        <asp:UpdatePanel ID="upAlloDeduc" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlDetail" runat="server" />
        <asp:Label ID="lblErrorMessageAllowDeduc" runat="server" />
        <asp:Label ID="lblMessageAllowDeduc" runat="server" />
        <div id="divAllowDeducSetup" runat="server"></div>
        <asp:GridView ID="gvAllowDeducCode" runat="server" DataKeyNames="ALLOW_CODE,IS_FORMULA,IS_PRORATE,ID,DESC,FORMULA_CODE" OnRowDataBound="gvAllowDeducCode_RowDataBound" OnDataBound="gvAllowDeducCode_DataBound">
        <Columns><asp:TemplateField />
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelectToDDL" runat="server" Text="imgSelectToDDL" OnClick="imgSelectToDDL_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSDF" runat="server" /><asp:CheckBox ID="chkOT" runat="server" /><asp:CheckBox ID="chkNSP" runat="server" /><asp:CheckBox ID="chkNspAllowRecoverable" runat="server" /><asp:CheckBox ID="chkNPL" runat="server" /><asp:CheckBox ID="chkGRP" runat="server" /><asp:CheckBox ID="chkMSO" runat="server" /><asp:CheckBox ID="chkUnion" runat="server" /><asp:CheckBox ID="chkIsDeduction" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnHiddenSearch" runat="server" Text="btnHiddenSearch" OnClick="btnHiddenSearch_OnClick" />
        <asp:HiddenField ID="hfCode" runat="server" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:Button ID="btnFakePopup" runat="server" Text="" Style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopupDelete" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Panel ID="pnlEntry" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:ValidationSummary ID="vsAlloDeduc" runat="server" />
        txtAllowDeducCode <asp:TextBox ID="txtAllowDeducCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtAllowDeducCode" ErrorMessage="RequiredFieldValidator1" />
        ddlAllowDeducCPF <asp:DropDownList ID="ddlAllowDeducCPF" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
        txtAllowDeducDescription <asp:TextBox ID="txtAllowDeducDescription" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtAllowDeducDescription" ErrorMessage="RequiredFieldValidator2" />
        ddlAllowDeducBenefitInKind <asp:DropDownList ID="ddlAllowDeducBenefitInKind" runat="server"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <asp:Button ID="btnBrowseBenefitInKind" runat="server" Text="btnBrowseBenefitInKind" />
        ddlTax <asp:DropDownList ID="ddlTax" runat="server"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        ddlAllowDeducGRPFormula <asp:DropDownList ID="ddlAllowDeducGRPFormula" runat="server"><asp:ListItem Value="99" Text="99" /></asp:DropDownList>
        <asp:Button ID="btnBrowseGrpFormula" runat="server" Text="btnBrowseGrpFormula" />
        txtAllowDeducGLDefaultIdentifier <asp:TextBox ID="txtAllowDeducGLDefaultIdentifier" runat="server" />
        ddlAllowDeducGrosswage <asp:DropDownList ID="ddlAllowDeducGrosswage" runat="server"><asp:ListItem Value="A" Text="A" /></asp:DropDownList>
        txtAllowDeducPayslipGruopCode <asp:TextBox ID="txtAllowDeducPayslipGruopCode" runat="server" />
        ddlAllowDeducBackPayAllowance <asp:DropDownList ID="ddlAllowDeducBackPayAllowance" runat="server" />
        <asp:Button ID="btnBrowseAlloDecu" runat="server" Text="btnBrowseAlloDecu" />
        <asp:Label ID="lblAllDeducRG" runat="server" />
        txtAllowDeducCustomReportGroupCode <asp:TextBox ID="txtAllowDeducCustomReportGroupCode" runat="server" />
        <asp:Label ID="lblMultiCurrency" runat="server" />
        ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server" />
        <asp:CheckBox ID="chkAllowDeduSDF" runat="server" Text="chkAllowDeduSDF" />
        <asp:CheckBox ID="chkAllowDeducOT" runat="server" Text="chkAllowDeducOT" />
        <asp:CheckBox ID="chkAllowDeducNSP" runat="server" Text="chkAllowDeducNSP" />
        <asp:CheckBox ID="chkAllowDeducNonPayrollItem" runat="server" Text="chkAllowDeducNonPayrollItem" />
        <asp:CheckBox ID="chkAllowDeducNSPAllowRecover" runat="server" Text="chkAllowDeducNSPAllowRecover" />
        <asp:CheckBox ID="chkAllowDeducNPL" runat="server" Text="chkAllowDeducNPL" />
        <asp:CheckBox ID="chkAllowDeducGRP" runat="server" Text="chkAllowDeducGRP" />
        <asp:CheckBox ID="chkAllowDeducMSO" runat="server" Text="chkAllowDeducMSO" />
        <asp:CheckBox ID="chkAllowDeducUnion" runat="server" Text="chkAllowDeducUnion" />
        <asp:CheckBox ID="chkAllowDeducGLItemsCredit" runat="server" Text="chkAllowDeducGLItemsCredit" />
        <asp:CheckBox ID="chkAllowDeducCustom" runat="server" Text="chkAllowDeducCustom" />
        <asp:CheckBox ID="chkAllowDeducHourlyWage" runat="server" Text="chkAllowDeducHourlyWage" />
        <div id="divCustomize" runat="server"></div>
        <asp:Label ID="lblDailyRateFormulaCode" runat="server" />
        ddlDailyRateFormulaCode <asp:DropDownList ID="ddlDailyRateFormulaCode" runat="server" />
        <asp:Label ID="lblRate" runat="server" />
        txtRate <asp:TextBox ID="txtRate" runat="server" />
        <asp:Label ID="lblCrossProFormula" runat="server" />
        ddlCrossGrpFormula <asp:DropDownList ID="ddlCrossGrpFormula" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        ddlCalculationType <asp:DropDownList ID="ddlCalculationType" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:Label ID="lblFactorUnit" runat="server" />
        txtFactorUnit <asp:TextBox ID="txtFactorUnit" runat="server" />
        <asp:CheckBox ID="chkIsDeduction" runat="server" Text="chkIsDeduction" />
        <asp:Label ID="lblRateType" runat="server" />
        ddlRateType <asp:DropDownList ID="ddlRateType" runat="server"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Panel ID="allowDeducPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        ddlAllowSearchPopup <asp:DropDownList ID="ddlAllowSearchPopup" runat="server"><asp:ListItem Value="D" Text="D" /><asp:ListItem Value="C" Text="C" /></asp:DropDownList>
        txtSearchAllowDeduc <asp:TextBox ID="txtSearchAllowDeduc" runat="server" />
        <asp:Button ID="btnSearchAllowDeduc" runat="server" Text="btnSearchAllowDeduc" OnClick="btnSearchAllowDeduc_Click" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCodeTax" runat="server" />
        <asp:Label ID="lblCodeCPF" runat="server" />
        <asp:Label ID="lblCodeOT" runat="server" />
        <asp:Label ID="lblCodeNPL" runat="server" />
        <asp:Label ID="lblCodeGRP" runat="server" />
        <asp:GridView ID="gvAllowDeducPopup" runat="server" OnRowDataBound="gvAllowDeducPopup_RowDataBound">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkOT" runat="server" /><asp:CheckBox ID="chkNPL" runat="server" /><asp:CheckBox ID="chkGRP" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:Button ID="btnAllowpupCancel" runat="server" Text="btnAllowpupCancel" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:HiddenField ID="hfAllowID" runat="server" />
        <asp:HiddenField ID="hfFakeCancel" runat="server" />
        <asp:HiddenField ID="hfFakeOk" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpAlloDeduc" runat="server" TargetControlID="btnAllowpupCancel" PopupControlID="allowDeducPopup" />
    </form>
</body>
</html>
