<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="UCSelectField.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.UCSelectField" %>
<div id="divmainform" runat="server"></div>
<asp:Label ID="txtHeader" runat="server" />
<asp:Panel ID="Panel1" runat="server" />
<asp:GridView ID="GridFieldSelection" runat="server" OnSorting="GridFieldSelection_Sorting" OnSelectedIndexChanged="GridFieldSelection_SelectedIndexChanged" />
<asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
<asp:Label ID="lblStatus" runat="server" />
<asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
