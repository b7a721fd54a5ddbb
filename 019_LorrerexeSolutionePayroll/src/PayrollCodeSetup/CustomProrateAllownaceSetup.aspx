<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomProrateAllownaceSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.CustomProrateAllownaceSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CustomProrateAllownaceSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
        ddlAllowCode <cdd:ePayrollDropDown ID="ddlAllowCode" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" OnSelectedIndexChanged="ddlAllowCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvDataEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvDataEntry_RowDataBound">
            <Columns><asp:TemplateField><ItemTemplate>txtFromDays <asp:TextBox ID="txtFromDays" runat="server" Text='<%# Eval("FROM_RANGES") %>' /> txtToDays <asp:TextBox ID="txtToDays" runat="server" Text='<%# Eval("TO_RANGES") %>' /> txtPercenTage <asp:TextBox ID="txtPercenTage" runat="server" Text='<%# Eval("VALUE") %>' /> <asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
    </form>
</body>
</html>
