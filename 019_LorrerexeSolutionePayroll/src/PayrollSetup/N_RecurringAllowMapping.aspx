<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_RecurringAllowMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_RecurringAllowMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_RecurringAllowMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hfDeleteRowID" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnRowDelete" runat="server" Text="btnRowDelete" OnClick="btnRowDelete_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        ddlEmpLoymentType <asp:DropDownList ID="ddlEmpLoymentType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlEmpLoymentType_SelectedIndexChanged" AutoPostBack="true" />
        ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlPayType_SelectedIndexChanged" AutoPostBack="true" />
        ddlGroupBy <asp:DropDownList ID="ddlGroupBy" runat="server"><asp:ListItem Value="E" Text="E" /></asp:DropDownList>
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="P" Text="P" /></asp:DropDownList>
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:GridView ID="gvTDetail" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCode" runat="server" /><asp:TextBox ID="txtDescription" runat="server" /><asp:TextBox ID="txtEffectiveDate" runat="server" /><asp:TextBox ID="txtEndDate" runat="server" /><asp:DropDownList ID="ddlType" runat="server" /><asp:TextBox ID="txtAmount" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCodeTax" runat="server" />
        <asp:Label ID="lblCodeCPF" runat="server" />
        <asp:Label ID="lblCodeOT" runat="server" />
        <asp:Label ID="lblCodeNPL" runat="server" />
        <asp:Label ID="lblCodeGRP" runat="server" />
        <asp:GridView ID="gvAllowDeducPopup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
    </form>
</body>
</html>
