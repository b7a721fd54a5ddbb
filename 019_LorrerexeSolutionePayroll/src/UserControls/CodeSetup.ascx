<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CodeSetup.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.CodeSetup" %>
<asp:CustomValidator ID="cvCode" runat="server" ErrorMessage="cvCode" />
<asp:Label ID="lblCode" runat="server" />
txtCode <asp:TextBox ID="txtCode" runat="server" />
<asp:Label ID="lblDescr" runat="server" />
txtDescr <asp:TextBox ID="txtDescr" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:DataList ID="dlistCode" runat="server" OnItemCommand="dlistCode_ItemCommand" />
