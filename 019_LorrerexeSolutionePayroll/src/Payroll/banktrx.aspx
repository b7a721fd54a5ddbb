<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="banktrx.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.banktrx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>banktrx</title>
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
        <asp:GridView ID="gvBankTRX" runat="server" AutoGenerateColumns="false" DataKeyNames="TRXID,MULTI_CURR_FLAG" OnRowUpdating="gvBankTRX_RowUpdating" OnRowEditing="gvBankTRX_RowEditing" OnRowDataBound="gvBankTRX_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkAdjInd2" runat="server" Checked='<%# Eval("ADJ_INDICATOR").ToString().Trim() == "1" %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="BANK_ID" HeaderText="BANK_ID" />
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblBANKACCTNO" runat="server" Text='<%# Eval("BANK_AC_NO") %>' /><asp:TextBox ID="txtBANKACCTNO" runat="server" Text='<%# Eval("BANK_AC_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkFixed2" runat="server" Checked='<%# Eval("FIXED_AMT_INDICATOR").ToString().Trim() == "1" %>' /><input type="hidden" id="hidDefaultAccount" runat="server" value='<%# Eval("IS_DEFAULT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCurrency" runat="server" Text='<%# Eval("CURR_CODE") %>' /><asp:Button ID="btnCode" runat="server" Text="btnCode" OnClick="btnCode_Click" /><asp:Button ID="btnFakeCode" runat="server" Text="" Style="display:none" /><ajaxToolkit:ModalPopupExtender ID="MPE" runat="server" TargetControlID="btnFakeCode" PopupControlID="pnlCodes" /><asp:Panel ID="pnlCodes" runat="server"><asp:GridView ID="gvCodes" runat="server" DataKeyNames="CODE" OnSelectedIndexChanged="gvCodes_SelectedIndexChanged" OnRowDataBound="gvCodes_RowDataBound" /></asp:Panel></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblAMOUNT" runat="server" Text='<%# Eval("TRAN_AMT") %>' /><asp:TextBox ID="txtAMOUNT" runat="server" Text='<%# Eval("TRAN_AMT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEXRATE" runat="server" Text='<%# Eval("EX_RATE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblBANKAMT" runat="server" Text='<%# Eval("BANK_AMT") %>' /><asp:TextBox ID="txtBANKAMT" runat="server" Text='<%# Eval("BANK_AMT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="BANK_NAME" HeaderText="BANK_NAME" />
        </Columns>
    </asp:GridView>
        <asp:GridView ID="gvBankTRXSingle" runat="server" AutoGenerateColumns="false" DataKeyNames="TRXID,MULTI_CURR_FLAG" OnRowDataBound="gvBankTRXSingle_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkAdjInd2" runat="server" Checked='<%# Eval("ADJ_INDICATOR").ToString().Trim() == "1" %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="BANK_ID" HeaderText="BANK_ID" />
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblBANKACCTNO" runat="server" Text='<%# Eval("BANK_AC_NO") %>' /><asp:TextBox ID="txtBANKACCTNO" runat="server" Text='<%# Eval("BANK_AC_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkFixed2" runat="server" Checked='<%# Eval("FIXED_AMT_INDICATOR").ToString().Trim() == "1" %>' /><input type="hidden" id="hidDefaultAccount" runat="server" value='<%# Eval("IS_DEFAULT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCurrency" runat="server" Text='<%# Eval("CURR_CODE") %>' /><asp:Button ID="btnCode" runat="server" Text="btnCode" OnClick="btnCode_Click" /><asp:Button ID="btnFakeCode" runat="server" Text="" Style="display:none" /><ajaxToolkit:ModalPopupExtender ID="MPE" runat="server" TargetControlID="btnFakeCode" PopupControlID="pnlCodes" /><asp:Panel ID="pnlCodes" runat="server"><asp:GridView ID="gvCodes" runat="server" DataKeyNames="CODE" OnSelectedIndexChanged="gvCodes_SelectedIndexChanged" OnRowDataBound="gvCodes_RowDataBound" /></asp:Panel></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblAMOUNT" runat="server" Text='<%# Eval("TRAN_AMT") %>' /><asp:TextBox ID="txtAMOUNT" runat="server" Text='<%# Eval("TRAN_AMT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEXRATE" runat="server" Text='<%# Eval("EX_RATE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblBANKAMT" runat="server" Text='<%# Eval("BANK_AMT") %>' /><asp:TextBox ID="txtBANKAMT" runat="server" Text='<%# Eval("BANK_AMT") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="BANK_NAME" HeaderText="BANK_NAME" />
        </Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <asp:Label ID="lblTotalLocalNett" runat="server" />
        txtTotalLocalNett <asp:TextBox ID="txtTotalLocalNett" runat="server" />
    </form>
</body>
</html>
