<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayItemSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayItemSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayItemSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="payitemSetup" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvPayItemSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="PAYITEM,DESC"><Columns>
            <asp:TemplateField HeaderText="DISPLAY"><ItemTemplate><asp:CheckBox ID="chkIsActive" runat="server" Checked='<%# Eval("DISPLAY") %>' Text='<%# Eval("PAYITEM") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
