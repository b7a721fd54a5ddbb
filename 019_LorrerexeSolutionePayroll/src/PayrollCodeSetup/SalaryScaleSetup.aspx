<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SalaryScaleSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.SalaryScaleSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SalaryScaleSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <asp:HiddenField ID="hfServiceYearID" runat="server" />
        <asp:HiddenField ID="hfNewYearSetup" runat="server" />
        <asp:Button ID="btnNewYearSetup" runat="server" Text="btnNewYearSetup" OnClick="btnNewYearSetup_Click" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        listBoxAllow <asp:ListBox ID="listBoxAllow" runat="server" OnSelectedIndexChanged="listBoxAllow_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFromYear" runat="server" />
        <asp:Label ID="lblToYear" runat="server" />
        <asp:GridView ID="gvSalaryScale" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblStep" runat="server" /><asp:TextBox ID="txtAmount" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
