<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_eDocumentMassUpload.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_eDocumentMassUpload" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_eDocumentMassUpload</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hfFileSize" runat="server" />
        <asp:HiddenField ID="hfDocType" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnRefreshData" runat="server" Text="btnRefreshData" OnClick="btnRefreshData_Click1" />
        <div id="css3menu1" runat="server"></div>
        <a id="linkEDocument" runat="server" href="../EDocument/N_eDocument.aspx">linkEDocument</a>
        <a id="linkTimesDocument" runat="server" href="../EDocument/N_TimesDocument.aspx">linkTimesDocument</a>
        <a id="linkEDocumentMassUpload" runat="server" href="N_eDocumentMassUpload.aspx">linkEDocumentMassUpload</a>
        fuLoadData <asp:FileUpload ID="fuLoadData" runat="server" />
        <asp:Button ID="btnUpdate" runat="server" Text="btnUpdate" OnClick="btnUpdate_Click" />
        ddlDocTypeSave <asp:DropDownList ID="ddlDocTypeSave" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <input type="button" id="deletebutton" runat="server" value="deletebutton" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:CheckBox ID="chkUploadAzure" runat="server" Text="chkUploadAzure" />
        <asp:CheckBox ID="chkHead" runat="server" Text="chkHead" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:DataList ID="dlMassUpload" runat="server">
            <ItemTemplate>
                <asp:HiddenField ID="hfFileName" runat="server" Value='<%# Eval("FileName") %>' />
                <asp:Label ID="lblEmployeeID" runat="server" Text='<%# Eval("EMP_NO") %>' />
                <asp:Label ID="lblFileName" runat="server" Text='<%# Eval("DocName") %>' />
                <asp:CheckBox ID="chkIsPublishToTimes" runat="server" />
                <asp:Button ID="btnDeleteFile" runat="server" Text="btnDeleteFile" CommandArgument='<%# Eval("FullPath") %>' OnClick="DeleteFile" />
            </ItemTemplate>
        </asp:DataList>
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
