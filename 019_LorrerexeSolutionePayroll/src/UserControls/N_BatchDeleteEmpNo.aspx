<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_BatchDeleteEmpNo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.N_BatchDeleteEmpNo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_BatchDeleteEmpNo</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProgress, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblQuery" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
        <asp:Button ID="btnLoad" runat="server" Text="btnLoad" OnClick="btnLoad_Click" />
        <asp:Label ID="lblLastPaymentDate" runat="server" />
        <asp:Label ID="lblvalidate" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        txtPassword <asp:TextBox ID="txtPassword" runat="server" />
        <asp:Button ID="btnDeleteEmployee" runat="server" Text="btnDeleteEmployee" OnClientClick="RunProcess(); return false;" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:GridView ID="gvMain" runat="server" OnRowCreated="gvMain_RowCreated" OnPreRender="gvMain_PreRender" OnDataBound="gvMain_DataBound">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /><asp:Label ID="lblCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <eo:ProgressBar ID="pbProgress" runat="server" OnRunTask="pbProgress_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:Button ID="btnLoadAfterProcess" runat="server" Text="btnLoadAfterProcess" OnClick="btnLoadAfterProcess_Click" />
    </form>
</body>
</html>
