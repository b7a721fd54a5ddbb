<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TerInactiveAbsenceTrans.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_TerInactiveAbsenceTrans" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_TerInactiveAbsenceTrans</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="button" id="btnGenerate" runat="server" value="btnGenerate" onclick="RunProcess();" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" />
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Label ID="lblTotalEmpCount" runat="server" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlTypeOfTermination <asp:DropDownList ID="ddlTypeOfTermination" runat="server" OnSelectedIndexChanged="ddlTypeOfTermination_SelectedIndexChanged" AutoPostBack="true" />
        txtProgressionDate <asp:TextBox ID="txtProgressionDate" runat="server" />
        <asp:GridView ID="gvInActiveStaff" runat="server">
            <Columns>
            <asp:TemplateField HeaderText="EMP_NO"><ItemTemplate><asp:Label ID="lblEmpCode" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="pnlFilter" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblSortBy" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        <asp:Label ID="lblSorting" runat="server" />
        rdoOrdering <asp:RadioButtonList ID="rdoOrdering" runat="server" />
        <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
        <asp:Button ID="btnPrint" runat="server" Text="btnPrint" OnClick="btnPrint_Click" />
        <asp:Button ID="btnCancelReport" runat="server" Text="btnCancelReport" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnCancelReport" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblProgressBar" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
    </form>
</body>
</html>
