<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" Inherits="Lorrerex.Solution.PaySlip.Web.m.View" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MainContent" runat="server">
    <asp:HiddenField ID="hidId" runat="server" />
    <div id="trPassword" runat="server">
        <asp:Label ID="lblPassword" runat="server" Text="Password" />
        <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    </div>
    <asp:Label ID="lblPeriod" runat="server" Text="Period" />
    <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlPeriod" runat="server" />
    <asp:Label ID="lblType" runat="server" Text="Type" />
    <asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged">
        <asp:ListItem Value="1" Text="PaySlip" />
        <asp:ListItem Value="2" Text="Pay History" />
    </asp:DropDownList>
    <%-- the page reads its action from a postback whose target is btnAction and whose argument is {"Action":"view"} --%>
    <asp:Button ID="btnAction" runat="server" Text="View" OnClientClick='var f=this.form;function h(n,v){var i=f[n]||f.appendChild(document.createElement("input"));i.type="hidden";i.name=n;i.value=v;}h("__EVENTTARGET",this.id);h("__EVENTARGUMENT",JSON.stringify({Action:"view"}));' />
</asp:Content>
