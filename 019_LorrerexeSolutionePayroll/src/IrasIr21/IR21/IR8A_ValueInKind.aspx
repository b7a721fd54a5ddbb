<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR8A_ValueInKind.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IR21.IR8A_ValueInKind" MasterPageFile="IR21MasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
    <asp:Panel ID="pnlValueOfPlace" runat="server" />
    txtOCCP_FROM <asp:TextBox ID="txtOCCP_FROM" runat="server" OnTextChange="txtOCCP_FROM_TextChange" />
    <asp:Button ID="btnOCCP_FROM" runat="server" Text="btnOCCP_FROM" />
    <asp:Label ID="Label4" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceOCCP_FROM" runat="server" TargetControlID="txtOCCP_FROM" />
    <asp:RegularExpressionValidator ID="revOCCP_FROM" runat="server" ControlToValidate="txtOCCP_FROM" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revOCCP_FROM" />
    txtOCCP_TO <asp:TextBox ID="txtOCCP_TO" runat="server" />
    <asp:Button ID="btnOCCP_TO" runat="server" Text="btnOCCP_TO" />
    <asp:Label ID="Label2" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ceOCCP_TO" runat="server" TargetControlID="txtOCCP_TO" />
    <asp:RegularExpressionValidator ID="revOCCP_TO" runat="server" ControlToValidate="txtOCCP_TO" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revOCCP_TO" />
    txtNO_OF_DAY <asp:TextBox ID="txtNO_OF_DAY" runat="server" />
    txtADDR1 <asp:TextBox ID="txtADDR1" runat="server" />
    txtRESIDENCE_VALUE <asp:TextBox ID="txtRESIDENCE_VALUE" runat="server" />
    txtADDR2 <asp:TextBox ID="txtADDR2" runat="server" />
    txtRentPaidByEmp <asp:TextBox ID="txtRentPaidByEmp" runat="server" />
    txtADDR3 <asp:TextBox ID="txtADDR3" runat="server" />
    txtAVRentPaindbyEmployer <asp:TextBox ID="txtAVRentPaindbyEmployer" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtAVRentPaindbyEmployer" ErrorMessage="RequiredFieldValidator4" />
    txtPOSTAL <asp:TextBox ID="txtPOSTAL" runat="server" />
    <asp:CheckBox ID="chkIsAddress" runat="server" Text="chkIsAddress" OnCheckedChanged="chkIsAddress_CheckedChanged" AutoPostBack="true" />
    txtNO_OF_EMP_SHARE <asp:TextBox ID="txtNO_OF_EMP_SHARE" runat="server" />
    <asp:Panel ID="pnlValueOfFurninture" runat="server" />
    <div id="divCodeSetupDetail" runat="server"></div>
    <asp:GridView ID="gvIR8AREC" runat="server" />
    txtPUBLICUTILITIES <asp:TextBox ID="txtPUBLICUTILITIES" runat="server" />
    txtTEL <asp:TextBox ID="txtTEL" runat="server" />
    txtPAGER <asp:TextBox ID="txtPAGER" runat="server" />
    txtSUITCASE <asp:TextBox ID="txtSUITCASE" runat="server" />
    txtGOLFBAG <asp:TextBox ID="txtGOLFBAG" runat="server" />
    txtCAMERA <asp:TextBox ID="txtCAMERA" runat="server" />
    txtSERVANT <asp:TextBox ID="txtSERVANT" runat="server" />
    txtDRIVER <asp:TextBox ID="txtDRIVER" runat="server" />
    txtUPKEEP <asp:TextBox ID="txtUPKEEP" runat="server" />
    txtTOTAL_BENEFIT <asp:TextBox ID="txtTOTAL_BENEFIT" runat="server" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <input type="hidden" id="hidCalendarDay" runat="server" />
    <input type="hidden" id="hidIsDataChanged" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
    <asp:Panel ID="pnlEmpSearch" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
    <asp:Label ID="lblPleaseWait" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
