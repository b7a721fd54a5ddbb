<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_Misc.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_Misc" MasterPageFile="IRASMasterPage.master" %>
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
    txtSupEmpCPF <asp:TextBox ID="txtSupEmpCPF" runat="server" />
    txtAdjEmpCPF <asp:TextBox ID="txtAdjEmpCPF" runat="server" />
    txtSupVoEECPF <asp:TextBox ID="txtSupVoEECPF" runat="server" />
    txtSupVolERCPF <asp:TextBox ID="txtSupVolERCPF" runat="server" />
    ddlExemptRemissionIndicator <asp:DropDownList ID="ddlExemptRemissionIndicator" runat="server" />
    ddlOverseaPosting <asp:DropDownList ID="ddlOverseaPosting" runat="server" />
    txtExemptInfom <asp:TextBox ID="txtExemptInfom" runat="server" />
    ddlCessationProvision <asp:DropDownList ID="ddlCessationProvision" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
</asp:Content>
