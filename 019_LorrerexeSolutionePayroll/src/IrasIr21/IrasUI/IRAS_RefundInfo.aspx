<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_RefundInfo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_RefundInfo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_RefundInfo</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsSum" runat="server" />
        <asp:CustomValidator ID="CustomValidator" runat="server" ErrorMessage="CustomValidator" />
        <div id="css3menu1" runat="server"></div>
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
        <input type="button" id="closeIrrefund" runat="server" value="closeIrrefund" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Panel ID="pnlRefund" runat="server" />
        <asp:GridView ID="gvRefund" runat="server" AutoGenerateColumns="false" DataKeyNames="RECNO" OnPreRender="gvRefund_PreRender">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAddWages" runat="server" Text='<%# Eval("ADD_WAGES") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAddWageFromDate" runat="server" Text='<%# Eval("ADD_FROM_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAddWageToDate" runat="server" Text='<%# Eval("ADD_TO_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAddWagePaidDate" runat="server" Text='<%# Eval("ADD_PAY_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmpRefund" runat="server" Text='<%# Eval("EE_REFUND") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmpIntRefund" runat="server" Text='<%# Eval("EE_INT") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmpRefundDate" runat="server" Text='<%# Eval("REFUND_EE_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmperRefund" runat="server" Text='<%# Eval("ER_REFUND") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmperInt" runat="server" Text='<%# Eval("ER_INT") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmperRefundDate" runat="server" Text='<%# Eval("REFUND_ER_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
