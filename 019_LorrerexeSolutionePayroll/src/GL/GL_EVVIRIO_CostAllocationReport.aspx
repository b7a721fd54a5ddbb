<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GL_EVVIRIO_CostAllocationReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GL_EVVIRIO_CostAllocationReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GL_EVVIRIO_CostAllocationReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        ddlReport <asp:DropDownList ID="ddlReport" runat="server" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" AutoPostBack="true" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnExportExcel" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
