<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="pbEPayroll.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.pbEPayroll" %>
<asp:Table ID="tblProgressBar" runat="server" />
