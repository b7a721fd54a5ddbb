<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="employee_allow_dedu.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_PayrollAllowanceDeduction" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfIsTax" runat="server" />
    <asp:HiddenField ID="hfPayGroupEndDate" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    <asp:Panel ID="pnlMain" runat="server" />
    <asp:Label ID="lblMessageAlloDeduc" runat="server" />
    <asp:Label ID="lblErrorMessage" runat="server" />
    <div id="divCategory" runat="server"></div>
    <asp:Label ID="lblCrossCategory" runat="server" />
    <asp:Label ID="txtCategoryCode" runat="server" />
    <asp:Label ID="lblMsgCrossMonth" runat="server" />
    <div id="tblMain" runat="server"></div>
    <asp:Label ID="lblCode" runat="server" />
    txtEmpAlloCode <asp:TextBox ID="txtEmpAlloCode" runat="server" />
    <input type="button" id="btnPopupAllowanceDeduction" runat="server" value="btnPopupAllowanceDeduction" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtEmpAlloCode" ErrorMessage="RequiredFieldValidator4" />
    <asp:Label ID="Label16" runat="server" />
    dtpAlloEffDate <asp:TextBox ID="dtpAlloEffDate" runat="server" OnTextChanged="dtpAlloEffDate_OnTextChanged" AutoPostBack="true" />
    <asp:RegularExpressionValidator ID="revAllEff" runat="server" ControlToValidate="dtpAlloEffDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revAllEff" />
    <asp:Label ID="Label17" runat="server" />
    txtEmpAllDesc <asp:TextBox ID="txtEmpAllDesc" runat="server" />
    <asp:Label ID="Label18" runat="server" />
    dtpAlloPaymentDate <asp:TextBox ID="dtpAlloPaymentDate" runat="server" />
    <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="dtpAlloPaymentDate" ErrorMessage="CompareValidator2" />
    <asp:RegularExpressionValidator ID="revPayDate" runat="server" ControlToValidate="dtpAlloPaymentDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revPayDate" />
    <asp:CustomValidator ID="CustomValidator1" runat="server" ErrorMessage="CustomValidator1" />
    <asp:Label ID="Label7" runat="server" />
    ddlAlloType <asp:DropDownList ID="ddlAlloType" runat="server"><asp:ListItem Value="A" Text="A" /></asp:DropDownList>
    <asp:Label ID="Label15" runat="server" />
    txtRecurring <asp:TextBox ID="txtRecurring" runat="server" OnTextChanged="txtRecurring_OnTextChanged" AutoPostBack="true" />
    <asp:Label ID="Label8" runat="server" />
    ddlAlloCurrency <asp:DropDownList ID="ddlAlloCurrency" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="SGD" Text="SGD" /><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Button ID="btnBrowseCurrency" runat="server" Text="btnBrowseCurrency" />
    <asp:Label ID="Label10" runat="server" />
    dtpAlloEndDate <asp:TextBox ID="dtpAlloEndDate" runat="server" OnTextChanged="dtpAlloEndDate_TextChanged" AutoPostBack="true" />
    <asp:CompareValidator ID="CompareValidator3" runat="server" ControlToValidate="dtpAlloEndDate" ErrorMessage="CompareValidator3" />
    <asp:RegularExpressionValidator ID="revEndDate" runat="server" ControlToValidate="dtpAlloEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revEndDate" />
    <asp:Label ID="Label11" runat="server" />
    txtAlloEmpAmount <input type="text" id="txtAlloEmpAmount" runat="server" />
    <div id="spanMinMax" runat="server"></div>
    <asp:Label ID="lblMinAmount" runat="server" />
    <asp:Label ID="lblMaxAmount" runat="server" />
    <asp:Label ID="Label12" runat="server" />
    txtAlloEmpTotalAmount <input type="text" id="txtAlloEmpTotalAmount" runat="server" />
    <asp:Label ID="Label13" runat="server" />
    ddlAlloCycle <asp:DropDownList ID="ddlAlloCycle" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    <asp:CheckBox ID="chkEffectiveByLastPaymentDate" runat="server" Text="chkEffectiveByLastPaymentDate" />
    <asp:Label ID="Label14" runat="server" />
    txtIncrement <input type="text" id="txtIncrement" runat="server" />
    <asp:Label ID="lblSplitPayment" runat="server" />
    <asp:CheckBox ID="chkSplitPayment" runat="server" Text="chkSplitPayment" />
    <asp:HiddenField ID="hfEditEffectedPayment" runat="server" />
    <asp:HiddenField ID="hfMinDate" runat="server" />
    <asp:HiddenField ID="hfMaxDate" runat="server" />
    rdoSorting <asp:RadioButtonList ID="rdoSorting" runat="server" OnSelectedIndexChanged="rdoSorting_SelectedIndexChanged" AutoPostBack="true" />
    <asp:HiddenField ID="hfIsClickSave" runat="server" />
    <asp:GridView ID="gvEmpAllowDedu" runat="server" AutoGenerateColumns="false" DataKeyNames="ALLOWANCEID" OnRowDataBound="gvEmpAllowDedu_RowDataBound" OnSelectedIndexChanged="gvEmpAllowDedu_SelectedIndexChanged" OnRowDeleting="gvEmpAllowDedu_RowDeleting">
        <Columns><asp:CommandField ShowSelectButton="true" /><asp:BoundField DataField="ALLOW_CODE" /><asp:BoundField DataField="ALLOWDESC" /><asp:BoundField DataField="IS_PCB" /><asp:BoundField DataField="CURR_CODE" /><asp:BoundField DataField="CYCLE" /><asp:BoundField DataField="EFFDATE" DataFormatString="{0:dd/MM/yyyy}" /><asp:BoundField DataField="STARTDATE" DataFormatString="{0:dd/MM/yyyy}" /><asp:BoundField DataField="ENDDATE" DataFormatString="{0:dd/MM/yyyy}" /><asp:BoundField DataField="REPAYMENT_TIMES" /><asp:BoundField DataField="AMT" DataFormatString="{0:n2}" /><asp:BoundField DataField="TAMT" DataFormatString="{0:n2}" /></Columns>
    </asp:GridView>
    <asp:Label ID="Label9" runat="server" />
    <div id="headerNormal" runat="server"></div>
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="lblCodeTax" runat="server" />
    <asp:Label ID="lblCodeCPF" runat="server" />
    <asp:Label ID="lblCodeOT" runat="server" />
    <asp:Label ID="lblCodeNPL" runat="server" />
    <asp:Label ID="lblCodeGRP" runat="server" />
    <div id="headerMY" runat="server"></div>
    <asp:Label ID="Label25" runat="server" />
    <asp:Label ID="Label26" runat="server" />
    <asp:Label ID="Label41" runat="server" />
    <asp:Label ID="Label33" runat="server" />
    <asp:Label ID="Label34" runat="server" />
    <asp:Label ID="Label28" runat="server" />
    <asp:Label ID="Label27" runat="server" />
    <asp:Label ID="Label35" runat="server" />
    <asp:Label ID="Label36" runat="server" />
    <asp:Label ID="Label37" runat="server" />
    <asp:Label ID="Label38" runat="server" />
    <asp:Label ID="Label32" runat="server" />
    <asp:Label ID="Label39" runat="server" />
    <asp:Label ID="Label29" runat="server" />
    <asp:Label ID="Label40" runat="server" />
    <asp:Label ID="Label31" runat="server" />
    <asp:Label ID="Label30" runat="server" />
    <asp:GridView ID="gvAllowDeducPopup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" /><input type="hidden" id="hfMinAmt" runat="server" /><input type="hidden" id="hfMaxAmt" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:GridView ID="gvAllowDeducPopupMY" runat="server" DataKeyNames="IS_ACTIVE,IS_DEDUCTION">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label6" runat="server" />
</asp:Content>
