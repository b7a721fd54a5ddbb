<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_Run.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.New_Run" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
    <asp:HiddenField ID="hfFileSize" runat="server" />
    <asp:HiddenField ID="hfFileName" runat="server" />
    <asp:HiddenField ID="hfOriginalFileName" runat="server" />
    <asp:GridView ID="gvPHeader" runat="server" />
    <asp:Button ID="bntUpload" runat="server" Text="bntUpload" OnClick="bntUpload_Click" />
    <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
    <asp:Button ID="btnStart" runat="server" Text="btnStart" OnClientClick="RunProcess(); return false;" />
    <asp:Button ID="btnStart1" runat="server" Text="btnStart1" OnClientClick="RunProcess(); return false;" />
    <asp:HiddenField ID="hfProcessType" runat="server" />
    <asp:HiddenField ID="hfPHID" runat="server" />
    <asp:Label ID="lblFileUploadName" runat="server" />
    <asp:GridView ID="gvAvailableFunction" runat="server" />
    <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
    txtLog <asp:TextBox ID="txtLog" runat="server" />
    <asp:Label ID="lblProcessStatus" runat="server" />
    <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
    <asp:Panel ID="pnlBlockUI" runat="server" />
    <asp:Label ID="Label2" runat="server" />
</asp:Content>
