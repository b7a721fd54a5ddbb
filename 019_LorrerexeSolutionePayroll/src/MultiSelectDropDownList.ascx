<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MultiSelectDropDownList.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.MultiSelectDropDownList" %>
<div id="divMain" runat="server"></div>
<div id="dvDisplay" runat="server"></div>
txtText <asp:TextBox ID="txtText" runat="server" />
<asp:HiddenField ID="txtValue" runat="server" />
<asp:ImageButton ID="btnShow" runat="server" />
<div id="Container" runat="server"></div>
<div id="dvBtnHeader" runat="server"></div>
chkbSelectAll <input type="checkbox" id="chkbSelectAll" runat="server" />
<asp:Label ID="lblSellectAll" runat="server" />
<asp:ImageButton ID="lnkbtnSelect" runat="server" OnClick="lnkbtnSelect_Click" />
TxTSearch <input type="text" id="TxTSearch" runat="server" />
<div id="divList" runat="server"></div>
<asp:DataList ID="dltControl" runat="server" OnItemDataBound="dltControl_ItemDataBound">
    <ItemTemplate><asp:CheckBox ID="chkbItem" runat="server" Text='<%# Eval(TextFieldName) %>' /><asp:HiddenField ID="ValueItem" runat="server" Value='<%# Eval(ValueFieldName) %>' /></ItemTemplate>
</asp:DataList>
