<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FormulaSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.FormulaSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>FormulaSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblCPF" runat="server" />
        <asp:Label ID="lblTAX" runat="server" />
        <asp:Label ID="lblGLDI" runat="server" />
        <asp:Label ID="lblPGD" runat="server" />
        <asp:GridView ID="gvFormulaCode" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvFormulaCode_OnRowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblId1" runat="server" Text='<%# Eval("VAID1") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="DESCRIPTION1" />
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblId2" runat="server" Text='<%# Eval("VAID2") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="DESCRIPTION2" />
            <asp:TemplateField><ItemTemplate><asp:Label ID="lblId3" runat="server" Text='<%# Eval("VAID3") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="DESCRIPTION3" />
        </Columns>
    </asp:GridView>
        <asp:Panel ID="pnlFormulaCode" runat="server" />
        txtFormulaCode <asp:TextBox ID="txtFormulaCode" runat="server" />
        <asp:RequiredFieldValidator ID="rfFormulaCode" runat="server" ControlToValidate="txtFormulaCode" ErrorMessage="rfFormulaCode" />
        <input type="button" id="btnPopupAllowanceDeduction" runat="server" value="btnPopupAllowanceDeduction" />
        txtFormulaDesc <asp:TextBox ID="txtFormulaDesc" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_OnClick" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_OnClick" />
        <asp:Button ID="btnFakeID" runat="server" Text="btnFakeID" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAllowDeduct" runat="server" TargetControlID="btnPopupAllowanceDeduction" PopupControlID="plnAllowDeduct" />
        <asp:Panel ID="plnAllowDeduct" runat="server">
            txtSearchAllowDeduc <asp:TextBox ID="txtSearchAllowDeduc" runat="server" />
            <asp:Button ID="btnSearchAllowDeduc" runat="server" Text="btnSearchAllowDeduc" OnClick="btnSearchAllowDeduc_Click" CausesValidation="false" />
            <asp:GridView ID="gvAllowDeducPopup" runat="server" AutoGenerateColumns="false" DataKeyNames="ALLOW_CODE,FORMULA_CODE" OnRowDataBound="gvAllowDeducPopup_RowDataBound" OnSelectedIndexChanged="gvAllowDeducPopup_SelectedIndexChaged">
            <Columns>
                <asp:BoundField DataField="ALLOW_CODE" HeaderText="ALLOW_CODE" />
                <asp:BoundField DataField="DESC" HeaderText="DESC" />
                <asp:BoundField DataField="FORMULA_CODE" HeaderText="FORMULA_CODE" />
                <asp:CommandField ShowSelectButton="true" />
            </Columns>
        </asp:GridView>
        </asp:Panel>
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="Button4" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
        <script type="text/javascript">
            function Call1(code) { document.getElementById('<%= txtFormulaDesc.ClientID %>').value += code; }
            function Call2(code) { Call1(code); }
            function Call3(code) { Call1(code); }
        </script>
    </form>
</body>
</html>
