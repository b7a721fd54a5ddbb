<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_GlobalRename.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_GlobalRename" MasterPageFile="~/Utility/Site.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpGlobalChange" runat="server">
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnRefreshData" runat="server" Text="btnRefreshData" OnClick="btnRefreshData_Click" />
        <input type="hidden" id="HiddenCodeType" runat="server" />
        <input type="hidden" id="HiddenValue" runat="server" />
        <asp:HiddenField ID="hfTableName" runat="server" />
        <asp:HiddenField ID="hfColumn" runat="server" />
        fuLoadData <asp:FileUpload ID="fuLoadData" runat="server" />
        <asp:Button ID="btnUpdate" runat="server" Text="btnUpdate" OnClick="btnUpdate_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClientClick="RunProcess(); return false;" />
        rbHDR <asp:RadioButtonList ID="rbHDR" runat="server" />
        ddlOperation <asp:DropDownList ID="ddlOperation" runat="server" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblCPF" runat="server" />
        <asp:Label ID="lblTAX" runat="server" />
        <asp:Label ID="lblGLDI" runat="server" />
        <asp:Label ID="lblPGD" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:GridView ID="gvGlobalTable" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
</asp:Content>
