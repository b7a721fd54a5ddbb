<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="lockperiod.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.lockperiod" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>lockperiod</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveLock" runat="server" Text="btnSaveLock" OnClick="btnSaveLock_Click" />
        <asp:Button ID="btnCancelLock" runat="server" Text="btnCancelLock" OnClick="btnCancelLock_Click" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        txtCompanySelected <asp:TextBox ID="txtCompanySelected" runat="server" />
        <asp:Label ID="lblYear" runat="server" />
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvLockPeriod" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompanyCode" runat="server" Text='<%# Eval("COMPANY_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="COMPANYNAME" HeaderText="Name" />
                <asp:TemplateField HeaderText="Period"><ItemTemplate><asp:Label ID="lblPeriod" runat="server" Text='<%# Eval("LOCKPERIOD") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Lock"><ItemTemplate><asp:CheckBox ID="chkLock" runat="server" Checked='<%# Convert.ToBoolean(Eval("LOCK")) %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
    </form>
</body>
</html>
