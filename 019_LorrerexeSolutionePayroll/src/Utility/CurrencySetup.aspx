<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CurrencySetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.CurrencySetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CurrencySetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        ddlSourceCurrency <asp:DropDownList ID="ddlSourceCurrency" runat="server" />
        ddlTargetCurrency <asp:DropDownList ID="ddlTargetCurrency" runat="server" />
        <asp:Button ID="btnLoadData" runat="server" Text="btnLoadData" OnClick="btnLoadData_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <div id="divCurrency" runat="server"></div>
        <asp:GridView ID="gvExRate" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:BoundField DataField="PERIOD" HeaderText="PERIOD" />
                <asp:TemplateField HeaderText="EXCHANGE RATE"><ItemTemplate><asp:TextBox ID="txtExRate" runat="server" Text='<%# Eval("EX_RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="BOOK KEEPING RATE" Visible="false"><ItemTemplate><asp:TextBox ID="txtBookRate" runat="server" Text='<%# Eval("BOOK_RATE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
