<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_TerInactiveAbsence.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_TerInactiveAbsence" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_TerInactiveAbsence</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <asp:UpdatePanel ID="upBankMaster" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <div id="divTerAbsence" runat="server"></div>
        <asp:GridView ID="gvTerAbsence" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
            <asp:BoundField DataField="ID" HeaderText="ID" />
            <asp:BoundField DataField="CODE" HeaderText="CODE" />
            <asp:TemplateField HeaderText="PAY CYCLE"><ItemTemplate><asp:TextBox ID="txtPayCycle" runat="server" Text='<%# Eval("PAY_PERIOD") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
