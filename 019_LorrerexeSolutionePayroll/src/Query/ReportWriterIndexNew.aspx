<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="ReportWriterIndexNew.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.ReportWriterIndexNew" %>
<%-- Event validation is off: under Mono the page-break radio group fails validation on every postback (RadioButton.LoadPostData) though it rendered it. --%>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReportWriterIndexNew</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="labSelectedReportName" runat="server" />
        <asp:Label ID="labMessage" runat="server" />
        <asp:Label ID="labReportname" runat="server" />
        ddlReportName <asp:DropDownList ID="ddlReportName" runat="server" DataTextField="ReportName" DataValueField="ReportID" OnSelectedIndexChanged="ddlReportName_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnNewReport" runat="server" Text="btnNewReport" />
        <asp:Button ID="btnDeleteReport" runat="server" Text="btnDeleteReport" OnClick="btnDeleteReport_Click" />
        <asp:Button ID="btnPreviewReport" runat="server" Text="btnPreviewReport" />
        <table id="tblTableSelection" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        ddlTableName <asp:DropDownList ID="ddlTableName" runat="server" OnSelectedIndexChanged="ddlTableName_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="EMP">Employee</asp:ListItem>
            <asp:ListItem Value="PROS">Career</asp:ListItem>
            <asp:ListItem Value="TRX">Pay Transaction</asp:ListItem>
            <asp:ListItem Value="MISC">Miscellaneous</asp:ListItem>
            <asp:ListItem Value="EPMT">Employment</asp:ListItem>
            <asp:ListItem Value="EMSV">Service</asp:ListItem>
            <asp:ListItem Value="ALW">Allowance</asp:ListItem>
            <asp:ListItem Value="FAMY">Family</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label8" runat="server" />
        id_search <input type="text" id="id_search" runat="server" />
        <table id="tblGV1_Header" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblQEEmployeeSearchHeading" runat="server" />
        <asp:Label ID="lblQEEmployeeSearchDescription" runat="server" />
        <asp:Panel ID="panelFilter" runat="server" />
        txtShowHide <asp:TextBox ID="txtShowHide" runat="server" />
        <asp:Panel ID="panelFilterBody" runat="server" />
        <div id="divgv1" runat="server"></div>
        <asp:GridView ID="gv1" runat="server" AutoGenerateColumns="false" OnRowCreated="gv1_RowCreated" OnSelectedIndexChanged="gv1_SelectedIndexChanged" OnPreRender="gv1_PreRender">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:CheckBox ID="chkIDelete" runat="server" />
                        <asp:TextBox ID="txt" runat="server" />
                        <asp:TextBox ID="txtgv1ColumnName" runat="server" Text='<%# Eval("CODE") %>' />
                        <asp:TextBox ID="txtgv1Width" runat="server" Text='<%# Eval("LENGTH") %>' />
                        <asp:TextBox ID="txtgv1DataType" runat="server" Text='<%# Eval("DATATYPE") %>' />
                        <asp:TextBox ID="txtgv1ShowFormat" runat="server" Text="0" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="HEADER" />
                <asp:BoundField DataField="DESCRIPTION" />
            </Columns>
        </asp:GridView>
        <div id="divButton" runat="server"></div>
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDeleteAll" runat="server" Text="btnDeleteAll" OnClick="btnDeleteAll_Click" />
        <table id="tblGV2_Header" runat="server"><tr><td></td></tr></table>
        <asp:CheckBox ID="chkgv2HSelect" runat="server" Text="chkgv2HSelect" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <div id="divgv2" runat="server"></div>
        <asp:GridView ID="gv2" runat="server" AutoGenerateColumns="false" OnRowDataBound="gv2_RowDataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:TextBox ID="txtgv2Sort" runat="server" Text='<%# Eval("Sort") %>' />
                        <asp:CheckBox ID="chkgv2ISelect" runat="server" />
                        <asp:TextBox ID="txtgv2ShowFormat" runat="server" Text="0" />
                        <asp:TextBox ID="txtgv2CodeFlag" runat="server" Text='<%# Eval("CodeFlag") %>' />
                        <asp:DropDownList ID="ddlgv2Format" runat="server" Enabled="false" AutoPostBack="true" OnSelectedIndexChanged="ddlgv2Format_SelectedIndexChanged">
                            <asp:ListItem Value="0">Code</asp:ListItem>
                            <asp:ListItem Value="1">Description</asp:ListItem>
                            <asp:ListItem Value="2">Code - Description</asp:ListItem>
                        </asp:DropDownList>
                        <asp:Button ID="btngv2Delete" runat="server" Text="btngv2Delete" OnClick="btngv2Delete_Click" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Sort" />
                <asp:BoundField DataField="Heading" />
                <asp:BoundField DataField="Description" />
                <asp:BoundField DataField="ColumnName" />
                <asp:BoundField DataField="TableName" />
            </Columns>
        </asp:GridView>
        <div id="tblNewReport" runat="server"></div>
        <asp:Label ID="lblNewReport" runat="server" />
        <asp:Label ID="lblReportName" runat="server" />
        txtReportName <asp:TextBox ID="txtReportName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvReportName" runat="server" ControlToValidate="txtReportName" ErrorMessage="rfvReportName" />
        <asp:Label ID="lblDescr" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        <asp:Label ID="lblType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server">
            <asp:ListItem Value="T">Transaction</asp:ListItem>
            <asp:ListItem Value="F">Flexible</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblShared" runat="server" />
        ddlShared <asp:DropDownList ID="ddlShared" runat="server">
            <asp:ListItem Value="0">No</asp:ListItem>
            <asp:ListItem Value="1">Yes</asp:ListItem>
        </asp:DropDownList>
        <asp:Panel ID="pnlPresetsNew" runat="server" />
        <table><tr id="trPeriodFrom" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNewPeriodFrom" runat="server" />
        ddlNewPeriodFrom <asp:DropDownList ID="ddlNewPeriodFrom" runat="server" />
        <table><tr id="trPeriodTo" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNewPeriodTo" runat="server" />
        ddlNewPeriodTo <asp:DropDownList ID="ddlNewPeriodTo" runat="server" />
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
        <asp:Button ID="btnNewReportSave" runat="server" Text="btnNewReportSave" OnClick="btnNewReportSave_Click" />
        <asp:Button ID="btnNewReportCancel" runat="server" Text="btnNewReportCancel" />
        <table id="tblPreviewReport" runat="server"><tr><td></td></tr></table>
        <asp:Panel ID="PanelPrint" runat="server" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="E">End Month</asp:ListItem>
        </asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server">
            <asp:ListItem Value="B">Bonus</asp:ListItem>
            <asp:ListItem Value="S">Special</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server">
            <asp:ListItem Value=""></asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label15" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server">
            <asp:ListItem Value=""></asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblGroupby3" runat="server" />
        ddlGroupby3 <asp:DropDownList ID="ddlGroupby3" runat="server">
            <asp:ListItem Value=""></asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblGroupby4" runat="server" />
        ddlGroupby4 <asp:DropDownList ID="ddlGroupby4" runat="server">
            <asp:ListItem Value=""></asp:ListItem>
        </asp:DropDownList>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblNewPage1" runat="server" />
        txtNewPage1 <asp:TextBox ID="txtNewPage1" runat="server" />
        <asp:RadioButton ID="rdo1" runat="server" GroupName="rdo" Text="rdo1" />
        <asp:Label ID="lblNewPage2" runat="server" />
        txtNewPage2 <asp:TextBox ID="txtNewPage2" runat="server" />
        <asp:RadioButton ID="rdo2" runat="server" GroupName="rdo" Text="rdo2" />
        <asp:Label ID="lblNewPage3" runat="server" />
        txtNewPage3 <asp:TextBox ID="txtNewPage3" runat="server" />
        <asp:RadioButton ID="rdo3" runat="server" GroupName="rdo" Text="rdo3" />
        <asp:Label ID="lblNewPage4" runat="server" />
        txtNewPage4 <asp:TextBox ID="txtNewPage4" runat="server" />
        <asp:RadioButton ID="rdo4" runat="server" GroupName="rdo" Text="rdo4" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblSortby1" runat="server" />
        ddlSortby1 <asp:DropDownList ID="ddlSortby1" runat="server" />
        <asp:Label ID="lblSortby2" runat="server" />
        ddlSortby2 <asp:DropDownList ID="ddlSortby2" runat="server" />
        <asp:Label ID="lblSortby3" runat="server" />
        ddlSortby3 <asp:DropDownList ID="ddlSortby3" runat="server" />
        <asp:Label ID="lblSortby4" runat="server" />
        ddlSortby4 <asp:DropDownList ID="ddlSortby4" runat="server" />
        <asp:Label ID="lblReportType" runat="server" />
        DropDownList1 <asp:DropDownList ID="DropDownList1" runat="server" />
        <asp:Label ID="lblGrandTotalOption" runat="server" />
        <asp:CheckBox ID="chbGrandTotal" runat="server" Text="chbGrandTotal" />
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
        <asp:Label ID="lblRetrieveLatestCareer" runat="server" />
        <asp:CheckBox ID="chkRetrieveLatestCareer" runat="server" Text="chkRetrieveLatestCareer" />
        <asp:Label ID="lblIncludeZero" runat="server" />
        <asp:CheckBox ID="chkIncludeZero" runat="server" Text="chkIncludeZero" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:HiddenField ID="hdnField1" runat="server" />
        <asp:HiddenField ID="hdnField2" runat="server" />
        <asp:HiddenField ID="hdnField3" runat="server" />
        <asp:HiddenField ID="hdnField4" runat="server" />
        <asp:HiddenField ID="hdfpnlDetailPopUpSort" runat="server" />
        <asp:HiddenField ID="hdfReportMenu" runat="server" />
        <ajaxToolkit:CollapsiblePanelExtender ID="CollapsiblePanelExtender1" runat="server" TargetControlID="panelFilterBody" />
        <ajaxToolkit:ModalPopupExtender ID="mpeDetail" runat="server" TargetControlID="hdfFakeTargetControlID" PopupControlID="pnlDetail" />
        <asp:Panel ID="pnlDetail" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <div id="pnlDetailBox" runat="server"></div>
        <table id="Table1" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblDescription" runat="server" />
        txtpnlDetailDescription <asp:TextBox ID="txtpnlDetailDescription" runat="server" />
        <asp:Label ID="lblHeader" runat="server" />
        txtpnlDetailHeader <asp:TextBox ID="txtpnlDetailHeader" runat="server" />
        <asp:Label ID="lblWidth" runat="server" />
        txtpnlWidth <asp:TextBox ID="txtpnlWidth" runat="server" />
        <table><tr id="rowPeriodFrom" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFEFrom" runat="server" />
        ddlpnlFEFrom <asp:DropDownList ID="ddlpnlFEFrom" runat="server" />
        <table><tr id="rowPeriodTo" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFETo" runat="server" />
        ddlpnlFETo <asp:DropDownList ID="ddlpnlFETo" runat="server" />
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
        <asp:Label ID="Label11" runat="server" />
        ddlpnlFormat <asp:DropDownList ID="ddlpnlFormat" runat="server" />
        <asp:Label ID="lblID" runat="server" />
        txtID <asp:TextBox ID="txtID" runat="server" />
        txtHeading <asp:TextBox ID="txtHeading" runat="server" />
        <asp:Button ID="btngv2Save" runat="server" Text="btngv2Save" OnClick="btngv2Save_Click" />
        <asp:Button ID="btngv2Close" runat="server" Text="btngv2Close" />
        <asp:Button ID="btnLoadExistingReport" runat="server" Text="btnLoadExistingReport" OnClick="btnLoadExistingReport_Click" />
        <asp:HiddenField ID="hdfFakeTargetControlID" runat="server" />
    </form>
</body>
</html>
