<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="N_ReportWriter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.N_ReportWriter" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_ReportWriter</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:Button ID="btnTroubleshoot" runat="server" Text="btnTroubleshoot" OnClick="btnTroubleshoot_Click" />
        <asp:Button ID="btnSyncPopup" runat="server" Text="btnSyncPopup" OnClick="btnSyncPopup_Click" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" DataTextField="GroupName" DataValueField="GroupId" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <div id="fieldSetFinicial" runat="server"></div>
        <asp:HiddenField ID="hfTableSelected" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        ddlRptType <asp:DropDownList ID="ddlRptType" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="T">Tabular</asp:ListItem><asp:ListItem Value="F">Financial</asp:ListItem></asp:DropDownList>
        ddlReportList <asp:DropDownList ID="ddlReportList" runat="server" DataTextField="REPORTNAME" DataValueField="REPORTID" OnSelectedIndexChanged="ddlReportList_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvTabular" runat="server" />
        <table id="tblTabula" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="gvDetails" runat="server" />
        <table id="tblFinancial" runat="server"><tr><td></td></tr></table>
        <asp:HiddenField ID="hfReloadPage" runat="server" />
        <asp:Panel ID="pnlFinancial" runat="server" />
        <asp:Panel ID="pnlTabular" runat="server" />
        <asp:Button ID="btnNewQuery" runat="server" Text="btnNewQuery" OnClick="btnNewQuery_Click" />
        <asp:Button ID="btnSaveQuery" runat="server" Text="btnSaveQuery" OnClick="btnSaveQuery_Click" />
        <asp:Button ID="btnDeleteQuery" runat="server" Text="btnDeleteQuery" OnClick="btnDeleteQuery_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        txtNewQueryName <asp:TextBox ID="txtNewQueryName" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnSaveAs" runat="server" Text="btnSaveAs" OnClick="btnSaveAs_Click" />
        ddlNewPeriodFrom <asp:DropDownList ID="ddlNewPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlNewPeriodTo <asp:DropDownList ID="ddlNewPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlEditFromPeriod <asp:DropDownList ID="ddlEditFromPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlEditToPeriod <asp:DropDownList ID="ddlEditToPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlSaveAsPeriodFrom <asp:DropDownList ID="ddlSaveAsPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlSaveAsPeriodTo <asp:DropDownList ID="ddlSaveAsPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        <asp:GridView ID="gvCode" runat="server" OnRowDataBound="gvCode_RowDataBound" />
        <asp:HiddenField ID="hfFirstTable" runat="server" />
        <asp:HiddenField ID="hfFirstColum" runat="server" />
        <asp:HiddenField ID="hfSecondTable" runat="server" />
        <asp:HiddenField ID="hfSecondColum" runat="server" />
        <asp:HiddenField ID="hfThirdTable" runat="server" />
        <asp:HiddenField ID="hfThirdColum" runat="server" />
        <asp:HiddenField ID="hfReportType" runat="server" />
        ddlNewShare <asp:DropDownList ID="ddlNewShare" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hfNewPeriodFrom" runat="server" />
        <asp:HiddenField ID="hfNewPeriodTo" runat="server" />
        <asp:CheckBox ID="chkCycleNew1" runat="server" Text="chkCycleNew1" />
        <asp:CheckBox ID="chkCycleNew2" runat="server" Text="chkCycleNew2" />
        <asp:CheckBox ID="chkCycleNew3" runat="server" Text="chkCycleNew3" />
        <asp:CheckBox ID="chkCycleNew4" runat="server" Text="chkCycleNew4" />
        <asp:CheckBox ID="chkCycleNew5" runat="server" Text="chkCycleNew5" />
        <asp:CheckBox ID="chkCycleNew6" runat="server" Text="chkCycleNew6" />
        <asp:CheckBox ID="chkCycleNew7" runat="server" Text="chkCycleNew7" />
        <asp:CheckBox ID="chkCycleNew8" runat="server" Text="chkCycleNew8" />
        <asp:CheckBox ID="chkCycleNew9" runat="server" Text="chkCycleNew9" />
        <asp:HiddenField ID="hfRowZeroPeriodFrom" runat="server" />
        <asp:HiddenField ID="hfRowZeroPeriodTo" runat="server" />
        <asp:HiddenField ID="hfFourthTable" runat="server" />
        <asp:HiddenField ID="hfFourthColum" runat="server" />
        <asp:CheckBox ID="chkEdit1" runat="server" Text="chkEdit1" />
        <asp:CheckBox ID="chkEdit2" runat="server" Text="chkEdit2" />
        <asp:CheckBox ID="chkEdit3" runat="server" Text="chkEdit3" />
        <asp:CheckBox ID="chkEdit4" runat="server" Text="chkEdit4" />
        <asp:CheckBox ID="chkEdit5" runat="server" Text="chkEdit5" />
        <asp:CheckBox ID="chkEditB" runat="server" Text="chkEditB" />
        <asp:CheckBox ID="chkEditE" runat="server" Text="chkEditE" />
        <asp:CheckBox ID="chkEditM" runat="server" Text="chkEditM" />
        <asp:CheckBox ID="chkEditS" runat="server" Text="chkEditS" />
        <asp:HiddenField ID="hfLenght" runat="server" />
        <asp:HiddenField ID="hfColumnDescr" runat="server" />
        <asp:HiddenField ID="hfHeader" runat="server" />
        <asp:HiddenField ID="hfTableName" runat="server" />
        <asp:HiddenField ID="hfCode" runat="server" />
        <asp:HiddenField ID="hfDataType" runat="server" />
        txtSaveAsReportName <asp:TextBox ID="txtSaveAsReportName" runat="server" />
        txtSaveAsReportDescr <asp:TextBox ID="txtSaveAsReportDescr" runat="server" />
        ddlSaveAsRptType <asp:DropDownList ID="ddlSaveAsRptType" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="T">Tabular</asp:ListItem><asp:ListItem Value="F">Financial</asp:ListItem></asp:DropDownList>
        ddlSaveAsIsShared <asp:DropDownList ID="ddlSaveAsIsShared" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkSaveAsM" runat="server" Text="chkSaveAsM" />
        <asp:CheckBox ID="chkSaveAsE" runat="server" Text="chkSaveAsE" />
        <asp:CheckBox ID="chkSaveAsS" runat="server" Text="chkSaveAsS" />
        <asp:CheckBox ID="chkSaveAsB" runat="server" Text="chkSaveAsB" />
        <asp:CheckBox ID="chkSaveAs1" runat="server" Text="chkSaveAs1" />
        <asp:CheckBox ID="chkSaveAs2" runat="server" Text="chkSaveAs2" />
        <asp:CheckBox ID="chkSaveAs3" runat="server" Text="chkSaveAs3" />
        <asp:CheckBox ID="chkSaveAs4" runat="server" Text="chkSaveAs4" />
        <asp:CheckBox ID="chkSaveAs5" runat="server" Text="chkSaveAs5" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlGroupby3 <asp:DropDownList ID="ddlGroupby3" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlGroupby4 <asp:DropDownList ID="ddlGroupby4" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hfSort1" runat="server" />
        <asp:HiddenField ID="hfSort2" runat="server" />
        <asp:HiddenField ID="hfSort3" runat="server" />
        <asp:HiddenField ID="hfSort4" runat="server" />
        <asp:RadioButton ID="rdo1" runat="server" Text="rdo1" GroupName="rdo" />
        <asp:RadioButton ID="rdo2" runat="server" Text="rdo2" GroupName="rdo" />
        <asp:RadioButton ID="rdo3" runat="server" Text="rdo3" GroupName="rdo" />
        <asp:RadioButton ID="rdo4" runat="server" Text="rdo4" GroupName="rdo" />
        <asp:HiddenField ID="hfSortVal1" runat="server" />
        <asp:HiddenField ID="hfSortVal2" runat="server" />
        <asp:HiddenField ID="hfSortVal3" runat="server" />
        <asp:HiddenField ID="hfSortVal4" runat="server" />
        <asp:CheckBox ID="chkSubTotal" runat="server" Text="chkSubTotal" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="S">Summary</asp:ListItem><asp:ListItem Value="D">Detail</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chbGrandTotal" runat="server" Text="chbGrandTotal" />
        <asp:CheckBox ID="chkExcludeHeadTextEx" runat="server" Text="chkExcludeHeadTextEx" />
        <asp:CheckBox ID="chkRetrieveLatestRecord" runat="server" Text="chkRetrieveLatestRecord" />
        <asp:CheckBox ID="chkIncludeZero" runat="server" Text="chkIncludeZero" />
        <asp:CheckBox ID="chkExcludeZeroVal" runat="server" Text="chkExcludeZeroVal" />
        <asp:RadioButton ID="rbCurMthResign" runat="server" Text="rbCurMthResign" />
        <asp:RadioButton ID="rbCurYearResign" runat="server" Text="rbCurYearResign" />
        <asp:RadioButton ID="rbPastYearResign" runat="server" Text="rbPastYearResign" />
        <asp:HiddenField ID="hfDeleteRowID" runat="server" />
        <asp:HiddenField ID="hfDontShowAgain" runat="server" />
        ddlSortby1 <asp:DropDownList ID="ddlSortby1" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby2 <asp:DropDownList ID="ddlSortby2" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby3 <asp:DropDownList ID="ddlSortby3" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby4 <asp:DropDownList ID="ddlSortby4" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:GridView ID="gvUserDbAssignment" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><input type="checkbox" id="chkIsDbAssigned" runat="server" /> <asp:Label ID="lblDbName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnUpdateRow" runat="server" Text="btnUpdateRow" OnClick="btnUpdateRow_Click" />
        <asp:Button ID="btnRowDelete" runat="server" Text="btnRowDelete" OnClick="btnRowDelete_Click" />
        <asp:Button ID="btnLoadTable" runat="server" Text="btnLoadTable" OnClick="btnLoadTable_Click" />
    </form>
</body>
</html>
