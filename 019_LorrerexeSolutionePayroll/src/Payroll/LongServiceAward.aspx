<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LongServiceAward.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.LongServiceAward" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LongServiceAward</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="up" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        <asp:Label ID="lblContribute" runat="server" />
        ddlContribute <asp:DropDownList ID="ddlContribute" runat="server" />
        <asp:Label ID="lblPeirod" runat="server" />
        ddlPeriod1 <asp:DropDownList ID="ddlPeriod1" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkTransferCPFMax" runat="server" Text="chkTransferCPFMax" />
        <asp:Panel ID="pnlEntry" runat="server" />
        txtLengthOfSerice <asp:TextBox ID="txtLengthOfSerice" runat="server" />
        txtFactor <asp:TextBox ID="txtFactor" runat="server" />
        txtFixAmount <asp:TextBox ID="txtFixAmount" runat="server" />
        txtAllowanceCode <asp:TextBox ID="txtAllowanceCode" runat="server" />
        <asp:RadioButton ID="rdoByHiredDate" runat="server" GroupName="HiredDate" Checked="true" Text="rdoByHiredDate" />
        <asp:RadioButton ID="rdoOriginalHiredDate" runat="server" GroupName="HiredDate" Text="rdoOriginalHiredDate" />
        <asp:RadioButton ID="rdoFactor" runat="server" GroupName="AwardBy" Text="rdoFactor" />
        <asp:RadioButton ID="rdoAmount" runat="server" GroupName="AwardBy" Checked="true" Text="rdoAmount" />
        <asp:Panel ID="pnlGrid" runat="server" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:GridView ID="gvLongServiceAward" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
            <asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" OnClick="imgSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="LOS"><ItemTemplate><asp:TextBox ID="txtLengthOfService" runat="server" Text='<%# Eval("LOS") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="FACTOR"><ItemTemplate><asp:TextBox ID="txtFactor" runat="server" Text='<%# Eval("FACTOR") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="AMOUNT"><ItemTemplate><asp:TextBox ID="txtFixedAmount" runat="server" Text='<%# Eval("AMOUNT") %>' /></ItemTemplate></asp:TemplateField>
        </Columns></asp:GridView>
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
    </form>
</body>
</html>
