<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ThriftAndLoan.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_ThriftAndLoan" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <div id="div3" runat="server"></div>
    <asp:HiddenField ID="hfID" runat="server" />
    ddlDeductionCode <asp:DropDownList ID="ddlDeductionCode" runat="server" DataTextField="Show" DataValueField="ALLOW_CODE" />
    <input type="button" id="btnPopup" runat="server" value="btnPopup" />
    txtLoanAmount <asp:TextBox ID="txtLoanAmount" runat="server" />
    txtInterestAmount <asp:TextBox ID="txtInterestAmount" runat="server" />
    txtDepositeAmount <asp:TextBox ID="txtDepositeAmount" runat="server" />
    txtSubscriptionAmount <asp:TextBox ID="txtSubscriptionAmount" runat="server" />
    txtTotalAmount <asp:TextBox ID="txtTotalAmount" runat="server" />
</asp:Content>
