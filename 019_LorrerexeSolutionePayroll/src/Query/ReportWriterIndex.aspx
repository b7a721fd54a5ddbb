<%@ Page EnableEventValidation="false" Language="C#" AutoEventWireup="true" CodeBehind="ReportWriterIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.ReportWriterIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ReportWriterIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblResult" runat="server" />
        <table><tr><td id="DESC" runat="server"></td></tr></table>
        <table><tr><td id="Width" runat="server"></td></tr></table>
        <table><tr><td id="USQL" runat="server"></td></tr></table>
        <table><tr><td id="USQL2" runat="server"></td></tr></table>
        <table><tr><td id="DateFromTo" runat="server"></td></tr></table>
        <asp:Label ID="lblGrid3RWFromToDate" runat="server" />
        <table><tr><td id="PeriodFromTo" runat="server"></td></tr></table>
        <table><tr><td id="Format" runat="server"></td></tr></table>
        <table><tr><td id="DisplayHeader" runat="server"></td></tr></table>
        <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" OnRowEditing="GridView3_RowEditing" OnRowCommand="GridField_RowCommand" OnRowCreated="GridField_RowCreated" OnRowDataBound="GridRowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="NO"><ItemTemplate><asp:TextBox ID="txtFieldID" runat="server" Text='<%# Eval("FieldId") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnQEBtnSelect" runat="server" Text="btnQEBtnSelect" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ColumnName" HeaderText="COLUMN" />
                <asp:BoundField DataField="ColumnDescr" HeaderText="DESCRIPTION" />
                <asp:BoundField DataField="Header" HeaderText="HEADER" />
                <asp:BoundField DataField="Width" HeaderText="WIDTH" />
                <asp:BoundField DataField="UserSQL" HeaderText="USER SQL" />
                <asp:BoundField DataField="UserSQL2" HeaderText="FILTER" />
                <asp:TemplateField HeaderText="FROM/TO DATE"><ItemTemplate><asp:Label ID="lblFromDate" runat="server" /> <asp:Label ID="lblToDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="PERIOD FROM/TO"><ItemTemplate><asp:TextBox ID="txtEditFrom" runat="server" /> <asp:TextBox ID="txtEditTo" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="CYCLE"><ItemTemplate><asp:TextBox ID="txtCycle" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="FORMAT"><ItemTemplate><asp:DropDownList ID="ddlFormat" runat="server"><asp:ListItem Value="0">Code</asp:ListItem><asp:ListItem Value="1">Description</asp:ListItem><asp:ListItem Value="2">Code - Description</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="DISPLAY HEADER"><ItemTemplate><asp:DropDownList ID="ddlDisplayHeader" runat="server"><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="AMOUNT TYPE"><ItemTemplate><asp:DropDownList ID="ddlAllowAmtType" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="RECURRING">RECURRING</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnDeleteRWRowCode" runat="server" Text="btnDeleteRWRowCode" OnClick="btnDeleteRWRowCode_Click" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblRptType" runat="server" />
        <asp:Label ID="lblRptID" runat="server" />
        ddlSortby1 <asp:DropDownList ID="ddlSortby1" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby2 <asp:DropDownList ID="ddlSortby2" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby3 <asp:DropDownList ID="ddlSortby3" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlSortby4 <asp:DropDownList ID="ddlSortby4" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblFromDate1" runat="server" />
        <asp:Label ID="lblToDate1" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Label ID="lblModuleName" runat="server" />
        DDLMODULE <asp:DropDownList ID="DDLMODULE" runat="server" OnSelectedIndexChanged="DDLMODULE_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="EMPLOYEE">EMPLOYEE</asp:ListItem><asp:ListItem Value="PAYROLL">PAYROLL</asp:ListItem><asp:ListItem Value="LEAVE">LEAVE</asp:ListItem><asp:ListItem Value="HRIS">HRIS</asp:ListItem><asp:ListItem Value="CLAIM">CLAIM</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblTableName" runat="server" />
        ddlTableName <asp:DropDownList ID="ddlTableName" runat="server" OnSelectedIndexChanged="DDLTABLE_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnContent" runat="server" Text="btnContent" OnClick="btnContent_Click" />
        <asp:Button ID="btnFind" runat="server" Text="btnFind" OnClick="btnFind_Click" />
        txtQuery <asp:TextBox ID="txtQuery" runat="server" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Label ID="lblRWISearchDescription" runat="server" />
        <asp:Label ID="lblRWISearchHeading" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSelectedIndexChanged="Employee_SelectIndexChanged" OnPageIndexChanging="Employee_PageIndexChanging" OnSorting="Employee_Sorting" OnRowDataBound="GridEmpRowDataBound">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:TemplateField />
                <asp:BoundField DataField="ID" HeaderText="ID" SortExpression="ID" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" SortExpression="CODE" />
                <asp:BoundField DataField="DESCRIPTION" HeaderText="DESCRIPTION" SortExpression="DESCRIPTION" />
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" SortExpression="HEADER" />
                <asp:BoundField DataField="DATATYPE" HeaderText="DATATYPE" />
                <asp:BoundField DataField="LENGTH" HeaderText="LENGTH" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnNewParameter" runat="server" Text="btnNewParameter" OnClick="btnNewReport_Click" />
        <asp:Button ID="btnSaveReport" runat="server" Text="btnSaveReport" OnClick="btnSaveReport_Click" />
        <asp:Button ID="btnExistedReport" runat="server" Text="btnExistedReport" OnClick="btnExistedReport_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreviewReport_Click" />
        <asp:Button ID="btnReSort" runat="server" Text="btnReSort" OnClick="btnReSort_Click" />
        <asp:Button ID="btnTroubleshoot" runat="server" Text="btnTroubleshoot" OnClick="btnTroubleshoot_Click" />
        <asp:Button ID="btnSyncReport" runat="server" Text="btnSyncReport" OnClick="btnSyncReport_Click" />
        <asp:Button ID="btnSaveAs" runat="server" Text="btnSaveAs" OnClick="btnSaveAs_Click" />
        <asp:Button ID="btnUp" runat="server" Text="btnUp" OnClick="btnUp_Click" />
        <asp:Button ID="btnDown" runat="server" Text="btnDown" OnClick="btnDown_Click" />
        <asp:Button ID="btnUndo" runat="server" Text="btnUndo" OnClick="btnUndo_Click" />
        <asp:Label ID="lblGrid3RWDescription" runat="server" />
        <table><tr><td id="Header" runat="server"></td></tr></table>
        <asp:Label ID="lblGrid3RWHeading" runat="server" />
        <asp:Label ID="lblGrid3RWWidth" runat="server" />
        <asp:Label ID="lblGrid3RWUSQL" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:Label ID="lblGrid3RWFromTo" runat="server" />
        <table><tr><td id="Cycle" runat="server"></td></tr></table>
        <asp:Label ID="lblGrid3RWCycle" runat="server" />
        <asp:Label ID="lblGrid3RWFormat" runat="server" />
        <asp:Label ID="lblGrid3RWDisplayHeader" runat="server" />
        <asp:Label ID="lblRowID" runat="server" />
        <asp:Label ID="lblColumnID" runat="server" />
        <asp:HiddenField ID="HFReportTitle" runat="server" />
        <asp:HiddenField ID="confirmed" runat="server" />
        <asp:HiddenField ID="HFilter" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderReportPrint" runat="server" TargetControlID="lnkReportPrint" PopupControlID="PanelReportPrint" />
        <asp:Panel ID="PanelReportPrint" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <asp:Label ID="lblPrintRptName" runat="server" />
        ddlReportSelect <asp:DropDownList ID="ddlReportSelect" runat="server" OnSelectedIndexChanged="ReportSelect_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Panel ID="PanelPrint" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby3" runat="server" />
        ddlGroupby3 <asp:DropDownList ID="ddlGroupby3" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby4" runat="server" />
        ddlGroupby4 <asp:DropDownList ID="ddlGroupby4" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblNewPage1" runat="server" />
        txtNewPage1 <asp:TextBox ID="txtNewPage1" runat="server" />
        <asp:RadioButton ID="rdo1" runat="server" Text="rdo1" OnCheckedChanged="rdo1_CheckedChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewPage2" runat="server" />
        txtNewPage2 <asp:TextBox ID="txtNewPage2" runat="server" />
        <asp:RadioButton ID="rdo2" runat="server" Text="rdo2" OnCheckedChanged="rdo2_CheckedChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewPage3" runat="server" />
        txtNewPage3 <asp:TextBox ID="txtNewPage3" runat="server" />
        <asp:RadioButton ID="rdo3" runat="server" Text="rdo3" OnCheckedChanged="rdo3_CheckedChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewPage4" runat="server" />
        txtNewPage4 <asp:TextBox ID="txtNewPage4" runat="server" />
        <asp:RadioButton ID="rdo4" runat="server" Text="rdo4" OnCheckedChanged="rdo4_CheckedChanged" AutoPostBack="true" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblSortby1" runat="server" />
        <asp:Label ID="lblSortby2" runat="server" />
        <asp:Label ID="lblSortby3" runat="server" />
        <asp:Label ID="lblSortby4" runat="server" />
        <asp:Label ID="lblOrderBy" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGrandTotalOption" runat="server" />
        <asp:CheckBox ID="chbGrandTotal" runat="server" Text="chbGrandTotal" />
        <asp:Label ID="Label22" runat="server" />
        <asp:CheckBox ID="ChkSubTotal" runat="server" Text="ChkSubTotal" />
        <asp:Label ID="lblShowTitle" runat="server" />
        <asp:CheckBox ID="chbPageTitle" runat="server" Text="chbPageTitle" />
        <asp:Label ID="lblCurrentMonthResign" runat="server" />
        <asp:CheckBox ID="rbCurMthResign" runat="server" Text="rbCurMthResign" />
        <asp:Label ID="lblCurrentYearResign" runat="server" />
        <asp:CheckBox ID="rbCurYearResign" runat="server" Text="rbCurYearResign" />
        <asp:Label ID="lblPastYearResign" runat="server" />
        <asp:CheckBox ID="rbPastYearResign" runat="server" Text="rbPastYearResign" />
        <asp:Label ID="lblPreviousMthResign" runat="server" />
        <asp:CheckBox ID="rbPreviousMthResign" runat="server" Text="rbPreviousMthResign" />
        <asp:Label ID="lblExcludeHeaderTextEx" runat="server" />
        <asp:CheckBox ID="chkExcludeHeadTextEx" runat="server" Text="chkExcludeHeadTextEx" />
        <asp:Label ID="lblRetrieveLatestRecord" runat="server" />
        <asp:CheckBox ID="chkRetrieveLatestRecord" runat="server" Text="chkRetrieveLatestRecord" />
        <asp:Label ID="lblIncludeZero" runat="server" />
        <asp:CheckBox ID="chkIncludeZero" runat="server" Text="chkIncludeZero" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="chkExcludeZeroVal" runat="server" Text="chkExcludeZeroVal" />
        <asp:Label ID="lblPrintRemark" runat="server" />
        <asp:CheckBox ID="chkPrintRemark" runat="server" Text="chkPrintRemark" />
        <asp:Label ID="Label20" runat="server" />
        <asp:CheckBox ID="chkIncludeDataBeforeHired" runat="server" Text="chkIncludeDataBeforeHired" />
        <asp:Label ID="Label24" runat="server" />
        <asp:CheckBox ID="chkPrintAllEmployees" runat="server" Text="chkPrintAllEmployees" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnPrintOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <a id="lnkReportPrint" runat="server">lnkReportPrint</a>
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderFieldDetail" runat="server" TargetControlID="lnkFieldDetail" PopupControlID="PanelFieldDetail" />
        <a id="lnkFieldDetail" runat="server">lnkFieldDetail</a>
        <asp:Panel ID="PanelFieldDetail" runat="server" />
        <asp:Label ID="lblHeaderFieldDetail" runat="server" />
        <div id="DivFieldDetail" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanelAllowAmtType" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblDescription" runat="server" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        txtHeader <asp:TextBox ID="txtHeader" runat="server" />
        <asp:Label ID="lblWidth" runat="server" />
        txtWidth <asp:TextBox ID="txtWidth" runat="server" />
        <asp:Panel ID="ColumnFromToPopup" runat="server" />
        <table><tr id="rowColumnFrom" runat="server"><td></td></tr></table>
        <asp:Label ID="lblColumnFrom" runat="server" />
        txtColumnFrom <asp:TextBox ID="txtColumnFrom" runat="server" />
        <table><tr id="rowColumnTo" runat="server"><td></td></tr></table>
        <asp:Label ID="lblColumnTo" runat="server" />
        txtColumnTo <asp:TextBox ID="txtColumnTo" runat="server" />
        <asp:Panel ID="PRowPopup" runat="server" />
        <table><tr id="rowPeriodFrom" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFEFrom" runat="server" />
        ddlFEFrom <cdd:ePayrollDropDown ID="ddlFEFrom" runat="server" />
        <table><tr id="rowPeriodTo" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFETo" runat="server" />
        ddlFETo <cdd:ePayrollDropDown ID="ddlFETo" runat="server" />
        <table><tr id="rowCycle" runat="server"><td></td></tr></table>
        <asp:Panel ID="pnlCycles" runat="server" />
        <asp:CheckBox ID="chkMidMonth" runat="server" Text="chkMidMonth" />
        <asp:CheckBox ID="chkEndMonth" runat="server" Text="chkEndMonth" />
        <asp:CheckBox ID="chkSpecial" runat="server" Text="chkSpecial" />
        <asp:CheckBox ID="chkBonus" runat="server" Text="chkBonus" />
        <asp:CheckBox ID="chkFirst" runat="server" Text="chkFirst" />
        <asp:CheckBox ID="chkSecond" runat="server" Text="chkSecond" />
        <asp:CheckBox ID="chkThird" runat="server" Text="chkThird" />
        <asp:CheckBox ID="chkFourth" runat="server" Text="chkFourth" />
        <asp:CheckBox ID="chkFifth" runat="server" Text="chkFifth" />
        <asp:Label ID="lblFromDate" runat="server" />
        <asp:Label ID="lblToDate" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ErrorMessage="RegularExpressionValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ErrorMessage="CompareValidator1" />
        <asp:Label ID="lblMonthFilter" runat="server" />
        txtMonthFilter <asp:TextBox ID="txtMonthFilter" runat="server" />
        <asp:Label ID="lblFormat" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server"><asp:ListItem Value="0">Code</asp:ListItem><asp:ListItem Value="1">Description</asp:ListItem><asp:ListItem Value="2">Code - Description</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label3" runat="server" />
        txtUSQL <asp:TextBox ID="txtUSQL" runat="server" />
        <table><tr id="tr_AlwCode" runat="server"><td></td></tr></table>
        <asp:Label ID="Label23" runat="server" />
        ddlFilter <asp:DropDownList ID="ddlFilter" runat="server" />
        <asp:Label ID="lblID" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        <table><tr id="trAllowAmtType" runat="server"><td></td></tr></table>
        <asp:Label ID="lblAllowAmtType" runat="server" />
        ddlAllowAmtType <asp:DropDownList ID="ddlAllowAmtType" runat="server" OnSelectedIndexChanged="ddlAllowAmtType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="RECURRING">RECURRING</asp:ListItem></asp:DropDownList>
        txtHeading <asp:TextBox ID="txtHeading" runat="server" />
        <asp:Button ID="btnFieldSave" runat="server" Text="btnFieldSave" OnClick="btnFieldSave_Click" />
        <asp:Button ID="btnFieldCancel" runat="server" Text="btnFieldCancel" OnClick="btnFieldCancel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderNewField" runat="server" TargetControlID="lnkNewField" PopupControlID="PanelNewField" />
        <a id="lnkNewField" runat="server">lnkNewField</a>
        <asp:Panel ID="PanelNewField" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Panel ID="PanelFieldEdit" runat="server" />
        <asp:GridView ID="GridFieldEdit1" runat="server" />
        <asp:GridView ID="GridFieldEdit2" runat="server" />
        <asp:Button ID="btnFieldEditClose" runat="server" Text="btnFieldEditClose" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderNewReport" runat="server" TargetControlID="lnkNewReport" PopupControlID="PanelNewReport" />
        <a id="lnkNewReport" runat="server">lnkNewReport</a>
        <asp:Panel ID="PanelNewReport" runat="server" />
        <asp:Label ID="lblNewReport" runat="server" />
        <asp:Label ID="lblReportName" runat="server" />
        txtReportName <asp:TextBox ID="txtReportName" runat="server" />
        <asp:Label ID="lblDescr" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:Label ID="lblType" runat="server" />
        ddlRptType <asp:DropDownList ID="ddlRptType" runat="server"><asp:ListItem Value="T">Transaction</asp:ListItem><asp:ListItem Value="F">Financial</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblShared" runat="server" />
        ddlNewShare <asp:DropDownList ID="ddlNewShare" runat="server"><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="pnlPresetsNew" runat="server" />
        <table><tr id="trPeriodFrom" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNewPeriodFrom" runat="server" />
        ddlNewPeriodFrom <cdd:ePayrollDropDown ID="ddlNewPeriodFrom" runat="server" />
        ddlNewPeriodTo <cdd:ePayrollDropDown ID="ddlNewPeriodTo" runat="server" />
        <asp:Panel ID="pnlCycleNew" runat="server" />
        <asp:CheckBox ID="chkCycleNew1" runat="server" Text="chkCycleNew1" />
        <asp:CheckBox ID="chkCycleNew2" runat="server" Text="chkCycleNew2" />
        <asp:CheckBox ID="chkCycleNew3" runat="server" Text="chkCycleNew3" />
        <asp:CheckBox ID="chkCycleNew4" runat="server" Text="chkCycleNew4" />
        <asp:CheckBox ID="chkCycleNew5" runat="server" Text="chkCycleNew5" />
        <asp:CheckBox ID="chkCycleNew6" runat="server" Text="chkCycleNew6" />
        <asp:CheckBox ID="chkCycleNew7" runat="server" Text="chkCycleNew7" />
        <asp:CheckBox ID="chkCycleNew8" runat="server" Text="chkCycleNew8" />
        <asp:CheckBox ID="chkCycleNew9" runat="server" Text="chkCycleNew9" />
        <asp:Button ID="btnNewSave" runat="server" Text="btnNewSave" OnClick="btnReportNewSave_Click" />
        <asp:Button ID="btnNewCancel" runat="server" Text="btnNewCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderReportList" runat="server" TargetControlID="lnkReportList" PopupControlID="PanelReportList" />
        <a id="lnkReportList" runat="server">lnkReportList</a>
        <a id="lnkReportClose" runat="server">lnkReportClose</a>
        <asp:Panel ID="PanelReportList" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <div id="dvExistedVerticalScroll" runat="server"></div>
        <asp:Label ID="lblRWListQueryName" runat="server" />
        ddlExistedReport <asp:DropDownList ID="ddlExistedReport" runat="server" OnSelectedIndexChanged="ddlExistedReports_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblRWListDescription" runat="server" />
        txtEDescr <asp:TextBox ID="txtEDescr" runat="server" />
        <asp:Label ID="lblESharedTo" runat="server" />
        ddlIsShared <asp:DropDownList ID="ddlIsShared" runat="server"><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblUserId" runat="server" />
        txtUserId <asp:TextBox ID="txtUserId" runat="server" />
        <asp:Panel ID="pnlPresetsExisted" runat="server" />
        <table><tr id="trPresetsExisted1" runat="server"><td></td></tr></table>
        <asp:Label ID="lblPeriodFromExisted" runat="server" />
        ddlPeriodFromExisted <cdd:ePayrollDropDown ID="ddlPeriodFromExisted" runat="server" />
        ddlPeriodToExisted <cdd:ePayrollDropDown ID="ddlPeriodToExisted" runat="server" />
        <asp:Panel ID="pnlCycleExisted" runat="server" />
        <asp:CheckBox ID="chkCycleExisted1" runat="server" Text="chkCycleExisted1" />
        <asp:CheckBox ID="chkCycleExisted2" runat="server" Text="chkCycleExisted2" />
        <asp:CheckBox ID="chkCycleExisted3" runat="server" Text="chkCycleExisted3" />
        <asp:CheckBox ID="chkCycleExisted4" runat="server" Text="chkCycleExisted4" />
        <asp:CheckBox ID="chkCycleExisted5" runat="server" Text="chkCycleExisted5" />
        <asp:CheckBox ID="chkCycleExisted6" runat="server" Text="chkCycleExisted6" />
        <asp:CheckBox ID="chkCycleExisted7" runat="server" Text="chkCycleExisted7" />
        <asp:CheckBox ID="chkCycleExisted8" runat="server" Text="chkCycleExisted8" />
        <asp:CheckBox ID="chkCycleExisted9" runat="server" Text="chkCycleExisted9" />
        <asp:Button ID="btnRptOK" runat="server" Text="btnRptOK" OnClick="btnExistedReportOK_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnExistedReportDelete_Click" />
        <asp:Button ID="btnESave" runat="server" Text="btnESave" OnClick="btnExistedReportSave_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" OnClick="btnExistedReportClose_Click" />
        <asp:Label ID="lblReportIdData" runat="server" />
        txtEReportName <asp:TextBox ID="txtEReportName" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderCycle" runat="server" TargetControlID="lnkExtenderCycle" PopupControlID="PanelCycle" />
        <a id="lnkExtenderCycle" runat="server">lnkExtenderCycle</a>
        <asp:Panel ID="PanelCycle" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Panel ID="pancelCycle" runat="server" />
        ckbCycle3 <asp:CheckBoxList ID="ckbCycle3" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle4 <asp:CheckBoxList ID="ckbCycle4" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Label ID="lblLine" runat="server" />
        <asp:Button ID="btnCycleOK" runat="server" Text="btnCycleOK" OnClick="btnCycleOK_Click" />
        <asp:Button ID="btnCycleCancel" runat="server" Text="btnCycleCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderSyncReport" runat="server" TargetControlID="lnkSyncReport" PopupControlID="PanelSyncReport" />
        <a id="lnkSyncReport" runat="server">lnkSyncReport</a>
        <a id="lnkSyncReportClose" runat="server">lnkSyncReportClose</a>
        <asp:Panel ID="PanelSyncReport" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <div id="dvSyncReportVerticalScroll" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        ddlSyncReportName <asp:DropDownList ID="ddlSyncReportName" runat="server" OnSelectedIndexChanged="ddlSyncReportName_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label9" runat="server" />
        txtSyncReportDescr <asp:TextBox ID="txtSyncReportDescr" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        ddlSyncReportIsShared <asp:DropDownList ID="ddlSyncReportIsShared" runat="server"><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="pnlSyncReportPeriods" runat="server" />
        <table><tr id="tr1" runat="server"><td></td></tr></table>
        <asp:Label ID="Label11" runat="server" />
        ddlSyncReportPeriodFrom <asp:DropDownList ID="ddlSyncReportPeriodFrom" runat="server" />
        <table><tr id="tr2" runat="server"><td></td></tr></table>
        <asp:Label ID="Label12" runat="server" />
        ddlSyncReportPeriodTo <asp:DropDownList ID="ddlSyncReportPeriodTo" runat="server" />
        <asp:Panel ID="pnlSyncReportCycle" runat="server" />
        <asp:CheckBox ID="chkSyncReportCycle1" runat="server" Text="chkSyncReportCycle1" />
        <asp:CheckBox ID="chkSyncReportCycle2" runat="server" Text="chkSyncReportCycle2" />
        <asp:CheckBox ID="chkSyncReportCycle3" runat="server" Text="chkSyncReportCycle3" />
        <asp:CheckBox ID="chkSyncReportCycle4" runat="server" Text="chkSyncReportCycle4" />
        <asp:CheckBox ID="chkSyncReportCycle5" runat="server" Text="chkSyncReportCycle5" />
        <asp:CheckBox ID="chkSyncReportCycle6" runat="server" Text="chkSyncReportCycle6" />
        <asp:CheckBox ID="chkSyncReportCycle7" runat="server" Text="chkSyncReportCycle7" />
        <asp:CheckBox ID="chkSyncReportCycle8" runat="server" Text="chkSyncReportCycle8" />
        <asp:CheckBox ID="chkSyncReportCycle9" runat="server" Text="chkSyncReportCycle9" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvUserDbAssignment" runat="server" />
        <asp:Button ID="btnSyncReportSync" runat="server" Text="btnSyncReportSync" OnClick="btnSync_Click" />
        <asp:Button ID="btnSyncReportClose" runat="server" Text="btnSyncReportClose" OnClick="btnSyncReportClose_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderSaveAs" runat="server" TargetControlID="lnkSaveAs" PopupControlID="PanelSaveAs" />
        <a id="lnkSaveAs" runat="server">lnkSaveAs</a>
        <a id="lnkSaveAsClose" runat="server">lnkSaveAsClose</a>
        <asp:Panel ID="PanelSaveAs" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <div id="dvSaveAsVerticalScroll" runat="server"></div>
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="lblSaveAsReportId" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        txtSelectedReportName <asp:TextBox ID="txtSelectedReportName" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        txtSaveAsReportName <asp:TextBox ID="txtSaveAsReportName" runat="server" />
        <asp:Label ID="Label17" runat="server" />
        txtSaveAsReportDescr <asp:TextBox ID="txtSaveAsReportDescr" runat="server" />
        <asp:Label ID="lblSaveAsReportType" runat="server" />
        ddlSaveAsRptType <asp:DropDownList ID="ddlSaveAsRptType" runat="server"><asp:ListItem Value="T">Transaction</asp:ListItem><asp:ListItem Value="F">Financial</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label18" runat="server" />
        ddlSaveAsIsShared <asp:DropDownList ID="ddlSaveAsIsShared" runat="server"><asp:ListItem Value="0">No</asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="pnlSaveAsPeriods" runat="server" />
        <table><tr id="tr3" runat="server"><td></td></tr></table>
        <asp:Label ID="Label19" runat="server" />
        ddlSaveAsPeriodFrom <cdd:ePayrollDropDown ID="ddlSaveAsPeriodFrom" runat="server" />
        ddlSaveAsPeriodTo <cdd:ePayrollDropDown ID="ddlSaveAsPeriodTo" runat="server" />
        <asp:Panel ID="pnlSaveAsCycle" runat="server" />
        <asp:CheckBox ID="chkSaveAsCycle1" runat="server" Text="chkSaveAsCycle1" />
        <asp:CheckBox ID="chkSaveAsCycle2" runat="server" Text="chkSaveAsCycle2" />
        <asp:CheckBox ID="chkSaveAsCycle3" runat="server" Text="chkSaveAsCycle3" />
        <asp:CheckBox ID="chkSaveAsCycle4" runat="server" Text="chkSaveAsCycle4" />
        <asp:CheckBox ID="chkSaveAsCycle5" runat="server" Text="chkSaveAsCycle5" />
        <asp:CheckBox ID="chkSaveAsCycle6" runat="server" Text="chkSaveAsCycle6" />
        <asp:CheckBox ID="chkSaveAsCycle7" runat="server" Text="chkSaveAsCycle7" />
        <asp:CheckBox ID="chkSaveAsCycle8" runat="server" Text="chkSaveAsCycle8" />
        <asp:CheckBox ID="chkSaveAsCycle9" runat="server" Text="chkSaveAsCycle9" />
        <asp:Button ID="btnSaveAsNew" runat="server" Text="btnSaveAsNew" OnClick="btnSaveAsNew_Click" />
        <asp:Button ID="btnSaveAsClose" runat="server" Text="btnSaveAsClose" OnClick="btnSaveAsClose_Click" />
        <a id="lnkBlockUI" runat="server"></a>
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="lnkBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label13" runat="server" />
    </form>
</body>
</html>

