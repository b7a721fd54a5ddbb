<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_ModifyIR8S.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_ModifyIR8S" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_ModifyIR8S</title>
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
        <asp:Button ID="btnPopulateCPFMax" runat="server" Text="btnPopulateCPFMax" OnClick="btnPopulateCPFMax_Click" />
        <asp:Label ID="lblRecordType" runat="server" />
        <asp:Label ID="lblSelectedCompany" runat="server" />
        <input type="button" id="closeIr8s" runat="server" value="closeIr8s" />
        <input type="button" id="closeIr8s_Amend" runat="server" value="closeIr8s_Amend" />
        ddlEmployee <cdd:ePayrollDropDown ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
        rdoSelect <asp:RadioButtonList ID="rdoSelect" runat="server" OnSelectedIndexChanged="rdoSelect_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="D" Text="IR8S details" /><asp:ListItem Value="R" Text="Refund" /></asp:RadioButtonList>
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Panel ID="pnlDetail" runat="server">
        <asp:GridView ID="gv8s" runat="server" AutoGenerateColumns="false" DataKeyNames="EMPCODE">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblPerid" runat="server" Text='<%# Eval("PERIOD") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtOWage" runat="server" Text='<%# Eval("CPFOWWAGE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtOCPFEr" runat="server" Text='<%# Eval("OWCPFEMPER") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtOCPFEe" runat="server" Text='<%# Eval("OWCPFEMPEE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtACPFWage" runat="server" Text='<%# Eval("CPFAWWAGE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtACPFEr" runat="server" Text='<%# Eval("AWCPFEMPER") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtACPFEe" runat="server" Text='<%# Eval("AWCPFEMPEE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        </asp:Panel>
        <asp:Panel ID="pnlRefund" runat="server">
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
        </asp:Panel>
    </form>
</body>
</html>
