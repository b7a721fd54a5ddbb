<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GraphicalAnalysis.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Chart.GraphicalAnalysis" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GraphicalAnalysis</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCycle" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        ddlChartOption <asp:DropDownList ID="ddlChartOption" runat="server" DataTextField="Desc" DataValueField="Value" />
        ddlChartType <asp:DropDownList ID="ddlChartType" runat="server"><asp:ListItem>Column</asp:ListItem><asp:ListItem>Bar</asp:ListItem><asp:ListItem>Line</asp:ListItem><asp:ListItem>Pie</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnRange" runat="server" Text="btnRange" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupRange" runat="server" TargetControlID="btnRange" PopupControlID="PanelRange" />
        <asp:Panel ID="PanelRange" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblType" runat="server" />
        ddlType <asp:DropDownList ID="ddlType" runat="server" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblDepFrom" runat="server" />
        <asp:Label ID="lblIsCompareData" runat="server" />
        <asp:CheckBox ID="chkIsCompareData" runat="server" Text="chkIsCompareData" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClientClick="return btnOK_Click();" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <div id="divChart"></div>
        <script type="text/javascript">
            // OK asks the page's chart-data method for the chosen range (its values in the order the method reads them) and shows what it returns.
            function btnOK_Click() {
                var v = function (id) { return document.getElementById(id).value; };
                PageMethods.GetAllRecords({ SearchParam: v('mtsddlDepartment_txtValue'), SearchType: v('ddlType'), Cycles: v('mtsddlCycle_txtValue'), ItemGroup: '',
                    ReportType: v('ddlChartOption'), PeriodFrom: v('ddlPeriodFrom'), PeriodTo: v('ddlPeriodTo'), IsCompare: document.getElementById('chkIsCompareData').checked ? 'true' : 'false' },
                    function (result) { document.getElementById('divChart').innerHTML = v('ddlChartType') + ': ' + result; });
                return false;
            }
        </script>
    </form>
</body>
</html>
