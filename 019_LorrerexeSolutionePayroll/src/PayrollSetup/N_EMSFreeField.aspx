<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSFreeField.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSFreeField" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:HiddenField ID="hfShowFreeField30" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfCode" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:HiddenField ID="hfValidateFreeField30" runat="server" />
    <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" />
    <asp:Label ID="lblFreeFieldHeader" runat="server" />
    rdoControlType <asp:RadioButtonList ID="rdoControlType" runat="server" OnSelectedIndexChanged="rdoControlType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" Selected="True" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /></asp:RadioButtonList>
    rdoNumberofDisplay <asp:RadioButtonList ID="rdoNumberofDisplay" runat="server" OnSelectedIndexChanged="rdoNumberofDisplay_SelectedIndexChanged" AutoPostBack="true" />
    <asp:MultiView ID="mvFreeField" runat="server" ActiveViewIndex="0">
        <asp:View ID="vDescIndicOne" runat="server"></asp:View>
        <asp:View ID="vNumericDateOne" runat="server"></asp:View>
        <asp:View ID="vCodeAndDescription" runat="server"></asp:View>
        <asp:View ID="viewDepartmentSalary" runat="server"></asp:View>
    </asp:MultiView>
    <table id="tableDesc1" runat="server"><tr><td></td></tr></table>
    <asp:Label ID="lblDescriptionValue" runat="server" />
    <asp:Label ID="lblIndicatorValue" runat="server" />
    txtFreeFiledDesc1 <asp:TextBox ID="txtFreeFiledDesc1" runat="server" />
    txtFFDescValue1 <asp:TextBox ID="txtFFDescValue1" runat="server" />
    <div id="spanValue1Compulsary" runat="server"></div>
    txtFFIndi1 <asp:TextBox ID="txtFFIndi1" runat="server" />
    <asp:CheckBox ID="chkIndicator1" runat="server" Text="chkIndicator1" />
    txtFreeFiledDesc2 <asp:TextBox ID="txtFreeFiledDesc2" runat="server" />
    txtFFDescValue2 <asp:TextBox ID="txtFFDescValue2" runat="server" />
    txtFFIndi2 <asp:TextBox ID="txtFFIndi2" runat="server" />
    <asp:CheckBox ID="chkIndicator2" runat="server" Text="chkIndicator2" />
    txtFreeFiledDesc3 <asp:TextBox ID="txtFreeFiledDesc3" runat="server" />
    txtFFDescValue3 <asp:TextBox ID="txtFFDescValue3" runat="server" />
    txtFFIndi3 <asp:TextBox ID="txtFFIndi3" runat="server" />
    <asp:CheckBox ID="chkIndicator3" runat="server" Text="chkIndicator3" />
    txtFreeFiledDesc4 <asp:TextBox ID="txtFreeFiledDesc4" runat="server" />
    txtFFDescValue4 <asp:TextBox ID="txtFFDescValue4" runat="server" />
    txtFFIndi4 <asp:TextBox ID="txtFFIndi4" runat="server" />
    <asp:CheckBox ID="chkIndicator4" runat="server" Text="chkIndicator4" />
    txtFreeFiledDesc5 <asp:TextBox ID="txtFreeFiledDesc5" runat="server" />
    txtFFDescValue5 <asp:TextBox ID="txtFFDescValue5" runat="server" />
    txtFFIndi5 <asp:TextBox ID="txtFFIndi5" runat="server" />
    <asp:CheckBox ID="chkIndicator5" runat="server" Text="chkIndicator5" />
    txtFreeFiledDesc6 <asp:TextBox ID="txtFreeFiledDesc6" runat="server" />
    txtFFDescValue6 <asp:TextBox ID="txtFFDescValue6" runat="server" />
    txtFFIndi6 <asp:TextBox ID="txtFFIndi6" runat="server" />
    <asp:CheckBox ID="chkIndicator6" runat="server" Text="chkIndicator6" />
    txtFreeFiledDesc7 <asp:TextBox ID="txtFreeFiledDesc7" runat="server" />
    txtFFDescValue7 <asp:TextBox ID="txtFFDescValue7" runat="server" />
    txtFFIndi7 <asp:TextBox ID="txtFFIndi7" runat="server" />
    <asp:CheckBox ID="chkIndicator7" runat="server" Text="chkIndicator7" />
    txtFreeFiledDesc8 <asp:TextBox ID="txtFreeFiledDesc8" runat="server" />
    txtFFDescValue8 <asp:TextBox ID="txtFFDescValue8" runat="server" />
    txtFFIndi8 <asp:TextBox ID="txtFFIndi8" runat="server" />
    <asp:CheckBox ID="chkIndicator8" runat="server" Text="chkIndicator8" />
    txtFreeFiledDesc9 <asp:TextBox ID="txtFreeFiledDesc9" runat="server" />
    txtFFDescValue9 <asp:TextBox ID="txtFFDescValue9" runat="server" />
    txtFFIndi9 <asp:TextBox ID="txtFFIndi9" runat="server" />
    <asp:CheckBox ID="chkIndicator9" runat="server" Text="chkIndicator9" />
    txtFreeFiledDesc10 <asp:TextBox ID="txtFreeFiledDesc10" runat="server" />
    txtFFDescValue10 <asp:TextBox ID="txtFFDescValue10" runat="server" />
    txtFFIndi10 <asp:TextBox ID="txtFFIndi10" runat="server" />
    <asp:CheckBox ID="chkIndicator10" runat="server" Text="chkIndicator10" />
    txtFreeFiledDesc11 <asp:TextBox ID="txtFreeFiledDesc11" runat="server" />
    txtFFDescValue11 <asp:TextBox ID="txtFFDescValue11" runat="server" />
    txtFFIndi11 <asp:TextBox ID="txtFFIndi11" runat="server" />
    <asp:CheckBox ID="chkIndicator11" runat="server" Text="chkIndicator11" />
    txtFreeFiledDesc12 <asp:TextBox ID="txtFreeFiledDesc12" runat="server" />
    txtFFDescValue12 <asp:TextBox ID="txtFFDescValue12" runat="server" />
    txtFFIndi12 <asp:TextBox ID="txtFFIndi12" runat="server" />
    <asp:CheckBox ID="chkIndicator12" runat="server" Text="chkIndicator12" />
    txtFreeFiledDesc13 <asp:TextBox ID="txtFreeFiledDesc13" runat="server" />
    txtFFDescValue13 <asp:TextBox ID="txtFFDescValue13" runat="server" />
    txtFFIndi13 <asp:TextBox ID="txtFFIndi13" runat="server" />
    <asp:CheckBox ID="chkIndicator13" runat="server" Text="chkIndicator13" />
    txtFreeFiledDesc14 <asp:TextBox ID="txtFreeFiledDesc14" runat="server" />
    txtFFDescValue14 <asp:TextBox ID="txtFFDescValue14" runat="server" />
    txtFFIndi14 <asp:TextBox ID="txtFFIndi14" runat="server" />
    <asp:CheckBox ID="chkIndicator14" runat="server" Text="chkIndicator14" />
    txtFreeFiledDesc15 <asp:TextBox ID="txtFreeFiledDesc15" runat="server" />
    txtFFDescValue15 <asp:TextBox ID="txtFFDescValue15" runat="server" />
    txtFFIndi15 <asp:TextBox ID="txtFFIndi15" runat="server" />
    <asp:CheckBox ID="chkIndicator15" runat="server" Text="chkIndicator15" />
    txtFreeFiledDesc16 <asp:TextBox ID="txtFreeFiledDesc16" runat="server" />
    txtFFDescValue16 <asp:TextBox ID="txtFFDescValue16" runat="server" />
    txtFFIndi16 <asp:TextBox ID="txtFFIndi16" runat="server" />
    <asp:CheckBox ID="chkIndicator16" runat="server" Text="chkIndicator16" />
    txtFreeFiledDesc17 <asp:TextBox ID="txtFreeFiledDesc17" runat="server" />
    txtFFDescValue17 <asp:TextBox ID="txtFFDescValue17" runat="server" />
    txtFFIndi17 <asp:TextBox ID="txtFFIndi17" runat="server" />
    <asp:CheckBox ID="chkIndicator17" runat="server" Text="chkIndicator17" />
    txtFreeFiledDesc18 <asp:TextBox ID="txtFreeFiledDesc18" runat="server" />
    txtFFDescValue18 <asp:TextBox ID="txtFFDescValue18" runat="server" />
    txtFFIndi18 <asp:TextBox ID="txtFFIndi18" runat="server" />
    <asp:CheckBox ID="chkIndicator18" runat="server" Text="chkIndicator18" />
    txtFreeFiledDesc19 <asp:TextBox ID="txtFreeFiledDesc19" runat="server" />
    txtFFDescValue19 <asp:TextBox ID="txtFFDescValue19" runat="server" />
    txtFFIndi19 <asp:TextBox ID="txtFFIndi19" runat="server" />
    <asp:CheckBox ID="chkIndicator19" runat="server" Text="chkIndicator19" />
    txtFreeFiledDesc20 <asp:TextBox ID="txtFreeFiledDesc20" runat="server" />
    txtFFDescValue20 <asp:TextBox ID="txtFFDescValue20" runat="server" />
    txtFFIndi20 <asp:TextBox ID="txtFFIndi20" runat="server" />
    <asp:CheckBox ID="chkIndicator20" runat="server" Text="chkIndicator20" />
    <table><tr id="trHideFF30_1" runat="server"><td></td></tr></table>
    txtFreeFiledDesc21 <asp:TextBox ID="txtFreeFiledDesc21" runat="server" />
    txtFFDescValue21 <asp:TextBox ID="txtFFDescValue21" runat="server" />
    txtFFIndi21 <asp:TextBox ID="txtFFIndi21" runat="server" />
    <asp:CheckBox ID="chkIndicator21" runat="server" Text="chkIndicator21" />
    <table><tr id="trHideFF30_2" runat="server"><td></td></tr></table>
    txtFreeFiledDesc22 <asp:TextBox ID="txtFreeFiledDesc22" runat="server" />
    txtFFDescValue22 <asp:TextBox ID="txtFFDescValue22" runat="server" />
    txtFFIndi22 <asp:TextBox ID="txtFFIndi22" runat="server" />
    <asp:CheckBox ID="chkIndicator22" runat="server" Text="chkIndicator22" />
    <table><tr id="trHideFF30_3" runat="server"><td></td></tr></table>
    txtFreeFiledDesc23 <asp:TextBox ID="txtFreeFiledDesc23" runat="server" />
    txtFFDescValue23 <asp:TextBox ID="txtFFDescValue23" runat="server" />
    txtFFIndi23 <asp:TextBox ID="txtFFIndi23" runat="server" />
    <asp:CheckBox ID="chkIndicator23" runat="server" Text="chkIndicator23" />
    <table><tr id="trHideFF30_4" runat="server"><td></td></tr></table>
    txtFreeFiledDesc24 <asp:TextBox ID="txtFreeFiledDesc24" runat="server" />
    txtFFDescValue24 <asp:TextBox ID="txtFFDescValue24" runat="server" />
    txtFFIndi24 <asp:TextBox ID="txtFFIndi24" runat="server" />
    <asp:CheckBox ID="chkIndicator24" runat="server" Text="chkIndicator24" />
    <table><tr id="trHideFF30_5" runat="server"><td></td></tr></table>
    txtFreeFiledDesc25 <asp:TextBox ID="txtFreeFiledDesc25" runat="server" />
    txtFFDescValue25 <asp:TextBox ID="txtFFDescValue25" runat="server" />
    txtFFIndi25 <asp:TextBox ID="txtFFIndi25" runat="server" />
    <asp:CheckBox ID="chkIndicator25" runat="server" Text="chkIndicator25" />
    <table><tr id="trHideFF30_6" runat="server"><td></td></tr></table>
    txtFreeFiledDesc26 <asp:TextBox ID="txtFreeFiledDesc26" runat="server" />
    txtFFDescValue26 <asp:TextBox ID="txtFFDescValue26" runat="server" />
    txtFFIndi26 <asp:TextBox ID="txtFFIndi26" runat="server" />
    <asp:CheckBox ID="chkIndicator26" runat="server" Text="chkIndicator26" />
    <table><tr id="trHideFF30_7" runat="server"><td></td></tr></table>
    txtFreeFiledDesc27 <asp:TextBox ID="txtFreeFiledDesc27" runat="server" />
    txtFFDescValue27 <asp:TextBox ID="txtFFDescValue27" runat="server" />
    txtFFIndi27 <asp:TextBox ID="txtFFIndi27" runat="server" />
    <asp:CheckBox ID="chkIndicator27" runat="server" Text="chkIndicator27" />
    <table><tr id="trHideFF30_8" runat="server"><td></td></tr></table>
    txtFreeFiledDesc28 <asp:TextBox ID="txtFreeFiledDesc28" runat="server" />
    txtFFDescValue28 <asp:TextBox ID="txtFFDescValue28" runat="server" />
    txtFFIndi28 <asp:TextBox ID="txtFFIndi28" runat="server" />
    <asp:CheckBox ID="chkIndicator28" runat="server" Text="chkIndicator28" />
    <table><tr id="trHideFF30_9" runat="server"><td></td></tr></table>
    txtFreeFiledDesc29 <asp:TextBox ID="txtFreeFiledDesc29" runat="server" />
    txtFFDescValue29 <asp:TextBox ID="txtFFDescValue29" runat="server" />
    txtFFIndi29 <asp:TextBox ID="txtFFIndi29" runat="server" />
    <asp:CheckBox ID="chkIndicator29" runat="server" Text="chkIndicator29" />
    <table><tr id="trHideFF30_10" runat="server"><td></td></tr></table>
    txtFreeFiledDesc30 <asp:TextBox ID="txtFreeFiledDesc30" runat="server" />
    txtFFDescValue30 <asp:TextBox ID="txtFFDescValue30" runat="server" />
    txtFFIndi30 <asp:TextBox ID="txtFFIndi30" runat="server" />
    <asp:CheckBox ID="chkIndicator30" runat="server" Text="chkIndicator30" />
    <table id="tblNumicDate1" runat="server"><tr><td></td></tr></table>
    <asp:Label ID="lblNuemricValue" runat="server" />
    <asp:Label ID="lblDateValue" runat="server" />
    txtFFNum1 <asp:TextBox ID="txtFFNum1" runat="server" />
    txtNumeric1 <asp:TextBox ID="txtNumeric1" runat="server" />
    txtFFDate1 <asp:TextBox ID="txtFFDate1" runat="server" />
    dtpDate1 <asp:TextBox ID="dtpDate1" runat="server" />
    <asp:RegularExpressionValidator ID="revDate1" runat="server" ControlToValidate="dtpDate1" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate1" />
    txtFFNum2 <asp:TextBox ID="txtFFNum2" runat="server" />
    txtNumeric2 <asp:TextBox ID="txtNumeric2" runat="server" />
    txtFFDate2 <asp:TextBox ID="txtFFDate2" runat="server" />
    dtpDate2 <asp:TextBox ID="dtpDate2" runat="server" />
    <asp:RegularExpressionValidator ID="refDate2" runat="server" ControlToValidate="dtpDate2" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate2" />
    txtFFNum3 <asp:TextBox ID="txtFFNum3" runat="server" />
    txtNumeric3 <asp:TextBox ID="txtNumeric3" runat="server" />
    txtFFDate3 <asp:TextBox ID="txtFFDate3" runat="server" />
    dtpDate3 <asp:TextBox ID="dtpDate3" runat="server" />
    <asp:RegularExpressionValidator ID="refDate3" runat="server" ControlToValidate="dtpDate3" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate3" />
    txtFFNum4 <asp:TextBox ID="txtFFNum4" runat="server" />
    txtNumeric4 <asp:TextBox ID="txtNumeric4" runat="server" />
    txtFFDate4 <asp:TextBox ID="txtFFDate4" runat="server" />
    dtpDate4 <asp:TextBox ID="dtpDate4" runat="server" />
    <asp:RegularExpressionValidator ID="revDate4" runat="server" ControlToValidate="dtpDate4" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate4" />
    txtFFNum5 <asp:TextBox ID="txtFFNum5" runat="server" />
    txtNumeric5 <asp:TextBox ID="txtNumeric5" runat="server" />
    txtFFDate5 <asp:TextBox ID="txtFFDate5" runat="server" />
    dtpDate5 <asp:TextBox ID="dtpDate5" runat="server" />
    <asp:RegularExpressionValidator ID="refDate5" runat="server" ControlToValidate="dtpDate5" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refDate5" />
    txtFFNum6 <asp:TextBox ID="txtFFNum6" runat="server" />
    txtNumeric6 <asp:TextBox ID="txtNumeric6" runat="server" />
    txtFFDate6 <asp:TextBox ID="txtFFDate6" runat="server" />
    dtpDate6 <asp:TextBox ID="dtpDate6" runat="server" />
    <asp:RegularExpressionValidator ID="revDate6" runat="server" ControlToValidate="dtpDate6" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate6" />
    txtFFNum7 <asp:TextBox ID="txtFFNum7" runat="server" />
    txtNumeric7 <asp:TextBox ID="txtNumeric7" runat="server" />
    txtFFDate7 <asp:TextBox ID="txtFFDate7" runat="server" />
    dtpDate7 <asp:TextBox ID="dtpDate7" runat="server" />
    <asp:RegularExpressionValidator ID="revDate7" runat="server" ControlToValidate="dtpDate7" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate7" />
    txtFFNum8 <asp:TextBox ID="txtFFNum8" runat="server" />
    txtNumeric8 <asp:TextBox ID="txtNumeric8" runat="server" />
    txtFFDate8 <asp:TextBox ID="txtFFDate8" runat="server" />
    dtpDate8 <asp:TextBox ID="dtpDate8" runat="server" />
    <asp:RegularExpressionValidator ID="revDate8" runat="server" ControlToValidate="dtpDate8" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate8" />
    txtFFNum9 <asp:TextBox ID="txtFFNum9" runat="server" />
    txtNumeric9 <asp:TextBox ID="txtNumeric9" runat="server" />
    txtFFDate9 <asp:TextBox ID="txtFFDate9" runat="server" />
    dtpDate9 <asp:TextBox ID="dtpDate9" runat="server" />
    <asp:RegularExpressionValidator ID="revDate9" runat="server" ControlToValidate="dtpDate9" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate9" />
    txtFFNum10 <asp:TextBox ID="txtFFNum10" runat="server" />
    txtNumeric10 <asp:TextBox ID="txtNumeric10" runat="server" />
    txtFFDate10 <asp:TextBox ID="txtFFDate10" runat="server" />
    dtpDate10 <asp:TextBox ID="dtpDate10" runat="server" />
    <asp:RegularExpressionValidator ID="revDate10" runat="server" ControlToValidate="dtpDate10" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDate10" />
    txtFFNum11 <asp:TextBox ID="txtFFNum11" runat="server" />
    txtNumeric11 <asp:TextBox ID="txtNumeric11" runat="server" />
    txtFFDate11 <asp:TextBox ID="txtFFDate11" runat="server" />
    dtpDate11 <asp:TextBox ID="dtpDate11" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDate11" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    txtFFNum12 <asp:TextBox ID="txtFFNum12" runat="server" />
    txtNumeric12 <asp:TextBox ID="txtNumeric12" runat="server" />
    txtFFDate12 <asp:TextBox ID="txtFFDate12" runat="server" />
    dtpDate12 <asp:TextBox ID="dtpDate12" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpDate12" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    txtFFNum13 <asp:TextBox ID="txtFFNum13" runat="server" />
    txtNumeric13 <asp:TextBox ID="txtNumeric13" runat="server" />
    txtFFDate13 <asp:TextBox ID="txtFFDate13" runat="server" />
    dtpDate13 <asp:TextBox ID="dtpDate13" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpDate13" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
    txtFFNum14 <asp:TextBox ID="txtFFNum14" runat="server" />
    txtNumeric14 <asp:TextBox ID="txtNumeric14" runat="server" />
    txtFFDate14 <asp:TextBox ID="txtFFDate14" runat="server" />
    dtpDate14 <asp:TextBox ID="dtpDate14" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="dtpDate14" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
    txtFFNum15 <asp:TextBox ID="txtFFNum15" runat="server" />
    txtNumeric15 <asp:TextBox ID="txtNumeric15" runat="server" />
    txtFFDate15 <asp:TextBox ID="txtFFDate15" runat="server" />
    dtpDate15 <asp:TextBox ID="dtpDate15" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="dtpDate15" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator5" />
    txtFFNum16 <asp:TextBox ID="txtFFNum16" runat="server" />
    txtNumeric16 <asp:TextBox ID="txtNumeric16" runat="server" />
    txtFFDate16 <asp:TextBox ID="txtFFDate16" runat="server" />
    dtpDate16 <asp:TextBox ID="dtpDate16" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="dtpDate16" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator6" />
    txtFFNum17 <asp:TextBox ID="txtFFNum17" runat="server" />
    txtNumeric17 <asp:TextBox ID="txtNumeric17" runat="server" />
    txtFFDate17 <asp:TextBox ID="txtFFDate17" runat="server" />
    dtpDate17 <asp:TextBox ID="dtpDate17" runat="server" />
    <asp:RegularExpressionValidator ID="rsdfsevDate7" runat="server" ControlToValidate="dtpDate17" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="rsdfsevDate7" />
    txtFFNum18 <asp:TextBox ID="txtFFNum18" runat="server" />
    txtNumeric18 <asp:TextBox ID="txtNumeric18" runat="server" />
    txtFFDate18 <asp:TextBox ID="txtFFDate18" runat="server" />
    dtpDate18 <asp:TextBox ID="dtpDate18" runat="server" />
    <asp:RegularExpressionValidator ID="revDdfdate8" runat="server" ControlToValidate="dtpDate18" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDdfdate8" />
    txtFFNum19 <asp:TextBox ID="txtFFNum19" runat="server" />
    txtNumeric19 <asp:TextBox ID="txtNumeric19" runat="server" />
    txtFFDate19 <asp:TextBox ID="txtFFDate19" runat="server" />
    dtpDate19 <asp:TextBox ID="dtpDate19" runat="server" />
    <asp:RegularExpressionValidator ID="revDssate9" runat="server" ControlToValidate="dtpDate19" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDssate9" />
    txtFFNum20 <asp:TextBox ID="txtFFNum20" runat="server" />
    txtNumeric20 <asp:TextBox ID="txtNumeric20" runat="server" />
    txtFFDate20 <asp:TextBox ID="txtFFDate20" runat="server" />
    dtpDate20 <asp:TextBox ID="dtpDate20" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte10" runat="server" ControlToValidate="dtpDate20" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte10" />
    <table><tr id="trHideFF30_11" runat="server"><td></td></tr></table>
    txtFFNum21 <asp:TextBox ID="txtFFNum21" runat="server" />
    txtNumeric21 <asp:TextBox ID="txtNumeric21" runat="server" />
    txtFFDate21 <asp:TextBox ID="txtFFDate21" runat="server" />
    dtpDate21 <asp:TextBox ID="dtpDate21" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte21" runat="server" ControlToValidate="dtpDate21" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte21" />
    <table><tr id="trHideFF30_12" runat="server"><td></td></tr></table>
    txtFFNum22 <asp:TextBox ID="txtFFNum22" runat="server" />
    txtNumeric22 <asp:TextBox ID="txtNumeric22" runat="server" />
    txtFFDate22 <asp:TextBox ID="txtFFDate22" runat="server" />
    dtpDate22 <asp:TextBox ID="dtpDate22" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte22" runat="server" ControlToValidate="dtpDate22" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte22" />
    <table><tr id="trHideFF30_13" runat="server"><td></td></tr></table>
    txtFFNum23 <asp:TextBox ID="txtFFNum23" runat="server" />
    txtNumeric23 <asp:TextBox ID="txtNumeric23" runat="server" />
    txtFFDate23 <asp:TextBox ID="txtFFDate23" runat="server" />
    dtpDate23 <asp:TextBox ID="dtpDate23" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte23" runat="server" ControlToValidate="dtpDate23" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte23" />
    <table><tr id="trHideFF30_14" runat="server"><td></td></tr></table>
    txtFFNum24 <asp:TextBox ID="txtFFNum24" runat="server" />
    txtNumeric24 <asp:TextBox ID="txtNumeric24" runat="server" />
    txtFFDate24 <asp:TextBox ID="txtFFDate24" runat="server" />
    dtpDate24 <asp:TextBox ID="dtpDate24" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte24" runat="server" ControlToValidate="dtpDate24" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte24" />
    <table><tr id="trHideFF30_15" runat="server"><td></td></tr></table>
    txtFFNum25 <asp:TextBox ID="txtFFNum25" runat="server" />
    txtNumeric25 <asp:TextBox ID="txtNumeric25" runat="server" />
    txtFFDate25 <asp:TextBox ID="txtFFDate25" runat="server" />
    dtpDate25 <asp:TextBox ID="dtpDate25" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte25" runat="server" ControlToValidate="dtpDate25" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte25" />
    <table><tr id="trHideFF30_16" runat="server"><td></td></tr></table>
    txtFFNum26 <asp:TextBox ID="txtFFNum26" runat="server" />
    txtNumeric26 <asp:TextBox ID="txtNumeric26" runat="server" />
    txtFFDate26 <asp:TextBox ID="txtFFDate26" runat="server" />
    dtpDate26 <asp:TextBox ID="dtpDate26" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte26" runat="server" ControlToValidate="dtpDate26" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte26" />
    <table><tr id="trHideFF30_17" runat="server"><td></td></tr></table>
    txtFFNum27 <asp:TextBox ID="txtFFNum27" runat="server" />
    txtNumeric27 <asp:TextBox ID="txtNumeric27" runat="server" />
    txtFFDate27 <asp:TextBox ID="txtFFDate27" runat="server" />
    dtpDate27 <asp:TextBox ID="dtpDate27" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte27" runat="server" ControlToValidate="dtpDate27" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte27" />
    <table><tr id="trHideFF30_18" runat="server"><td></td></tr></table>
    txtFFNum28 <asp:TextBox ID="txtFFNum28" runat="server" />
    txtNumeric28 <asp:TextBox ID="txtNumeric28" runat="server" />
    txtFFDate28 <asp:TextBox ID="txtFFDate28" runat="server" />
    dtpDate28 <asp:TextBox ID="dtpDate28" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte28" runat="server" ControlToValidate="dtpDate28" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte28" />
    <table><tr id="trHideFF30_19" runat="server"><td></td></tr></table>
    txtFFNum29 <asp:TextBox ID="txtFFNum29" runat="server" />
    txtNumeric29 <asp:TextBox ID="txtNumeric29" runat="server" />
    txtFFDate29 <asp:TextBox ID="txtFFDate29" runat="server" />
    dtpDate29 <asp:TextBox ID="dtpDate29" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte29" runat="server" ControlToValidate="dtpDate29" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte29" />
    <table><tr id="trHideFF30_20" runat="server"><td></td></tr></table>
    txtFFNum30 <asp:TextBox ID="txtFFNum30" runat="server" />
    txtNumeric30 <asp:TextBox ID="txtNumeric30" runat="server" />
    txtFFDate30 <asp:TextBox ID="txtFFDate30" runat="server" />
    dtpDate30 <asp:TextBox ID="dtpDate30" runat="server" />
    <asp:RegularExpressionValidator ID="revDadfdte30" runat="server" ControlToValidate="dtpDate30" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDadfdte30" />
    <table id="tblCodeDesc1" runat="server"><tr><td></td></tr></table>
    <asp:Label ID="lblCodeValue" runat="server" />
    txtFFCode1 <asp:TextBox ID="txtFFCode1" runat="server" />
    ddlCode1 <asp:DropDownList ID="ddlCode1" runat="server" />
    <div id="spancode1" runat="server"></div>
    txtFFCode2 <asp:TextBox ID="txtFFCode2" runat="server" />
    ddlCode2 <asp:DropDownList ID="ddlCode2" runat="server" />
    <div id="spanValue2Compulsary" runat="server"></div>
    txtFFCode3 <asp:TextBox ID="txtFFCode3" runat="server" />
    ddlCode3 <asp:DropDownList ID="ddlCode3" runat="server" />
    txtFFCode4 <asp:TextBox ID="txtFFCode4" runat="server" />
    ddlCode4 <asp:DropDownList ID="ddlCode4" runat="server" />
    txtFFCode5 <asp:TextBox ID="txtFFCode5" runat="server" />
    ddlCode5 <asp:DropDownList ID="ddlCode5" runat="server" />
    txtFFCode6 <asp:TextBox ID="txtFFCode6" runat="server" />
    ddlCode6 <asp:DropDownList ID="ddlCode6" runat="server" />
    txtFFCode7 <asp:TextBox ID="txtFFCode7" runat="server" />
    ddlCode7 <asp:DropDownList ID="ddlCode7" runat="server" />
    txtFFCode8 <asp:TextBox ID="txtFFCode8" runat="server" />
    ddlCode8 <asp:DropDownList ID="ddlCode8" runat="server" />
    txtFFCode9 <asp:TextBox ID="txtFFCode9" runat="server" />
    ddlCode9 <asp:DropDownList ID="ddlCode9" runat="server" />
    txtFFCode10 <asp:TextBox ID="txtFFCode10" runat="server" />
    ddlCode10 <asp:DropDownList ID="ddlCode10" runat="server" />
    txtFFCode11 <asp:TextBox ID="txtFFCode11" runat="server" />
    ddlCode11 <asp:DropDownList ID="ddlCode11" runat="server" />
    txtFFCode12 <asp:TextBox ID="txtFFCode12" runat="server" />
    ddlCode12 <asp:DropDownList ID="ddlCode12" runat="server" />
    txtFFCode13 <asp:TextBox ID="txtFFCode13" runat="server" />
    ddlCode13 <asp:DropDownList ID="ddlCode13" runat="server" />
    txtFFCode14 <asp:TextBox ID="txtFFCode14" runat="server" />
    ddlCode14 <asp:DropDownList ID="ddlCode14" runat="server" />
    txtFFCode15 <asp:TextBox ID="txtFFCode15" runat="server" />
    ddlCode15 <asp:DropDownList ID="ddlCode15" runat="server" />
    txtFFCode16 <asp:TextBox ID="txtFFCode16" runat="server" />
    ddlCode16 <asp:DropDownList ID="ddlCode16" runat="server" />
    txtFFCode17 <asp:TextBox ID="txtFFCode17" runat="server" />
    ddlCode17 <asp:DropDownList ID="ddlCode17" runat="server" />
    txtFFCode18 <asp:TextBox ID="txtFFCode18" runat="server" />
    ddlCode18 <asp:DropDownList ID="ddlCode18" runat="server" />
    txtFFCode19 <asp:TextBox ID="txtFFCode19" runat="server" />
    ddlCode19 <asp:DropDownList ID="ddlCode19" runat="server" />
    txtFFCode20 <asp:TextBox ID="txtFFCode20" runat="server" />
    ddlCode20 <asp:DropDownList ID="ddlCode20" runat="server" />
    <table><tr id="trHideFF30_21" runat="server"><td></td></tr></table>
    txtFFCode21 <asp:TextBox ID="txtFFCode21" runat="server" />
    ddlCode21 <asp:DropDownList ID="ddlCode21" runat="server" />
    <table><tr id="trHideFF30_22" runat="server"><td></td></tr></table>
    txtFFCode22 <asp:TextBox ID="txtFFCode22" runat="server" />
    ddlCode22 <asp:DropDownList ID="ddlCode22" runat="server" />
    <table><tr id="trHideFF30_23" runat="server"><td></td></tr></table>
    txtFFCode23 <asp:TextBox ID="txtFFCode23" runat="server" />
    ddlCode23 <asp:DropDownList ID="ddlCode23" runat="server" />
    <table><tr id="trHideFF30_24" runat="server"><td></td></tr></table>
    txtFFCode24 <asp:TextBox ID="txtFFCode24" runat="server" />
    ddlCode24 <asp:DropDownList ID="ddlCode24" runat="server" />
    <table><tr id="trHideFF30_25" runat="server"><td></td></tr></table>
    txtFFCode25 <asp:TextBox ID="txtFFCode25" runat="server" />
    ddlCode25 <asp:DropDownList ID="ddlCode25" runat="server" />
    <table><tr id="trHideFF30_26" runat="server"><td></td></tr></table>
    txtFFCode26 <asp:TextBox ID="txtFFCode26" runat="server" />
    ddlCode26 <asp:DropDownList ID="ddlCode26" runat="server" />
    <table><tr id="trHideFF30_27" runat="server"><td></td></tr></table>
    txtFFCode27 <asp:TextBox ID="txtFFCode27" runat="server" />
    ddlCode27 <asp:DropDownList ID="ddlCode27" runat="server" />
    <table><tr id="trHideFF30_28" runat="server"><td></td></tr></table>
    txtFFCode28 <asp:TextBox ID="txtFFCode28" runat="server" />
    ddlCode28 <asp:DropDownList ID="ddlCode28" runat="server" />
    <table><tr id="trHideFF30_29" runat="server"><td></td></tr></table>
    txtFFCode29 <asp:TextBox ID="txtFFCode29" runat="server" />
    ddlCode29 <asp:DropDownList ID="ddlCode29" runat="server" />
    <table><tr id="trHideFF30_30" runat="server"><td></td></tr></table>
    txtFFCode30 <asp:TextBox ID="txtFFCode30" runat="server" />
    ddlCode30 <asp:DropDownList ID="ddlCode30" runat="server" />
    <asp:GridView ID="gvDepartment" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDepartmentCode" runat="server" /><asp:CheckBox ID="chkDelete" runat="server" /><asp:TextBox ID="txtRate" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    listDepartment <asp:ListBox ID="listDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:HiddenField ID="hfFFDescId1" runat="server" />
    <asp:HiddenField ID="hfFFDescId2" runat="server" />
    <asp:HiddenField ID="hfFFDescId3" runat="server" />
    <asp:HiddenField ID="hfFFDescId4" runat="server" />
    <asp:HiddenField ID="hfFFDescId5" runat="server" />
    <asp:HiddenField ID="hfFFDescId6" runat="server" />
    <asp:HiddenField ID="hfFFDescId7" runat="server" />
    <asp:HiddenField ID="hfFFDescId8" runat="server" />
    <asp:HiddenField ID="hfFFDescId9" runat="server" />
    <asp:HiddenField ID="hfFFDescId10" runat="server" />
    <asp:HiddenField ID="hfFFDescId11" runat="server" />
    <asp:HiddenField ID="hfFFDescId12" runat="server" />
    <asp:HiddenField ID="hfFFDescId13" runat="server" />
    <asp:HiddenField ID="hfFFDescId14" runat="server" />
    <asp:HiddenField ID="hfFFDescId15" runat="server" />
    <asp:HiddenField ID="hfFFDescId16" runat="server" />
    <asp:HiddenField ID="hfFFDescId17" runat="server" />
    <asp:HiddenField ID="hfFFDescId18" runat="server" />
    <asp:HiddenField ID="hfFFDescId19" runat="server" />
    <asp:HiddenField ID="hfFFDescId20" runat="server" />
    <asp:HiddenField ID="hfFFDescId21" runat="server" />
    <asp:HiddenField ID="hfFFDescId22" runat="server" />
    <asp:HiddenField ID="hfFFDescId23" runat="server" />
    <asp:HiddenField ID="hfFFDescId24" runat="server" />
    <asp:HiddenField ID="hfFFDescId25" runat="server" />
    <asp:HiddenField ID="hfFFDescId26" runat="server" />
    <asp:HiddenField ID="hfFFDescId27" runat="server" />
    <asp:HiddenField ID="hfFFDescId28" runat="server" />
    <asp:HiddenField ID="hfFFDescId29" runat="server" />
    <asp:HiddenField ID="hfFFDescId30" runat="server" />
    <asp:HiddenField ID="hfFFNum1" runat="server" />
    <asp:HiddenField ID="hfFFNum2" runat="server" />
    <asp:HiddenField ID="hfFFNum3" runat="server" />
    <asp:HiddenField ID="hfFFNum4" runat="server" />
    <asp:HiddenField ID="hfFFNum5" runat="server" />
    <asp:HiddenField ID="hfFFNum6" runat="server" />
    <asp:HiddenField ID="hfFFNum7" runat="server" />
    <asp:HiddenField ID="hfFFNum8" runat="server" />
    <asp:HiddenField ID="hfFFNum9" runat="server" />
    <asp:HiddenField ID="hfFFNum10" runat="server" />
    <asp:HiddenField ID="hfFFNum11" runat="server" />
    <asp:HiddenField ID="hfFFNum12" runat="server" />
    <asp:HiddenField ID="hfFFNum13" runat="server" />
    <asp:HiddenField ID="hfFFNum14" runat="server" />
    <asp:HiddenField ID="hfFFNum15" runat="server" />
    <asp:HiddenField ID="hfFFNum16" runat="server" />
    <asp:HiddenField ID="hfFFNum17" runat="server" />
    <asp:HiddenField ID="hfFFNum18" runat="server" />
    <asp:HiddenField ID="hfFFNum19" runat="server" />
    <asp:HiddenField ID="hfFFNum20" runat="server" />
    <asp:HiddenField ID="hfFFNum21" runat="server" />
    <asp:HiddenField ID="hfFFNum22" runat="server" />
    <asp:HiddenField ID="hfFFNum23" runat="server" />
    <asp:HiddenField ID="hfFFNum24" runat="server" />
    <asp:HiddenField ID="hfFFNum25" runat="server" />
    <asp:HiddenField ID="hfFFNum26" runat="server" />
    <asp:HiddenField ID="hfFFNum27" runat="server" />
    <asp:HiddenField ID="hfFFNum28" runat="server" />
    <asp:HiddenField ID="hfFFNum29" runat="server" />
    <asp:HiddenField ID="hfFFNum30" runat="server" />
    <asp:HiddenField ID="hfFFCheckId1" runat="server" />
    <asp:HiddenField ID="hfFFCheckId2" runat="server" />
    <asp:HiddenField ID="hfFFCheckId3" runat="server" />
    <asp:HiddenField ID="hfFFCheckId4" runat="server" />
    <asp:HiddenField ID="hfFFCheckId5" runat="server" />
    <asp:HiddenField ID="hfFFCheckId6" runat="server" />
    <asp:HiddenField ID="hfFFCheckId7" runat="server" />
    <asp:HiddenField ID="hfFFCheckId8" runat="server" />
    <asp:HiddenField ID="hfFFCheckId9" runat="server" />
    <asp:HiddenField ID="hfFFCheckId10" runat="server" />
    <asp:HiddenField ID="hfFFCheckId11" runat="server" />
    <asp:HiddenField ID="hfFFCheckId12" runat="server" />
    <asp:HiddenField ID="hfFFCheckId13" runat="server" />
    <asp:HiddenField ID="hfFFCheckId14" runat="server" />
    <asp:HiddenField ID="hfFFCheckId15" runat="server" />
    <asp:HiddenField ID="hfFFCheckId16" runat="server" />
    <asp:HiddenField ID="hfFFCheckId17" runat="server" />
    <asp:HiddenField ID="hfFFCheckId18" runat="server" />
    <asp:HiddenField ID="hfFFCheckId19" runat="server" />
    <asp:HiddenField ID="hfFFCheckId20" runat="server" />
    <asp:HiddenField ID="hfFFCheckId21" runat="server" />
    <asp:HiddenField ID="hfFFCheckId22" runat="server" />
    <asp:HiddenField ID="hfFFCheckId23" runat="server" />
    <asp:HiddenField ID="hfFFCheckId24" runat="server" />
    <asp:HiddenField ID="hfFFCheckId25" runat="server" />
    <asp:HiddenField ID="hfFFCheckId26" runat="server" />
    <asp:HiddenField ID="hfFFCheckId27" runat="server" />
    <asp:HiddenField ID="hfFFCheckId28" runat="server" />
    <asp:HiddenField ID="hfFFCheckId29" runat="server" />
    <asp:HiddenField ID="hfFFCheckId30" runat="server" />
    <asp:HiddenField ID="hfFFDateId1" runat="server" />
    <asp:HiddenField ID="hfFFDateId2" runat="server" />
    <asp:HiddenField ID="hfFFDateId3" runat="server" />
    <asp:HiddenField ID="hfFFDateId4" runat="server" />
    <asp:HiddenField ID="hfFFDateId5" runat="server" />
    <asp:HiddenField ID="hfFFDateId6" runat="server" />
    <asp:HiddenField ID="hfFFDateId7" runat="server" />
    <asp:HiddenField ID="hfFFDateId8" runat="server" />
    <asp:HiddenField ID="hfFFDateId9" runat="server" />
    <asp:HiddenField ID="hfFFDateId10" runat="server" />
    <asp:HiddenField ID="hfFFDateId11" runat="server" />
    <asp:HiddenField ID="hfFFDateId12" runat="server" />
    <asp:HiddenField ID="hfFFDateId13" runat="server" />
    <asp:HiddenField ID="hfFFDateId14" runat="server" />
    <asp:HiddenField ID="hfFFDateId15" runat="server" />
    <asp:HiddenField ID="hfFFDateId16" runat="server" />
    <asp:HiddenField ID="hfFFDateId17" runat="server" />
    <asp:HiddenField ID="hfFFDateId18" runat="server" />
    <asp:HiddenField ID="hfFFDateId19" runat="server" />
    <asp:HiddenField ID="hfFFDateId20" runat="server" />
    <asp:HiddenField ID="hfFFDateId21" runat="server" />
    <asp:HiddenField ID="hfFFDateId22" runat="server" />
    <asp:HiddenField ID="hfFFDateId23" runat="server" />
    <asp:HiddenField ID="hfFFDateId24" runat="server" />
    <asp:HiddenField ID="hfFFDateId25" runat="server" />
    <asp:HiddenField ID="hfFFDateId26" runat="server" />
    <asp:HiddenField ID="hfFFDateId27" runat="server" />
    <asp:HiddenField ID="hfFFDateId28" runat="server" />
    <asp:HiddenField ID="hfFFDateId29" runat="server" />
    <asp:HiddenField ID="hfFFDateId30" runat="server" />
    <asp:HiddenField ID="hfCode1" runat="server" />
    <asp:HiddenField ID="hfCode2" runat="server" />
    <asp:HiddenField ID="hfCode3" runat="server" />
    <asp:HiddenField ID="hfCode4" runat="server" />
    <asp:HiddenField ID="hfCode5" runat="server" />
    <asp:HiddenField ID="hfCode6" runat="server" />
    <asp:HiddenField ID="hfCode7" runat="server" />
    <asp:HiddenField ID="hfCode8" runat="server" />
    <asp:HiddenField ID="hfCode9" runat="server" />
    <asp:HiddenField ID="hfCode10" runat="server" />
    <asp:HiddenField ID="hfCode11" runat="server" />
    <asp:HiddenField ID="hfCode12" runat="server" />
    <asp:HiddenField ID="hfCode13" runat="server" />
    <asp:HiddenField ID="hfCode14" runat="server" />
    <asp:HiddenField ID="hfCode15" runat="server" />
    <asp:HiddenField ID="hfCode16" runat="server" />
    <asp:HiddenField ID="hfCode17" runat="server" />
    <asp:HiddenField ID="hfCode18" runat="server" />
    <asp:HiddenField ID="hfCode19" runat="server" />
    <asp:HiddenField ID="hfCode20" runat="server" />
    <asp:HiddenField ID="hfCode21" runat="server" />
    <asp:HiddenField ID="hfCode22" runat="server" />
    <asp:HiddenField ID="hfCode23" runat="server" />
    <asp:HiddenField ID="hfCode24" runat="server" />
    <asp:HiddenField ID="hfCode25" runat="server" />
    <asp:HiddenField ID="hfCode26" runat="server" />
    <asp:HiddenField ID="hfCode27" runat="server" />
    <asp:HiddenField ID="hfCode28" runat="server" />
    <asp:HiddenField ID="hfCode29" runat="server" />
    <asp:HiddenField ID="hfCode30" runat="server" />
</asp:Content>
