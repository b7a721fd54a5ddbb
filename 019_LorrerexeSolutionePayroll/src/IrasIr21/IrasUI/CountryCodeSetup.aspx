<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CountryCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.CountryCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CountryCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:GridView ID="gvCountryCode" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeItemTemplate" runat="server" TargetControlID="btnSave" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        id_search <input type="text" id="id_search" runat="server" />
        <asp:GridView ID="gvIRasCountryCode" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvIRasCountryCode_RowDataBound">
            <Columns>
                <asp:BoundField DataField="NATIONALITY" />
                <asp:BoundField DataField="COUNTRY" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblClCode" runat="server" Text='<%# Eval("COUNTRY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblIrasCode" runat="server" Text='<%# Eval("IRAS_NAT_CODE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        hidTemplateID <input type="text" id="hidTemplateID" runat="server" />
        <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
    </form>
</body>
</html>
