<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="EMPSearch.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.EMPSearch" %>
<asp:Label ID="lblSearch" runat="server" />
ddlCategorizedBy <asp:DropDownList ID="ddlCategorizedBy" runat="server" AutoPostBack="true" />
ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" AutoPostBack="true" />
txtSearch <asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="btnSearch" />
<asp:Button ID="btnClose" runat="server" Text="btnClose" />
<asp:GridView ID="grdSearch" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lnkSelect" runat="server" CommandName="Select" CommandArgument='<%# Eval("EMP_NO").ToString().Trim() %>' Text='<%# Eval("EMP_NO") %>' />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="EMP_NAME" />
    </Columns>
</asp:GridView>
ddlPages <asp:DropDownList ID="ddlPages" runat="server" AutoPostBack="true" />
<asp:LinkButton ID="lnkPrev" runat="server" CommandName="Page" CommandArgument="Prev" Text="lnkPrev" />
<asp:LinkButton ID="lnkNext" runat="server" CommandName="Page" CommandArgument="Next" Text="lnkNext" />
