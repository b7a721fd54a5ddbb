<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.CodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divCodeMapping" runat="server"></div>
        <asp:GridView ID="gvCodeMapping" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="lblId" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PAYING CODE"><ItemTemplate><asp:TextBox ID="txtPayingCode" runat="server" Text='<%# Eval("PAYINGCODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="CHARGING CODE"><ItemTemplate><asp:TextBox ID="txtChargingCode" runat="server" Text='<%# Eval("CHARGINGCODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PROFIT CENTRE"><ItemTemplate><asp:TextBox ID="txtProfitCentre" runat="server" Text='<%# Eval("PROFITCENTRE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfValue" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
