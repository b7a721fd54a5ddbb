<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShortfallsReportIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.ShortfallsReportIndex" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ShortfallsReportIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="Show" ValueFieldName="EMPCODE" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:CheckBox ID="chkSplitEachEmployee" runat="server" Text="chkSplitEachEmployee" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
