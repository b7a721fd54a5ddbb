<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_Epassword.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_Epassword" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_Epassword</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnFormload" runat="server" Text="btnFormload" OnClick="btnFormload_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnPDFExport" runat="server" Text="btnPDFExport" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExcelExport" runat="server" Text="btnExcelExport" OnClick="btnExcelExport_Click" />
        <asp:CheckBox ID="chkHeader" runat="server" Text="chkHeader" />
        <asp:CheckBox ID="Check3" runat="server" Text="Check3" />
        <asp:GridView ID="gvEmployee" runat="server" />
        <asp:CheckBox ID="Check1" runat="server" Text="Check1" />
        rdoPasswordGeneration <asp:RadioButtonList ID="rdoPasswordGeneration" runat="server" />
        <asp:CheckBox ID="Check2" runat="server" Text="Check2" />
        txtNewPassword <asp:TextBox ID="txtNewPassword" runat="server" />
        <asp:CheckBox ID="chkRelease" runat="server" Text="chkRelease" />
        <asp:RadioButton ID="rdoReleaseLock" runat="server" Text="rdoReleaseLock" />
        <asp:CheckBox ID="chkEmail" runat="server" Text="chkEmail" />
        txtSubject <asp:TextBox ID="txtSubject" runat="server" />
        txtBody <asp:TextBox ID="txtBody" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
    </form>
</body>
</html>
