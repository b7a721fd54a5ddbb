<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CommunityFund.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.CommunityFund" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CommunityFund</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <ajaxToolkit:TabContainer ID="TabContainer1" runat="server">
            <ajaxToolkit:TabPanel ID="TabPanel1" runat="server" HeaderText="TabPanel1"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="TabPanel2" runat="server" HeaderText="TabPanel2"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="TabPanel3" runat="server" HeaderText="TabPanel3"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
        <asp:GridView ID="gvCDACFund" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCDACFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtCDACToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtCDACRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:GridView ID="gvSINDAFund" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtSINDAFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtSINDAToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtSINDARate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:GridView ID="gvEUCFFund" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEUCFFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtEUCFToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtEUCFRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:GridView ID="gvMOSQFund" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMOSQFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtMOSQToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtMOSQRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        txtSDFPercent <asp:TextBox ID="txtSDFPercent" runat="server" />
        txtMaxSalary <asp:TextBox ID="txtMaxSalary" runat="server" />
        txtMinimumContribution <asp:TextBox ID="txtMinimumContribution" runat="server" />
        <asp:HiddenField ID="hfSDFId" runat="server" />
        <asp:GridView ID="gvUnion" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtUnionFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtUnionToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtUnionRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:GridView ID="gvUni" runat="server" DataKeyNames="ID" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtUniFromSalary" runat="server" Text='<%# Eval("FROM_SALARY") %>' /><asp:TextBox ID="txtUniToSalary" runat="server" Text='<%# Eval("TO_SALARY") %>' /><asp:TextBox ID="txtUniRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnPopupOk" PopupControlID="pnlPopupConfirm" />
        <ajaxToolkit:ConfirmButtonExtender ID="confirmDeleteExt" runat="server" TargetControlID="btnPopupOk" />
        <asp:Panel ID="pnlPopupConfirm" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_OnClick" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_OnClick" />
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
    </form>
</body>
</html>
