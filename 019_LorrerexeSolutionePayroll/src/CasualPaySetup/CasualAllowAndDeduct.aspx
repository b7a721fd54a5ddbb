<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualAllowAndDeduct.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualAllowAndDeduct" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:CheckBox ID="chkBornByEmployer" runat="server" Text="chkBornByEmployer" />
    <asp:Label ID="lblLumEeEr" runat="server" />
    <asp:CheckBox ID="chkLumEEEr" runat="server" Text="chkLumEEEr" />
    <table><tr id="trCpfDeduct" runat="server"><td></td></tr></table>
    txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
    ddlMeal <asp:DropDownList ID="ddlMeal" runat="server" />
    ddlShift <asp:DropDownList ID="ddlShift" runat="server" />
    ddlTpi <asp:DropDownList ID="ddlTpi" runat="server" />
    ddlMisc <asp:DropDownList ID="ddlMisc" runat="server" />
    ddlOther <asp:DropDownList ID="ddlOther" runat="server" />
    <asp:HiddenField ID="hfID" runat="server" />
</asp:Content>
