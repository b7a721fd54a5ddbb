<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportQueryIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ReportQueryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ReportQueryIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnContent" runat="server" Text="btnContent" OnClick="btnContent_Click" />
        <asp:Button ID="btnFind" runat="server" Text="btnFind" OnClick="btnFind_Click" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        txtQuery <asp:TextBox ID="txtQuery" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSelectedIndexChanged="Employee_SelectIndexChanged" OnPageIndexChanging="Employee_PageIndexChanging" OnSorting="Employee_Sorting">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ID" HeaderText="ID" SortExpression="ID" />
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" SortExpression="HEADER" />
                <asp:BoundField DataField="DESCRIPTION" HeaderText="DESCRIPTION" SortExpression="DESCRIPTION" />
                <asp:BoundField DataField="DATATYPE" HeaderText="DATATYPE" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" SortExpression="CODE" />
            </Columns>
        </asp:GridView>
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnSelectedIndexChanged="EmpByFilter_SelectIndexChanged" OnPageIndexChanging="EmpByFilter_PageIndexChanging">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ID" HeaderText="ID" SortExpression="ID" />
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" SortExpression="HEADER" />
                <asp:BoundField DataField="DESCRIPTION" HeaderText="DESCRIPTION" SortExpression="DESCRIPTION" />
                <asp:BoundField DataField="DATATYPE" HeaderText="DATATYPE" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" SortExpression="CODE" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblResult" runat="server" />
        <asp:Button ID="btnNewQuery" runat="server" Text="btnNewQuery" OnClick="btnNewQuery_Click" />
        <asp:Button ID="btnNewQuerySave" runat="server" Text="btnNewQuerySave" OnClick="btnNewQuerySave_Click" />
        <asp:Button ID="btnSaveAs" runat="server" Text="btnSaveAs" OnClick="btnSaveAs_Click" />
        <asp:Button ID="btnExistedQuery" runat="server" Text="btnExistedQuery" OnClick="btnExistedQuery_Click" />
        <asp:Button ID="btnVerifySQL" runat="server" Text="btnVerifySQL" OnClick="btnVerifySQL_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnUp" runat="server" Text="btnUp" OnClick="btnUp_Click" />
        <asp:Button ID="btnDown" runat="server" Text="btnDown" OnClick="btnDown_Click" />
        <asp:Button ID="btnUndo" runat="server" Text="btnUndo" OnClick="btnUndo_Click" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanging="GridView3_SelectedIndexChanging" OnRowCreated="GridView3_RowCreated" OnRowCommand="GridField_RowCommand">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:BoundField DataField="FIELDID" HeaderText="FIELDID" />
                <asp:TemplateField HeaderText="txtLeftFlag"><ItemTemplate><asp:TextBox ID="txtLeftFlag" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" />
                <asp:BoundField DataField="COLUMNDESCR" HeaderText="COLUMNDESCR" />
                <asp:TemplateField HeaderText="ddlOp"><ItemTemplate><asp:DropDownList ID="ddlOp" runat="server"><asp:ListItem>=</asp:ListItem><asp:ListItem>&lt;&gt;</asp:ListItem><asp:ListItem>&gt;</asp:ListItem><asp:ListItem>&gt;=</asp:ListItem><asp:ListItem>&lt;</asp:ListItem><asp:ListItem>&lt;=</asp:ListItem><asp:ListItem>Like</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="txtFieldValue"><ItemTemplate><asp:TextBox ID="txtFieldValue" runat="server" /><asp:Button ID="btnItem" runat="server" Text="btnItem" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="txtRightFlag"><ItemTemplate><asp:TextBox ID="txtRightFlag" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="ddlRel"><ItemTemplate><asp:DropDownList ID="ddlRel" runat="server"><asp:ListItem>---</asp:ListItem><asp:ListItem>AND</asp:ListItem><asp:ListItem>OR</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:ButtonField CommandName="DeleteCommand" Text="Delete" />
                <asp:BoundField DataField="FIELDTYPE" HeaderText="FIELDTYPE" />
                <asp:BoundField DataField="COLUMNNAME" HeaderText="COLUMNNAME" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblRptName" runat="server" />
        <asp:Label ID="lblRptDescr" runat="server" />
        <asp:Label ID="lblColumnID" runat="server" />
        <asp:Label ID="lblRowID" runat="server" />
        <asp:Label ID="lblRptID" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderNewQuery" runat="server" TargetControlID="btnHidden" PopupControlID="PanelNewQuery" />
        <asp:Panel ID="PanelNewQuery" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblReportName" runat="server" />
        txtNewQueryName <asp:TextBox ID="txtNewQueryName" runat="server" />
        <asp:Label ID="lblDescr" runat="server" />
        txtNewQueryDescr <asp:TextBox ID="txtNewQueryDescr" runat="server" />
        <asp:Label ID="lblShared" runat="server" />
        ddlNewShare <asp:DropDownList ID="ddlNewShare" runat="server" />
        <asp:Button ID="btnReportNewSave" runat="server" Text="btnReportNewSave" OnClick="btnReportNewSave_Click" />
        <asp:Button ID="btnNewQueryCancel" runat="server" Text="btnNewQueryCancel" OnClick="btnReportNewCancel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderQueryList" runat="server" TargetControlID="btnHidden" PopupControlID="PanelQueryList" />
        <asp:Panel ID="PanelQueryList" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblExistedQuery" runat="server" />
        ddlExistedReport <asp:DropDownList ID="ddlExistedReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExistedQuerys_SelectedIndexChanged" />
        <asp:Label ID="lblEDescr" runat="server" />
        <asp:UpdatePanel ID="UpdatePanelQueryDesc" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        txtEDescr <asp:TextBox ID="txtEDescr" runat="server" />
        <asp:Label ID="lblESharedTo" runat="server" />
        ddlIsShared <asp:DropDownList ID="ddlIsShared" runat="server"><asp:ListItem Value="1">Yes</asp:ListItem><asp:ListItem Value="0">No</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblReportIdData" runat="server" />
        <asp:Button ID="btnRptOK" runat="server" Text="btnRptOK" OnClick="btnExistedQueryOK_Click" />
        <asp:Button ID="btnRptSave" runat="server" Text="btnRptSave" OnClick="btnExistedQuerySave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnExistedQueryDelete_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" OnClick="btnExistedQueryClose_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderSaveAs" runat="server" TargetControlID="btnHidden" PopupControlID="PanelSaveAs" />
        <asp:Panel ID="PanelSaveAs" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="lblSaveName" runat="server" />
        txtSaveName <asp:TextBox ID="txtSaveName" runat="server" />
        <asp:Label ID="lblSaveDescr" runat="server" />
        txtSaveDescr <asp:TextBox ID="txtSaveDescr" runat="server" />
        <asp:Label ID="lblSaveShare" runat="server" />
        ddlSaveShare <asp:DropDownList ID="ddlSaveShare" runat="server"><asp:ListItem Value="1">Yes</asp:ListItem><asp:ListItem Value="0">No</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblUpdateReportId" runat="server" />
        <asp:Button ID="btnSaveAsSave" runat="server" Text="btnSaveAsSave" OnClick="btnSaveAsSave_Click" />
        <asp:Button ID="btnSaveCancel" runat="server" Text="btnSaveCancel" OnClick="btnSaveAsCancel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderCodeDetail" runat="server" TargetControlID="btnHidden" PopupControlID="PanelCodeDetail" />
        <asp:Panel ID="PanelCodeDetail" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:GridView ID="gridFieldValue" runat="server" OnSelectedIndexChanging="CodeGrid_SelectIndexChanging" />
        <asp:GridView ID="gridFieldValue2" runat="server" OnSelectedIndexChanging="CodeGrid2_SelectIndexChanging" />
        <asp:Label ID="lblLine" runat="server" />
        <asp:Label ID="lblColumnName" runat="server" />
        <asp:Button ID="btnCodeDtlClose" runat="server" Text="btnCodeDtlClose" OnClick="btnCodeDtlClose_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderCalendar" runat="server" TargetControlID="btnHidden" PopupControlID="PanelCalendar" />
        <asp:Panel ID="PanelCalendar" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:UpdatePanel ID="UpdatePanelCalendar" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Calendar ID="CalendarItem" runat="server" OnSelectionChanged="Calendar_SelectionChanged" />
        <asp:Button ID="btnCalendarClose" runat="server" Text="btnCalendarClose" OnClick="btnCalendarClose_Click" />
    </form>
</body>
</html>
