<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayMaster_Approval.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.PayMaster_Approval" MasterPageFile="~/LORREVEX/EMS_ApprovalMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpApproval" runat="server">
</asp:Content>
