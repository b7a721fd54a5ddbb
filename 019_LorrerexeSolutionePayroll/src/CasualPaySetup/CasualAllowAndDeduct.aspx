<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualAllowAndDeduct.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualAllowAndDeduct" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:CheckBox ID="chkBornByEmployer" runat="server" Text="chkBornByEmployer" />
    <asp:Label ID="lblLumEeEr" runat="server" />
    <asp:CheckBox ID="chkLumEEEr" runat="server" Text="chkLumEEEr" />
    <table><tr id="trCpfDeduct" runat="server"><td></td></tr></table>
    txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
    ddlMeal <asp:DropDownList ID="ddlMeal" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    ddlShift <asp:DropDownList ID="ddlShift" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    ddlTpi <asp:DropDownList ID="ddlTpi" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    ddlMisc <asp:DropDownList ID="ddlMisc" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    ddlOther <asp:DropDownList ID="ddlOther" runat="server" DataTextField="DESC_CODE" DataValueField="ALLOW_CODE" />
    <asp:HiddenField ID="hfID" runat="server" />
</asp:Content>
