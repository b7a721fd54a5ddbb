<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CASUALPROCESS.ASPX.CS" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualProcess" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">function RunProcess() { <%= Page.ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
    <asp:HiddenField ID="hfSelectQuery" runat="server" />
    <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClientClick="RunProcess(); return false;" />
    <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
    <asp:Button ID="btnCostCtrAllc" runat="server" Text="btnCostCtrAllc" OnClick="btnCostCtrAllc_Click" />
    <asp:Label ID="lblCompanySelect" runat="server" />
    <asp:Label ID="lblQuerySelect" runat="server" />
    <asp:Label ID="lblPeriod" runat="server" />
    <asp:Label ID="lblCycle" runat="server" />
    <asp:RadioButton ID="rdoProcess" runat="server" Text="rdoProcess" />
    <asp:Label ID="lblProcessStatus" runat="server" />
    <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
    txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    <asp:GridView ID="gvProcessList" runat="server" />
    txtMessage <asp:TextBox ID="txtMessage" runat="server" />
    <table id="password_table_body" runat="server"><tr><td></td></tr></table>
    <table><tr id="row_password" runat="server"><td></td></tr></table>
    inputpassword <input type="password" id="inputpassword" runat="server" />
    <asp:CheckBox ID="chkTransferCPFMax" runat="server" Text="chkTransferCPFMax" />
    <asp:HiddenField ID="hfPeriod" runat="server" />
    <asp:HiddenField ID="hfCycle" runat="server" />
    <asp:Button ID="fakeID" runat="server" Text="fakeID" />
    <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="fakeID" PopupControlID="pnlBlockUI" />
    <asp:Panel ID="pnlBlockUI" runat="server" />
    <asp:Label ID="Label2" runat="server" />
</asp:Content>
