<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR8A_ValueOfHotelAccomodation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR8A_ValueOfHotelAccomodation" MasterPageFile="~/IrasIr21/Ir21UI/IR21MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeName <asp:TextBox ID="txtEmployeeName" runat="server" />
    <asp:Panel ID="pnl1" runat="server" />
    txtPERSONSELF <asp:TextBox ID="txtPERSONSELF" runat="server" />
    <asp:Label ID="lblRatePerPerson" runat="server" />
    txtratesetfl <asp:TextBox ID="txtratesetfl" runat="server" />
    txtDAYSELF <asp:TextBox ID="txtDAYSELF" runat="server" />
    txtVALUESELF <asp:TextBox ID="txtVALUESELF" runat="server" />
    txtPERSON8TO20YEAROLD <asp:TextBox ID="txtPERSON8TO20YEAROLD" runat="server" />
    txtRate8to20yearsold <asp:TextBox ID="txtRate8to20yearsold" runat="server" />
    txtDAY8TO20YEAROLD <asp:TextBox ID="txtDAY8TO20YEAROLD" runat="server" />
    txtVALUE8TO20YEAROLD <asp:TextBox ID="txtVALUE8TO20YEAROLD" runat="server" />
    txtPERSON3TO7YEAROLD <asp:TextBox ID="txtPERSON3TO7YEAROLD" runat="server" />
    txtPerosn3to7yearold <asp:TextBox ID="txtPerosn3to7yearold" runat="server" />
    txtDAY3TO7YEAROLD <asp:TextBox ID="txtDAY3TO7YEAROLD" runat="server" />
    txtVALUE3TO7YEAROLD <asp:TextBox ID="txtVALUE3TO7YEAROLD" runat="server" />
    txtPERSONL3YEAROLD <asp:TextBox ID="txtPERSONL3YEAROLD" runat="server" />
    txtRate3yearsold <asp:TextBox ID="txtRate3yearsold" runat="server" />
    txtDAYL3YEAROLD <asp:TextBox ID="txtDAYL3YEAROLD" runat="server" />
    txtVALUEL3YEAROLD <asp:TextBox ID="txtVALUEL3YEAROLD" runat="server" />
    txt2PercentBaseSalary <asp:TextBox ID="txt2PercentBaseSalary" runat="server" />
    txtCOST_OF_HOME <asp:TextBox ID="txtCOST_OF_HOME" runat="server" />
    txtInterestPayment <asp:TextBox ID="txtInterestPayment" runat="server" />
    txtLifeInsurance <asp:TextBox ID="txtLifeInsurance" runat="server" />
    txtFreeorSubsidised <asp:TextBox ID="txtFreeorSubsidised" runat="server" />
    <div id="footer" runat="server"></div>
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
    <input type="hidden" id="hidIRASType" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
    <asp:Panel ID="pnlEmpSearch" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
    <asp:Label ID="lblPleaseWait" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
