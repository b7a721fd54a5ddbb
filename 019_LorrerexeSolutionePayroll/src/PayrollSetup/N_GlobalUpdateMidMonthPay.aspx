<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_GlobalUpdateMidMonthPay.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_GlobalUpdateMidMonthPay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_GlobalUpdateMidMonthPay</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDeleteClient" runat="server" Text="btnDeleteClient" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnProcessClient" runat="server" Text="btnProcessClient" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        <asp:CheckBox ID="chkAll" runat="server" Text="chkAll" />
        <asp:GridView ID="gvCodeTable" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" /><asp:DropDownList ID="ddlBenefitScheme" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" /><asp:Label ID="lblCode" runat="server" /><asp:Label ID="lblDesc" runat="server" /><asp:TextBox ID="txtMinSalary" runat="server" /><asp:TextBox ID="txtMaxSalary" runat="server" /><asp:TextBox ID="txtMidMonthAmount" runat="server" /><asp:CheckBox ID="chkChecked" runat="server" /><asp:Label ID="lblBenefitScheme" runat="server" /><asp:Label ID="lblBenefitDesc" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <input type="hidden" id="hfCode" runat="server" />
    </form>
</body>
</html>
