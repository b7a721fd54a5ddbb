<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ClaimCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ClaimCodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ClaimCodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvClaimCodeMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCreated="gvClaimCodeMapping_RowCreated" OnPreRender="gvClaimCodeMapping_PreRender">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" />
                <asp:TemplateField><ItemTemplate><asp:HiddenField ID="hfBik" runat="server" Value='<%# Eval("IRAS_MAPCODE") %>' /><asp:DropDownList ID="ddlBenefitInKind" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
