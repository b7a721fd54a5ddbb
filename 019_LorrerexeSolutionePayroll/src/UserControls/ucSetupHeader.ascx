<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucSetupHeader.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.ucSetupHeader" %>
<table id="tblNew" runat="server"><tr><td></td></tr></table>
<asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
<asp:Label ID="Label7" runat="server" />
ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
txtSmartSearch <asp:TextBox ID="txtSmartSearch" runat="server" OnTextChanged="txtSmartSearch_TextChanged" AutoPostBack="true" />
txtNormalSearch <asp:TextBox ID="txtNormalSearch" runat="server" />
<asp:Button ID="btnNormalSearch" runat="server" Text="btnNormalSearch" OnClick="btnNormalSearch_Click" />
<asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
<asp:Label ID="lblPageSize" runat="server" />
ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList>
<asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
<asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblPageCount" runat="server" />
<asp:Button ID="btnNext" runat="server" Text="btnNext" />
<asp:Button ID="btnLast" runat="server" Text="btnLast" />
<table id="tblModify" runat="server"><tr><td></td></tr></table>
<asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
<asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
