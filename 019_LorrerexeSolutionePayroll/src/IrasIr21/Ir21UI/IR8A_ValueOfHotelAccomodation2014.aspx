<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IR8A_ValueOfHotelAccomodation2014.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.Ir21UI.IR8A_ValueOfHotelAccomodation2014" MasterPageFile="~/IrasIr21/Ir21UI/IR21MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <table id="Table1" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="Label2" runat="server" />
    ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Panel ID="pnl1" runat="server" />
    txtHotelAccommodation <asp:TextBox ID="txtHotelAccommodation" runat="server" />
    txtHotelAmount <asp:TextBox ID="txtHotelAmount" runat="server" />
    txtCOST_OF_HOME <asp:TextBox ID="txtCOST_OF_HOME" runat="server" />
    ddlQHQStatus <asp:DropDownList ID="ddlQHQStatus" runat="server" />
    txtInterestPayment <asp:TextBox ID="txtInterestPayment" runat="server" />
    txtLifeInsurance <asp:TextBox ID="txtLifeInsurance" runat="server" />
    txtFreeorSubsidised <asp:TextBox ID="txtFreeorSubsidised" runat="server" />
    <input type="hidden" id="hidCalendarDay" runat="server" />
    <input type="hidden" id="hidIRASType" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
    <asp:Panel ID="pnlEmpSearch" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
    <asp:Label ID="lblPleaseWait" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
