<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ValueOfHotelAccomodation2.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_ValueOfHotelAccomodation2" MasterPageFile="IRASMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <input type="hidden" id="hfID" runat="server" />
    <table id="Table1" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblRecordType" runat="server" />
    <asp:Label ID="lblSelectedCompany" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalCount" runat="server" />
    <asp:Panel ID="pnlMain" runat="server" />
    txtHotelAccommodation <asp:TextBox ID="txtHotelAccommodation" runat="server" />
    txtHotelAmount <asp:TextBox ID="txtHotelAmount" runat="server" />
    txtCOST_OF_HOME <asp:TextBox ID="txtCOST_OF_HOME" runat="server" />
    txtHOME_PASSAGE_SELF <asp:TextBox ID="txtHOME_PASSAGE_SELF" runat="server" />
    txtHOME_PASSAGE_WIFE <asp:TextBox ID="txtHOME_PASSAGE_WIFE" runat="server" />
    txtHOME_PASSAGE_CHILD <asp:TextBox ID="txtHOME_PASSAGE_CHILD" runat="server" />
    ddlQHQStatus <asp:DropDownList ID="ddlQHQStatus" runat="server" />
    txtInterestPayment <asp:TextBox ID="txtInterestPayment" runat="server" />
    txtFreeorSubsidised <asp:TextBox ID="txtFreeorSubsidised" runat="server" />
    <input type="hidden" id="hidCalendarDay" runat="server" />
    <input type="hidden" id="hidIRASType" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    rdoIRASType <asp:RadioButtonList ID="rdoIRASType" runat="server" OnSelectedIndexChanged="rdoIRASType_SelectedIndexChanged" AutoPostBack="true" />
</asp:Content>
