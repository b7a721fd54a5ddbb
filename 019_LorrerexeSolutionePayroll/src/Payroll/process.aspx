<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="process.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.process" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>process</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <table id="password_table_body" runat="server"><tr><td></td></tr></table>
        <table><tr id="row_password" runat="server"><td></td></tr></table>
        inputpassword <input type="password" id="inputpassword" runat="server" />
        <asp:HiddenField ID="hfSkipApproval" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Button1" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <div id="divGrid" runat="server">
        <asp:GridView ID="gvIncorrect" runat="server" DataKeyNames="EMP_NO,PERIOD,CYCLE" OnRowCreated="gvIncorrect_RowCreated" OnPreRender="gvIncorrect_PreRender">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        </div>
        <asp:Button ID="btnProcessTest" runat="server" Text="btnProcessTest" OnClick="btnProcessTest_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess()" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" />
        <asp:Button ID="btnAdHoc" runat="server" Text="btnAdHoc" />
        <asp:Label ID="lblHeader" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        rblist1 <asp:RadioButtonList ID="rblist1" runat="server">
            <asp:ListItem Value="0">0</asp:ListItem>
            <asp:ListItem Value="1">1</asp:ListItem>
            <asp:ListItem Value="2">2</asp:ListItem>
        </asp:RadioButtonList>
        <table id="tblImportantNote" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblIm" runat="server" />
        <asp:Label ID="lblImportantNote" runat="server" />
        <asp:Label ID="lblBatchGroup" runat="server" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Label ID="lblQueryTypeandName" runat="server" />
        <asp:Label ID="lblEmpCountText" runat="server" />
        <asp:Label ID="lblempcount" runat="server" />
        <table><tr id="trnote" runat="server"><td></td></tr></table>
        <asp:Label ID="lbl1" runat="server" />
        <asp:Label ID="lbl2" runat="server" />
        <asp:Label ID="lblHead" runat="server" />
        <div id="divPerformance" runat="server"></div>
        <asp:GridView ID="gvPerformance" runat="server" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        <asp:HiddenField ID="hfSelectQuery" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
        <asp:Button ID="btnClearByEmpNo" runat="server" Text="btnClearByEmpNo" OnClick="btnClearByEmpNo_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
