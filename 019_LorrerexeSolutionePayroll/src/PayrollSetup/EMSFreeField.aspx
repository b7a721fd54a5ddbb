<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSFreeField.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSFreeField" MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:Label ID="lblHeaderEmpId" runat="server" />
    ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
    txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
    <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
    <asp:Label ID="lblHeaderName" runat="server" />
    ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
    <asp:Label ID="lbHeaderPayGroup" runat="server" />
    <asp:Label ID="lblEmpPayGroup" runat="server" />
    <ajaxToolkit:TabContainer ID="freeFieldTabContainer" runat="server">
        <ajaxToolkit:TabPanel ID="tabDescIndi" runat="server" HeaderText="tabDescIndi"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tabDescIndi2" runat="server" HeaderText="tabDescIndi2"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tabNumDate" runat="server" HeaderText="tabNumDate"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="TabPanel5" runat="server" HeaderText="TabPanel5"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
    <asp:Label ID="lblFreeFieldMessage" runat="server" />
    <asp:Label ID="lblDescription1" runat="server" />
    txtDescription1 <asp:TextBox ID="txtDescription1" runat="server" />
    <asp:Label ID="lblIndicator1" runat="server" />
    <asp:CheckBox ID="chkIndicator1" runat="server" Text="chkIndicator1" />
    <asp:Label ID="lblDescription2" runat="server" />
    txtDescription2 <asp:TextBox ID="txtDescription2" runat="server" />
    <asp:Label ID="lblIndicator2" runat="server" />
    <asp:CheckBox ID="chkIndicator2" runat="server" Text="chkIndicator2" />
    <asp:Label ID="lblDescription3" runat="server" />
    txtDescription3 <asp:TextBox ID="txtDescription3" runat="server" />
    <asp:Label ID="lblIndicator3" runat="server" />
    <asp:CheckBox ID="chkIndicator3" runat="server" Text="chkIndicator3" />
    <asp:Label ID="lblDescription4" runat="server" />
    txtDescription4 <asp:TextBox ID="txtDescription4" runat="server" />
    <asp:Label ID="lblIndicator4" runat="server" />
    <asp:CheckBox ID="chkIndicator4" runat="server" Text="chkIndicator4" />
    <asp:Label ID="lblDescription5" runat="server" />
    txtDescription5 <asp:TextBox ID="txtDescription5" runat="server" />
    <asp:Label ID="lblIndicator5" runat="server" />
    <asp:CheckBox ID="chkIndicator5" runat="server" Text="chkIndicator5" />
    <asp:Label ID="lblDescription6" runat="server" />
    txtDescription6 <asp:TextBox ID="txtDescription6" runat="server" />
    <asp:Label ID="lblIndicator6" runat="server" />
    <asp:CheckBox ID="chkIndicator6" runat="server" Text="chkIndicator6" />
    <asp:Label ID="lblDescription7" runat="server" />
    txtDescription7 <asp:TextBox ID="txtDescription7" runat="server" />
    <asp:Label ID="lblIndicator7" runat="server" />
    <asp:CheckBox ID="chkIndicator7" runat="server" Text="chkIndicator7" />
    <asp:Label ID="lblDescription8" runat="server" />
    txtDescription8 <asp:TextBox ID="txtDescription8" runat="server" />
    <asp:Label ID="lblIndicator8" runat="server" />
    <asp:CheckBox ID="chkIndicator8" runat="server" Text="chkIndicator8" />
    <asp:Label ID="lblDescription9" runat="server" />
    txtDescription9 <asp:TextBox ID="txtDescription9" runat="server" />
    <asp:Label ID="lblIndicator9" runat="server" />
    <asp:CheckBox ID="chkIndicator9" runat="server" Text="chkIndicator9" />
    <asp:Label ID="lblDescription10" runat="server" />
    txtDescription10 <asp:TextBox ID="txtDescription10" runat="server" />
    <asp:Label ID="lblIndicator10" runat="server" />
    <asp:CheckBox ID="chkIndicator10" runat="server" Text="chkIndicator10" />
    <asp:Button ID="btnFreeFieldDescAndIndicator" runat="server" Text="btnFreeFieldDescAndIndicator" />
    <asp:Panel ID="pnlFreeFieldDescIndi" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:GridView ID="gvDescIndic" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCaption" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblDescIndi" runat="server" />
    <asp:Button ID="btnSaveDescIndi" runat="server" Text="btnSaveDescIndi" OnClick="btnSaveDescIndi_Click" />
    <asp:Button ID="btnDescIndi" runat="server" Text="btnDescIndi" />
    <ajaxToolkit:ModalPopupExtender ID="mpeDescIndic" runat="server" TargetControlID="btnDescIndi" PopupControlID="pnlDescIndi2" />
    <asp:Button ID="btnSaveDescIndiEmpMisc" runat="server" Text="btnSaveDescIndiEmpMisc" OnClick="btnSaveDescIndiEmpMisc_Click" />
    <asp:Button ID="btnCacelFreeFieldDescIndi" runat="server" Text="btnCacelFreeFieldDescIndi" OnClick="btnCacelFreeFieldDescIndi_Click" />
    <asp:Label ID="lblMsgDescIndi2" runat="server" />
    <asp:Label ID="lblDescription11" runat="server" />
    txtDescription11 <asp:TextBox ID="txtDescription11" runat="server" />
    <asp:Label ID="lblIndicator11" runat="server" />
    <asp:CheckBox ID="chkIndicator11" runat="server" Text="chkIndicator11" />
    <asp:Label ID="lblDescription12" runat="server" />
    txtDescription12 <asp:TextBox ID="txtDescription12" runat="server" />
    <asp:Label ID="lblIndicator12" runat="server" />
    <asp:CheckBox ID="chkIndicator12" runat="server" Text="chkIndicator12" />
    <asp:Label ID="lblDescription13" runat="server" />
    txtDescription13 <asp:TextBox ID="txtDescription13" runat="server" />
    <asp:Label ID="lblIndicator13" runat="server" />
    <asp:CheckBox ID="chkIndicator13" runat="server" Text="chkIndicator13" />
    <asp:Label ID="lblDescription14" runat="server" />
    txtDescription14 <asp:TextBox ID="txtDescription14" runat="server" />
    <asp:Label ID="lblIndicator14" runat="server" />
    <asp:CheckBox ID="chkIndicator14" runat="server" Text="chkIndicator14" />
    <asp:Label ID="lblDescription15" runat="server" />
    txtDescription15 <asp:TextBox ID="txtDescription15" runat="server" />
    <asp:Label ID="lblIndicator15" runat="server" />
    <asp:CheckBox ID="chkIndicator15" runat="server" Text="chkIndicator15" />
    <asp:Label ID="lblDescription16" runat="server" />
    txtDescription16 <asp:TextBox ID="txtDescription16" runat="server" />
    <asp:Label ID="lblIndicator16" runat="server" />
    <asp:CheckBox ID="chkIndicator16" runat="server" Text="chkIndicator16" />
    <asp:Label ID="lblDescription17" runat="server" />
    txtDescription17 <asp:TextBox ID="txtDescription17" runat="server" />
    <asp:Label ID="lblIndicator17" runat="server" />
    <asp:CheckBox ID="chkIndicator17" runat="server" Text="chkIndicator17" />
    <asp:Label ID="lblDescription18" runat="server" />
    txtDescription18 <asp:TextBox ID="txtDescription18" runat="server" />
    <asp:Label ID="lblIndicator18" runat="server" />
    <asp:CheckBox ID="chkIndicator18" runat="server" Text="chkIndicator18" />
    <asp:Label ID="lblDescription19" runat="server" />
    txtDescription19 <asp:TextBox ID="txtDescription19" runat="server" />
    <asp:Label ID="lblIndicator19" runat="server" />
    <asp:CheckBox ID="chkIndicator19" runat="server" Text="chkIndicator19" />
    <asp:Label ID="lblDescription20" runat="server" />
    txtDescription20 <asp:TextBox ID="txtDescription20" runat="server" />
    <asp:Label ID="lblIndicator20" runat="server" />
    <asp:CheckBox ID="chkIndicator20" runat="server" Text="chkIndicator20" />
    <asp:Button ID="btnPopupDescIndi2" runat="server" Text="btnPopupDescIndi2" />
    <asp:Panel ID="pnlDescIndi2" runat="server" />
    <asp:Label ID="Label24" runat="server" />
    <asp:GridView ID="gvDescIndi2" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCaption2" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblDescIndi2" runat="server" />
    <asp:Button ID="btnDescIndiOk2" runat="server" Text="btnDescIndiOk2" OnClick="btnDescIndiOk2_Click" />
    <asp:Button ID="btnDescIndiClose2" runat="server" Text="btnDescIndiClose2" />
    <ajaxToolkit:ModalPopupExtender ID="mpeDesIndi2" runat="server" TargetControlID="btnDescIndiClose2" PopupControlID="pnlPopupDateNum" />
    <asp:Button ID="btnSaveDescIndi2" runat="server" Text="btnSaveDescIndi2" OnClick="btnSaveDescIndi2_Click" />
    <asp:Button ID="btnCacelDescIndi2" runat="server" Text="btnCacelDescIndi2" />
    <asp:Label ID="lblFreeFieldDateNumeric" runat="server" />
    <asp:ValidationSummary ID="vsLB" runat="server" />
    <asp:Label ID="lblNumeric1" runat="server" />
    txtNumeric1 <asp:TextBox ID="txtNumeric1" runat="server" />
    <asp:Label ID="lblDate1" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate1" runat="server" TargetControlID="txtNumeric1" />
    dtpDate1 <asp:TextBox ID="dtpDate1" runat="server" />
    <asp:ImageButton ID="imgDate1" runat="server" />
    <asp:RegularExpressionValidator ID="revDate1" runat="server" ControlToValidate="dtpDate1" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate1" />
    <asp:Label ID="lblNumeric2" runat="server" />
    txtNumeric2 <asp:TextBox ID="txtNumeric2" runat="server" />
    <asp:Label ID="lblDate2" runat="server" />
    dtpDate2 <asp:TextBox ID="dtpDate2" runat="server" />
    <asp:ImageButton ID="imgDate2" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CEdate2" runat="server" TargetControlID="dtpDate2" />
    <asp:RegularExpressionValidator ID="refDate2" runat="server" ControlToValidate="dtpDate2" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate2" />
    <asp:Label ID="lblNumeric3" runat="server" />
    txtNumeric3 <asp:TextBox ID="txtNumeric3" runat="server" />
    <asp:Label ID="lblDate3" runat="server" />
    dtpDate3 <asp:TextBox ID="dtpDate3" runat="server" />
    <asp:ImageButton ID="imgDate3" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CEdate3" runat="server" TargetControlID="dtpDate3" />
    <asp:RegularExpressionValidator ID="refDate3" runat="server" ControlToValidate="dtpDate3" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate3" />
    <asp:Label ID="lblNumeric4" runat="server" />
    txtNumeric4 <asp:TextBox ID="txtNumeric4" runat="server" />
    <asp:Label ID="lblDate4" runat="server" />
    dtpDate4 <asp:TextBox ID="dtpDate4" runat="server" />
    <asp:ImageButton ID="imgDate4" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate4" runat="server" TargetControlID="dtpDate4" />
    <asp:RegularExpressionValidator ID="revDate4" runat="server" ControlToValidate="dtpDate4" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate4" />
    <asp:Label ID="lblNumeric5" runat="server" />
    txtNumeric5 <asp:TextBox ID="txtNumeric5" runat="server" />
    <asp:Label ID="lblDate5" runat="server" />
    dtpDate5 <asp:TextBox ID="dtpDate5" runat="server" />
    <asp:ImageButton ID="imgDate5" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate5" runat="server" TargetControlID="dtpDate5" />
    <asp:RegularExpressionValidator ID="refDate5" runat="server" ControlToValidate="dtpDate5" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate5" />
    <asp:Label ID="lblNumeric6" runat="server" />
    txtNumeric6 <asp:TextBox ID="txtNumeric6" runat="server" />
    <asp:Label ID="lblDate6" runat="server" />
    dtpDate6 <asp:TextBox ID="dtpDate6" runat="server" />
    <asp:ImageButton ID="imgDate6" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate6" runat="server" TargetControlID="dtpDate6" />
    <asp:RegularExpressionValidator ID="revDate6" runat="server" ControlToValidate="dtpDate6" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate6" />
    <asp:Label ID="lblNumeric7" runat="server" />
    txtNumeric7 <asp:TextBox ID="txtNumeric7" runat="server" />
    <asp:Label ID="lblDate7" runat="server" />
    dtpDate7 <asp:TextBox ID="dtpDate7" runat="server" />
    <asp:ImageButton ID="imgDate7" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate7" runat="server" TargetControlID="dtpDate7" />
    <asp:RegularExpressionValidator ID="revDate7" runat="server" ControlToValidate="dtpDate7" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate7" />
    <asp:Label ID="lblNumeric8" runat="server" />
    txtNumeric8 <asp:TextBox ID="txtNumeric8" runat="server" />
    <asp:Label ID="lblDate8" runat="server" />
    dtpDate8 <asp:TextBox ID="dtpDate8" runat="server" />
    <asp:ImageButton ID="imgDate8" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate8" runat="server" TargetControlID="dtpDate8" />
    <asp:RegularExpressionValidator ID="revDate8" runat="server" ControlToValidate="dtpDate8" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate8" />
    <asp:Label ID="lblNumeric9" runat="server" />
    txtNumeric9 <asp:TextBox ID="txtNumeric9" runat="server" />
    <asp:Label ID="lblDate9" runat="server" />
    dtpDate9 <asp:TextBox ID="dtpDate9" runat="server" />
    <asp:ImageButton ID="imgDate9" runat="server" />
    <ajaxToolkit:CalendarExtender ID="cdDate9" runat="server" TargetControlID="dtpDate9" />
    <asp:RegularExpressionValidator ID="revDate9" runat="server" ControlToValidate="dtpDate9" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate9" />
    <asp:Label ID="lblNumeric10" runat="server" />
    txtNumeric10 <asp:TextBox ID="txtNumeric10" runat="server" />
    <asp:Label ID="lblDate10" runat="server" />
    dtpDate10 <asp:TextBox ID="dtpDate10" runat="server" />
    <asp:ImageButton ID="imgDate10" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDate10" runat="server" TargetControlID="dtpDate10" />
    <asp:RegularExpressionValidator ID="revDate10" runat="server" ControlToValidate="dtpDate10" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate10" />
    <asp:Button ID="btnFeelFieldNumericAndDate" runat="server" Text="btnFeelFieldNumericAndDate" />
    <asp:Panel ID="pnlPopupDateNum" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:GridView ID="gvNumDate" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCaption" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblDateNum" runat="server" />
    <asp:Button ID="btnSaveNumDate" runat="server" Text="btnSaveNumDate" OnClick="btnSaveNumDate_Click" />
    <asp:Button ID="btnCloseNumDate" runat="server" Text="btnCloseNumDate" />
    <ajaxToolkit:ModalPopupExtender ID="mpeDateNum" runat="server" TargetControlID="btnCloseNumDate" PopupControlID="pnlPopupDateNum2" />
    <asp:Button ID="btnbtnSaveNumDateEmpMisc" runat="server" Text="btnbtnSaveNumDateEmpMisc" OnClick="btnbtnSaveNumDateEmpMisc_Click" />
    <asp:Button ID="btnFreeFieldCancelNumDate" runat="server" Text="btnFreeFieldCancelNumDate" OnClick="btnFreeFieldCancelNumDate_Click" />
    <asp:Label ID="lblFreeFieldDateNumeric2" runat="server" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    <asp:Label ID="lblNum11" runat="server" />
    txtNumeric11 <asp:TextBox ID="txtNumeric11" runat="server" />
    <asp:Label ID="lblDate11" runat="server" />
    <ajaxToolkit:CalendarExtender ID="cedate11" runat="server" TargetControlID="txtNumeric11" />
    dtpDate11 <asp:TextBox ID="dtpDate11" runat="server" />
    <asp:ImageButton ID="imgDate11" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDate11" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    <asp:Label ID="lblNum12" runat="server" />
    txtNumeric12 <asp:TextBox ID="txtNumeric12" runat="server" />
    <asp:Label ID="lblDate12" runat="server" />
    dtpDate12 <asp:TextBox ID="dtpDate12" runat="server" />
    <asp:ImageButton ID="imgDate12" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="dtpDate12" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpDate12" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    <asp:Label ID="lblNum13" runat="server" />
    txtNumeric13 <asp:TextBox ID="txtNumeric13" runat="server" />
    <asp:Label ID="lblDate13" runat="server" />
    dtpDate13 <asp:TextBox ID="dtpDate13" runat="server" />
    <asp:ImageButton ID="imgDate13" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender3" runat="server" TargetControlID="dtpDate13" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpDate13" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
    <asp:Label ID="lblNum14" runat="server" />
    txtNumeric14 <asp:TextBox ID="txtNumeric14" runat="server" />
    <asp:Label ID="lblDate14" runat="server" />
    dtpDate14 <asp:TextBox ID="dtpDate14" runat="server" />
    <asp:ImageButton ID="imgDate14" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender4" runat="server" TargetControlID="dtpDate14" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="dtpDate14" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
    <asp:Label ID="lblNum15" runat="server" />
    txtNumeric15 <asp:TextBox ID="txtNumeric15" runat="server" />
    <asp:Label ID="lblDate15" runat="server" />
    dtpDate15 <asp:TextBox ID="dtpDate15" runat="server" />
    <asp:ImageButton ID="imgDate15" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender5" runat="server" TargetControlID="dtpDate15" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="dtpDate15" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator5" />
    <asp:Label ID="lblNum16" runat="server" />
    txtNumeric16 <asp:TextBox ID="txtNumeric16" runat="server" />
    <asp:Label ID="lblDate16" runat="server" />
    dtpDate16 <asp:TextBox ID="dtpDate16" runat="server" />
    <asp:ImageButton ID="imgDate16" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender6" runat="server" TargetControlID="dtpDate16" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="dtpDate16" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator6" />
    <asp:Label ID="lblNum17" runat="server" />
    txtNumeric17 <asp:TextBox ID="txtNumeric17" runat="server" />
    <asp:Label ID="lblDate17" runat="server" />
    dtpDate17 <asp:TextBox ID="dtpDate17" runat="server" />
    <asp:ImageButton ID="imgDate17" runat="server" />
    <ajaxToolkit:CalendarExtender ID="CalendarExtender7" runat="server" TargetControlID="dtpDate17" />
    <asp:RegularExpressionValidator ID="rsdfsevDate7" runat="server" ControlToValidate="dtpDate17" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="rsdfsevDate7" />
    <asp:Label ID="lblNum18" runat="server" />
    txtNumeric18 <asp:TextBox ID="txtNumeric18" runat="server" />
    <asp:Label ID="lblDate18" runat="server" />
    dtpDate18 <asp:TextBox ID="dtpDate18" runat="server" />
    <asp:ImageButton ID="imgDate18" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDdfdate8" runat="server" TargetControlID="dtpDate18" />
    <asp:RegularExpressionValidator ID="revDdfdate8" runat="server" ControlToValidate="dtpDate18" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDdfdate8" />
    <asp:Label ID="lblNum19" runat="server" />
    txtNumeric19 <asp:TextBox ID="txtNumeric19" runat="server" />
    <asp:Label ID="lblDate19" runat="server" />
    dtpDate19 <asp:TextBox ID="dtpDate19" runat="server" />
    <asp:ImageButton ID="imgDate19" runat="server" />
    <ajaxToolkit:CalendarExtender ID="cdssDate9" runat="server" TargetControlID="dtpDate19" />
    <asp:RegularExpressionValidator ID="revDssate9" runat="server" ControlToValidate="dtpDate19" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDssate9" />
    <asp:Label ID="lblNum20" runat="server" />
    txtNumeric20 <asp:TextBox ID="txtNumeric20" runat="server" />
    <asp:Label ID="lblDate20" runat="server" />
    dtpDate20 <asp:TextBox ID="dtpDate20" runat="server" />
    <asp:ImageButton ID="imgDate20" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceDatffde10" runat="server" TargetControlID="dtpDate20" />
    <asp:RegularExpressionValidator ID="revDadfdte10" runat="server" ControlToValidate="dtpDate20" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte10" />
    <asp:Button ID="btnFeelFieldNumericAndDate2" runat="server" Text="btnFeelFieldNumericAndDate2" />
    <asp:Panel ID="pnlPopupDateNum2" runat="server" />
    <asp:Label ID="Labsdfsel1" runat="server" />
    <asp:GridView ID="gvNumDate2" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCaption2" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblDateNum2" runat="server" />
    <asp:Button ID="btnSaveNumDate2" runat="server" Text="btnSaveNumDate2" OnClick="btnSaveNumDate2_Click" />
    <asp:Button ID="btnCloseNumDate2" runat="server" Text="btnCloseNumDate2" />
    <ajaxToolkit:ModalPopupExtender ID="mpeDateNum2" runat="server" TargetControlID="btnCloseNumDate2" PopupControlID="pnlEmpSearch" />
    <asp:Button ID="btnbtnSaveNumDateEmpMisc2" runat="server" Text="btnbtnSaveNumDateEmpMisc2" OnClick="btnbtnSaveNumDateEmpMisc2_Click" />
    <asp:Button ID="btnFreeFieldCancelNumDate2" runat="server" Text="btnFreeFieldCancelNumDate2" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFreeFieldCancelNumDate2" PopupControlID="pnlEmpSearch" />
    <asp:Panel ID="pnlEmpSearch" runat="server" />
    <asp:Label ID="Label11" runat="server" />
    <asp:Button ID="Button2" runat="server" Text="Button2" />
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
</asp:Content>
