<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EslipGenerate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.PayslipFIleEncrypt.EslipGenerate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>EslipGenerate</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnLoadAfterProcess" runat="server" Text="btnLoadAfterProcess" OnClick="btnLoadAfterProcess_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" OnClientClick="RunProcess(); return false;" />
        <table id="tblFilter" runat="server"><tr><td></td></tr></table>
        ddlGenerateType <asp:DropDownList ID="ddlGenerateType" runat="server" OnSelectedIndexChanged="ddlGenerateType_SelectedIndexChanged" AutoPostBack="true" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkDoNotEncrypt" runat="server" Text="chkDoNotEncrypt" />
        <asp:Label ID="lbl" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblGroupBy" runat="server" />
        ddlGroupBy <asp:DropDownList ID="ddlGroupBy" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlGroupBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblSearch" runat="server" />
        <asp:Label ID="lblFilterBy" runat="server" />
        ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Panel ID="pnlEmailPayslip" runat="server" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:GridView ID="gvMain" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCycle" runat="server" Text='<%# Eval("CYCLE") == DBNull.Value ? "-" : Eval("CYCLE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlEIras" runat="server" />
        <asp:CheckBox ID="chkAllIras" runat="server" Text="chkAllIras" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <div id="divIras" runat="server"></div>
        <asp:GridView ID="gvIRAS" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        txtHostName <asp:TextBox ID="txtHostName" runat="server" />
        txtSftpUsername <asp:TextBox ID="txtSftpUsername" runat="server" />
        <asp:HiddenField ID="hdnPayslipPath" runat="server" />
        <asp:HiddenField ID="hdnIrasPath" runat="server" />
        txtRemoteLocation <asp:TextBox ID="txtRemoteLocation" runat="server" />
        <asp:HiddenField ID="hidPassword" runat="server" />
    </form>
</body>
</html>
