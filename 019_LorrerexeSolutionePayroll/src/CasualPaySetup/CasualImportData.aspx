<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualImportData.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualImportData" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnImport" runat="server" Text="btnImport" OnClick="btnImport_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Label ID="lblPeriod" runat="server" />
    <asp:Label ID="lblCycle" runat="server" />
    txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    ddlOption <asp:DropDownList ID="ddlOption" runat="server">
        <asp:ListItem Value="W">Batch by period, cycle and worker type</asp:ListItem>
        <asp:ListItem Value="D">Batch by date</asp:ListItem>
    </asp:DropDownList>
    <asp:CheckBox ID="chkExcludeNormal" runat="server" Text="chkExcludeNormal" />
    <asp:CheckBox ID="chkExcludeCasual" runat="server" Text="chkExcludeCasual" />
    <asp:CheckBox ID="chkExcludeContractStaff" runat="server" Text="chkExcludeContractStaff" />
    txtMessage <asp:TextBox ID="txtMessage" runat="server" />
</asp:Content>
