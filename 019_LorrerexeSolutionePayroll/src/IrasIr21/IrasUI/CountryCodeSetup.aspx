<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CountryCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.CountryCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CountryCodeSetup</title>
    <script type="text/javascript">
        // A row's IRAS code box opens the IRAS nationality list for that row (hidTemplateID keeps the box's id);
        // a click on a listed nationality (the code's GetValue) puts its IRAS code into the row's IRAS code
        // (IRASCODE) and into the code the IR8A loads read (txNatCode, saved as CODE).
        function PickIrasCode(box) {
            document.getElementById('<%= hidTemplateID.ClientID %>').value = box.id;
            $find('<%= mpeItemTemplate.ClientID %>').show();
        }
        function GetValue(irasCode, nationality, country) {
            var id = document.getElementById('<%= hidTemplateID.ClientID %>').value;
            document.getElementById(id).value = irasCode;
            document.getElementById(id.replace('txIrasCode', 'txNatCode')).value = irasCode;
            $find('<%= mpeItemTemplate.ClientID %>').hide();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:GridView ID="gvCountryCode" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblNalCode" runat="server" Text='<%# Eval("NATIONAL_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESC") %>' /><asp:HiddenField ID="txDesc" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txIrasCode" runat="server" Text='<%# Eval("IRASCODE") %>' onclick="PickIrasCode(this)" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblNatCode" runat="server" Text='<%# Eval("CODE") %>' /><asp:HiddenField ID="txNatCode" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeItemTemplate" runat="server" TargetControlID="fakeOk" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server">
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
        </asp:Panel>
    </form>
</body>
</html>
