<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ucQueryReport.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.ucQueryReport" %>
<asp:Panel ID="pancelRpt" runat="server" />
<asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
<asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
