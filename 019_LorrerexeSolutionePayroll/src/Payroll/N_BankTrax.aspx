<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_BankTrax.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_BankTrax" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_BankTrax</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="smBankTRX" runat="server" />
        <asp:UpdatePanel ID="upHeaderMain" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblBnkTransact" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        txtMultiIndicator <asp:TextBox ID="txtMultiIndicator" runat="server" />
        <asp:Label ID="lblMultiIndicator" runat="server" />
        <asp:Label ID="lblSourceCode" runat="server" />
        txtSourceCode <asp:TextBox ID="txtSourceCode" runat="server" />
        <asp:Label ID="lblNettWages" runat="server" />
        txtNettWages <asp:TextBox ID="txtNettWages" runat="server" />
        <asp:Panel ID="pnlHeaderMulti" runat="server" />
        <asp:Label ID="lblBankTrx_AdjInd" runat="server" />
        <asp:Label ID="lblBankTrx_BankID" runat="server" />
        <asp:Label ID="lblBankTrx_Number" runat="server" />
        <asp:Label ID="lblBankTrx_Fixed" runat="server" />
        <asp:Label ID="lblBankTrx_Curr" runat="server" />
        <asp:Label ID="lblBankTrx_Amount" runat="server" />
        <asp:Label ID="lblBankTrx_Exchange" runat="server" />
        <asp:Label ID="lblBankTrx_BankAmt" runat="server" />
        <asp:Label ID="lblBankTrx_Bank" runat="server" />
        <asp:Panel ID="pnlHeaderSingle" runat="server" />
        <asp:Label ID="lblBankIDSingleAdjInd" runat="server" />
        <asp:Label ID="lblBankIDSingle" runat="server" />
        <asp:Label ID="lblBankAccSingle" runat="server" />
        <asp:Label ID="lblBankFixedAmtSingle" runat="server" />
        <asp:Label ID="lblAmountSingle" runat="server" />
        <asp:Label ID="lblBankNameSingle" runat="server" />
        <asp:UpdatePanel ID="uplBankTRX" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlBankTRX" runat="server" />
        <asp:GridView ID="gvBankTRX" runat="server" OnRowUpdating="gvBankTRX_RowUpdating" OnRowEditing="gvBankTRX_RowEditing" OnRowDataBound="gvBankTRX_RowDataBound" />
        <asp:GridView ID="gvBankTRXSingle" runat="server" OnRowDataBound="gvBankTRXSingle_RowDataBound" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <asp:Label ID="lblRemark" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hiddenEditValue" runat="server" />
        <asp:Label ID="lblTotalLocalNett" runat="server" />
        txtTotalLocalNett <asp:TextBox ID="txtTotalLocalNett" runat="server" />
    </form>
</body>
</html>
