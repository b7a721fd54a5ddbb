<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BM_Approval.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.BM_Approval" MasterPageFile="~/LORREVEX/EMS_ApprovalMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpApproval" runat="server">

</asp:Content>
