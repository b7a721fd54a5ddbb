<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PivotTableReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PivotTableReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PivotTableReport</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(ProgressBar1, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:UpdatePanel ID="Pivote" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="multi" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <div id="Standard_UI" runat="server"></div>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:CheckBoxList>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblType" runat="server" />
        ddlType <asp:DropDownList ID="ddlType" runat="server"><asp:ListItem Value="T1">T1</asp:ListItem><asp:ListItem Value="T2">T2</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblFormat" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        <div id="trCurrencyType" runat="server"></div>
        <asp:Label ID="lblCurrency" runat="server" />
        ddlCurrencyType <asp:DropDownList ID="ddlCurrencyType" runat="server" />
        <div id="divsplit" runat="server"></div>
        <asp:CheckBox ID="chkSplitCC" runat="server" Text="chkSplitCC" />
        <div id="divNRIC" runat="server"></div>
        <asp:CheckBox ID="chkNRIC" runat="server" Text="chkNRIC" />
        <div id="TORMENEX_UI" runat="server"></div>
        <asp:Panel ID="Panel4" runat="server" />
        <asp:CheckBox ID="ckbFullMonth_Copy" runat="server" Text="ckbFullMonth_Copy" />
        ckbCycle1_Copy <asp:CheckBoxList ID="ckbCycle1_Copy" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:CheckBoxList>
        ckbCycle2_Copy <asp:CheckBoxList ID="ckbCycle2_Copy" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:CheckBoxList>
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" />
        <asp:Button ID="btnExportToExcel_New" runat="server" Text="btnExportToExcel_New" OnClick="btnPreviewNew_Click" />
        <asp:Button ID="btnExportToExcel_NewAsync" runat="server" Text="btnExportToExcel_NewAsync" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnExportToExcel2" runat="server" Text="btnExportToExcel2" OnClick="btnExportToExcel2_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <eo:ProgressBar ID="ProgressBar1" runat="server" OnRunTask="ProgressBar1_RunTask" />
        <asp:Button ID="btnHiddenLoadReport" runat="server" Text="btnHiddenLoadReport" OnClick="btnHiddenLoadReport_Click" />
        textEOTaskType <asp:TextBox ID="textEOTaskType" runat="server" />
    </form>
</body>
</html>
