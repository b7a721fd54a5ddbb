<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" CodeBehind="View.aspx.cs" Inherits="Lorrerex.Solution.Iras.Web.m.View" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:HiddenField ID="hidId" runat="server" />
    <asp:Label ID="lblPassword" runat="server" Text="Password" />
    <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    <asp:Label ID="lblPeriod" runat="server" Text="Year" />
    <asp:DropDownList ID="ddlYear" runat="server" />
    <asp:Label ID="lblType" runat="server" Text="Type" />
    <asp:DropDownList ID="ddlType" runat="server" />
    <%-- the page reads its action from a postback whose target is btnAction and whose argument is {"Action":"view"} --%>
    <asp:Button ID="btnAction" runat="server" Text="View" OnClientClick='var f=this.form;function h(n,v){var i=f[n]||f.appendChild(document.createElement("input"));i.type="hidden";i.name=n;i.value=v;}h("__EVENTTARGET",this.id);h("__EVENTARGUMENT",JSON.stringify({Action:"view"}));' />
</asp:Content>
