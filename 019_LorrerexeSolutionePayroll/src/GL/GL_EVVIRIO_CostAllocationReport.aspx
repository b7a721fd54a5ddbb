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
        ddlReport <asp:DropDownList ID="ddlReport" runat="server" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="CAR">Cost Allocation Report</asp:ListItem>
            <asp:ListItem Value="CAR_FINANCE">Cost Allocation Report for Finance</asp:ListItem>
        </asp:DropDownList>
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="E">End Month</asp:ListItem>
            <asp:ListItem Value="S">Special</asp:ListItem>
            <asp:ListItem Value="B">Bonus</asp:ListItem>
            <asp:ListItem Value="1">Week 1</asp:ListItem>
            <asp:ListItem Value="2">Week 2</asp:ListItem>
            <asp:ListItem Value="3">Week 3</asp:ListItem>
            <asp:ListItem Value="4">Week 4</asp:ListItem>
            <asp:ListItem Value="5">Week 5</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
