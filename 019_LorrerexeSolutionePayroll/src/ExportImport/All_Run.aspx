<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="All_Run.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.All_Run" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>All_Run</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="divHeighEmployee" runat="server" />
        <asp:HiddenField ID="divHeighPayroll" runat="server" />
        <asp:HiddenField ID="hfUploadFileName" runat="server" />
        <asp:HiddenField ID="hfFileSize" runat="server" />
        <asp:HiddenField ID="hfFileName" runat="server" />
        <asp:HiddenField ID="hfOriginalFileName" runat="server" />
        <div id="css3menu1" runat="server"></div>
        ddlRunType <asp:DropDownList ID="ddlRunType" runat="server" OnSelectedIndexChanged="ddlRunType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Panel ID="pnlPayrollImport" runat="server" />
        <asp:GridView ID="gvPayroll" runat="server" />
        <asp:Button ID="btnPayrollStart" runat="server" Text="btnPayrollStart" OnClick="btnPayrollStart_Click" />
        <asp:Button ID="btnRedirect" runat="server" Text="btnRedirect" OnClick="btnRedirect_Click" />
        <asp:Button ID="btnPayrollClear" runat="server" Text="btnPayrollClear" OnClick="btnPayrollClear_Click" />
        txtLogPayroll <asp:TextBox ID="txtLogPayroll" runat="server" />
        <asp:GridView ID="gvDocumentName" runat="server" />
        <asp:Panel ID="pnlEmployeeImport" runat="server" />
        <asp:GridView ID="gvEmployee" runat="server" />
        <asp:Button ID="bntUpload" runat="server" Text="bntUpload" OnClick="bntUpload_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnStart" runat="server" Text="btnStart" OnClientClick="RunProcess(); return false;" />
        <asp:Label ID="lblFileUploadName" runat="server" />
        <asp:HiddenField ID="hfPHID" runat="server" />
        <asp:Label ID="lblIras" runat="server" />
        <asp:Label ID="lblExchangeRate" runat="server" />
        <asp:Label ID="lblPayHistory" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtLogEmployee <asp:TextBox ID="txtLogEmployee" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
    </form>
</body>
</html>
