<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EducationCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.Education_CodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Education_CodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hfIsDirtyCodeTable" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnMapping" runat="server" Text="btnMapping" OnClick="btnMapping_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlOccupation <asp:DropDownList ID="ddlOccupation" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlOccupation_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvCodeTable_RowDataBound">
            <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" Checked='<%# Eval("checkbox") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Desc" HeaderText="DESCRIPTION" />
            </Columns>
        </asp:GridView>
        <input type="hidden" id="hfCode" runat="server" />
        <input type="hidden" id="hidBtnId" runat="server" />
    </form>
</body>
</html>
