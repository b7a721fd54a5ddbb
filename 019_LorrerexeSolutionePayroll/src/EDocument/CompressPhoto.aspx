<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompressPhoto.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EDocument.N_CompressPhoto" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_CompressPhoto</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        txtMinSize <asp:TextBox ID="txtMinSize" runat="server" />
        ddlQueryType <asp:DropDownList ID="ddlQueryType" runat="server" OnSelectedIndexChanged="ddlQueryType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <cdd:ePayrollDropDown ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></cdd:ePayrollDropDown>
        <asp:HiddenField ID="hfEmployeeID" runat="server" />
        hiddenEmpNo <input type="text" id="hiddenEmpNo" runat="server" />
        <asp:HiddenField ID="hfFileSize" runat="server" />
        <asp:GridView ID="gvDocument" runat="server" />
        <asp:Label ID="lblTotalSize" runat="server" />
    </form>
</body>
</html>
