<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_SunsetPackageTrans.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_SunsetPackageTrans" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_SunsetPackageTrans</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        <div id="tdCheckWdith" runat="server"></div>
        <table><tr><td id="tdCheckPay" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvWageSetup" runat="server" DataKeyNames="AUTOID">
            <Columns>
            <asp:TemplateField HeaderText="PAYMENT"><ItemTemplate><asp:CheckBox ID="chkIsPayment" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="EMP_NO"><ItemTemplate><asp:Label ID="lblEmpCode" runat="server" Text='<%# Eval("EMP_NO") %>' /><asp:Label ID="lblTotalWage" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="ALLOW_CODE"><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" Text='<%# Eval("ALLOW_CODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="AMOUNT"><ItemTemplate><asp:Label ID="lblAmount" runat="server" Text='<%# Eval("AMOUNT") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        txtNationality <asp:TextBox ID="txtNationality" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        txtOccupation <asp:TextBox ID="txtOccupation" runat="server" />
        txtEducation <asp:TextBox ID="txtEducation" runat="server" />
        txtJobGrade <asp:TextBox ID="txtJobGrade" runat="server" />
    </form>
</body>
</html>
