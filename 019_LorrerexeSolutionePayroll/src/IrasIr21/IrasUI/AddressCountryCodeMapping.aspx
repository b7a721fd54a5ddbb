<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AddressCountryCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.AddressCountryCodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>AddressCountryCodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:GridView ID="gvAddressCountry" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEmpAddrCountry" runat="server" Text='<%# Eval("EmpAddressCountry") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txIrasCode" runat="server" Text='<%# Eval("IrasCountry") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeItemTemplate" runat="server" TargetControlID="fakeOk" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        id_search <input type="text" id="id_search" runat="server" />
        <asp:GridView ID="gvIRasCountryCode" runat="server" OnRowDataBound="gvIRasCountryCode_RowDataBound" />
        hidTemplateID <input type="text" id="hidTemplateID" runat="server" />
        <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
    </form>
</body>
</html>
