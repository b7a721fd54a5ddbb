<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebImportModOS.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebImportModOS" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebImportModOS</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbImportStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlAllowanceList <asp:DropDownList ID="ddlAllowanceList" runat="server" OnSelectedIndexChanged="ddlAllowanceList_SelectedIndexChanged" AutoPostBack="true" />
        ddlEmployeeList <asp:DropDownList ID="ddlEmployeeList" runat="server" />
        <asp:Button ID="btnTemplate" runat="server" Text="btnTemplate" OnClick="btnTemplate_Click" />
        <asp:Button ID="btnImportFile" runat="server" Text="btnImportFile" />
        <asp:Button ID="btnTblRef" runat="server" Text="btnTblRef" OnClick="btnTblRef_Click" />
        <asp:Button ID="btnLog" runat="server" Text="btnLog" OnClick="btnLog_Click" />
        <asp:Button ID="btnTimeCard" runat="server" Text="btnTimeCard" OnClick="btnTimeCard_Click" />
        <asp:Button ID="btnMapCode" runat="server" Text="btnMapCode" OnClick="btnMapCode_Click" />
        <asp:MultiView ID="MultiView1" runat="server" OnActiveViewChanged="MultiView1_OnActiveChanged">
            <asp:View ID="View1" runat="server"></asp:View>
            <asp:View ID="View2" runat="server"></asp:View>
            <asp:View ID="View3" runat="server"></asp:View>
            <asp:View ID="View4" runat="server"></asp:View>
            <asp:View ID="View7" runat="server"></asp:View>
            <asp:View ID="View5" runat="server"></asp:View>
            <asp:View ID="View6" runat="server"></asp:View>
        </asp:MultiView>
        DDLType <asp:DropDownList ID="DDLType" runat="server" />
        txtSearchTblRef <asp:TextBox ID="txtSearchTblRef" runat="server" OnTextChanged="txtSearchTblRef_OnTextChanged" />
        <asp:GridView ID="gvTableRefPerm" runat="server" />
        <asp:HiddenField ID="hfRefIndexPerm" runat="server" />
        <asp:HiddenField ID="hfRowIndexRefPerm" runat="server" />
        <asp:HiddenField ID="hfEventTC" runat="server" />
        <asp:HiddenField ID="hfMPIndex" runat="server" />
        <asp:HiddenField ID="hfEvent" runat="server" />
        <div id="divPeriodConfirm" runat="server"></div>
        <div id="divSearchFunc2" runat="server"></div>
        txtSrcEmpTC1 <asp:TextBox ID="txtSrcEmpTC1" runat="server" />
        txtSrcEmpTC2 <asp:TextBox ID="txtSrcEmpTC2" runat="server" />
        txtSrcWSTC1 <asp:TextBox ID="txtSrcWSTC1" runat="server" />
        txtSrcWSTC2 <asp:TextBox ID="txtSrcWSTC2" runat="server" />
        txtsrcDateTransTC1 <igsch:WebDateChooser ID="txtsrcDateTransTC1" runat="server" />
        txtsrcDateTransTC2 <igsch:WebDateChooser ID="txtsrcDateTransTC2" runat="server" />
        <div id="divmain" runat="server"></div>
        <asp:Label ID="lblPeriodInfo" runat="server" />
        DropDownList1 <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
        txtEdit1 <asp:TextBox ID="txtEdit1" runat="server" />
        <asp:Button ID="btnTblRefPerm" runat="server" Text="btnTblRefPerm" OnClick="btnTblRefPerm_Click" />
        <iframe id="framecustom" runat="server"></iframe>
        <div id="DivNavigator" runat="server"></div>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnClick="btnFirst_Click" />
        <asp:Button ID="btnPrev" runat="server" Text="btnPrev" OnClick="btnPrev_Click" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnClick="btnNext_Click" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnClick="btnLast_Click" />
        <asp:Label ID="lblPage" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        txtType <asp:TextBox ID="txtType" runat="server" />
        DDLTempID <asp:DropDownList ID="DDLTempID" runat="server" OnSelectedIndexChanged="DDLTempID_SelectedIndexChanged" AutoPostBack="true" />
        txtTempID <asp:TextBox ID="txtTempID" runat="server" />
        txtTempName <asp:TextBox ID="txtTempName" runat="server" />
        DDLFormat <asp:DropDownList ID="DDLFormat" runat="server"><asp:ListItem Value="1">EXCEL</asp:ListItem><asp:ListItem Value="2">CSV</asp:ListItem><asp:ListItem Value="3">TXT</asp:ListItem></asp:DropDownList>
        txtFormat <asp:TextBox ID="txtFormat" runat="server" />
        <input type="file" id="flupload" runat="server" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        ddlWS <asp:DropDownList ID="ddlWS" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:DropDownList>
        <asp:Literal ID="litFileName" runat="server" />
        ddlFormatFormula <asp:DropDownList ID="ddlFormatFormula" runat="server"><asp:ListItem Value="dd/MM/yyyy">dd/MM/yyyy</asp:ListItem><asp:ListItem Value="MM/dd/yyyy">MM/dd/yyyy</asp:ListItem><asp:ListItem Value="yyyy/MM/dd">yyyy/MM/dd</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkActive" runat="server" Text="chkActive" />
        <div id="DivBtnHeader" runat="server"></div>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnEdit" runat="server" Text="btnEdit" OnClick="btnEdit_Click" />
        <asp:Button ID="btnDeleteHeader" runat="server" Text="btnDeleteHeader" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Panel ID="Panel5" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:Panel ID="pnlImportDetail" runat="server" />
        <asp:GridView ID="gvImportDtl" runat="server" OnRowCommand="gvImportDtl_RowCommand" AutoGenerateColumns="false"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton ID="lnkSelect" runat="server" CommandName="Select" CommandArgument='<%# Eval("COLUMNSEQ") %>' Text="Select" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="COLUMNSEQ" HeaderText="COLUMNSEQ" /><asp:BoundField DataField="COLUMNXLSEQ" HeaderText="COLUMNXLSEQ" /><asp:BoundField DataField="COLUMNDESC" HeaderText="COLUMNDESC" /><asp:BoundField DataField="FIELDCODE" HeaderText="FIELDCODE" /><asp:BoundField DataField="TABLETYPE" HeaderText="TABLETYPE" /><asp:BoundField DataField="PAYCODE" HeaderText="PAYCODE" /><asp:BoundField DataField="AllowDesc" HeaderText="AllowDesc" /><asp:BoundField DataField="ISCODE" HeaderText="ISCODE" /><asp:BoundField DataField="CDESCCOL" HeaderText="CDESCCOL" /><asp:BoundField DataField="Category" HeaderText="Category" /><asp:BoundField DataField="TIMECARDMAP" HeaderText="TIMECARDMAP" /><asp:BoundField DataField="RATETYPE" HeaderText="RATETYPE" /></Columns></asp:GridView>
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <ajaxToolkit:ConfirmButtonExtender ID="confirmDeleteExt" runat="server" TargetControlID="btnGenerate" />
        <asp:ValidationSummary ID="vsLB" runat="server" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblDetailConfrimDelete" runat="server" />
        <asp:Label ID="lblDetailConfrimMessage" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" OnClick="btnPopupOk_Click" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnPopupCancel" PopupControlID="pnlPopupDelHeader" />
        <ajaxToolkit:ConfirmButtonExtender ID="ConfirmButtonExtender1" runat="server" TargetControlID="btnPopupCancel" />
        <asp:Panel ID="pnlPopupDelHeader" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="btnDelOKPopUp" runat="server" Text="btnDelOKPopUp" />
        <asp:Button ID="btnDelCancelPopUp" runat="server" Text="btnDelCancelPopUp" />
        <div id="divCodeSetup" runat="server"></div>
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        txtColumnDesc <asp:TextBox ID="txtColumnDesc" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtColumnDesc" ErrorMessage="RequiredFieldValidator2" />
        ddlColumn <asp:DropDownList ID="ddlColumn" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlColumn" ErrorMessage="RequiredFieldValidator3" />
        ddlTableType <asp:DropDownList ID="ddlTableType" runat="server" OnSelectedIndexChanged="ddlTableType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="OT">OT</asp:ListItem><asp:ListItem Value="RESTDAY">RESTDAY</asp:ListItem><asp:ListItem Value="LEAVE">LEAVE</asp:ListItem><asp:ListItem Value="ALLOWANCE">ALLOWANCE</asp:ListItem><asp:ListItem Value="SHIFT">SHIFT</asp:ListItem></asp:DropDownList>
        ddlFieldCode <asp:DropDownList ID="ddlFieldCode" runat="server" OnSelectedIndexChanged="ddlFieldCode_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList>
        ddlTCMap <asp:DropDownList ID="ddlTCMap" runat="server" />
        <table id="TBLDEFAULT" runat="server"><tr><td></td></tr></table>
        txtDefaultValue <asp:TextBox ID="txtDefaultValue" runat="server" />
        <table id="TblPayCode" runat="server"><tr><td></td></tr></table>
        ddlPayCode <asp:DropDownList ID="ddlPayCode" runat="server" OnSelectedIndexChanged="ddlPayCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnAllowDeducBrowse" runat="server" Text="btnAllowDeducBrowse" OnClick="btnAllowDeducBrowse_Click" />
        <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
        <asp:Button ID="btnGetPayCode" runat="server" Text="btnGetPayCode" OnClick="btnGetPayCode_Click" />
        ddlRate <asp:DropDownList ID="ddlRate" runat="server" />
        <table id="TblCodeSetup" runat="server"><tr><td></td></tr></table>
        <asp:CheckBox ID="chkCode" runat="server" Text="chkCode" />
        ddlColumnCode <asp:DropDownList ID="ddlColumnCode" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:Button ID="btnFakeModalPopupExtender3" runat="server" Text="btnFakeModalPopupExtender3" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender3" runat="server" TargetControlID="btnFakeModalPopupExtender3" PopupControlID="pnlBtnDetail" />
        <div id="divBtnSaveSetup" runat="server"></div>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnSaveAndAddAnother" runat="server" Text="btnSaveAndAddAnother" OnClick="btnSaveAndAddAnother_Click" />
        <asp:Button ID="btnCancelDetail" runat="server" Text="btnCancelDetail" OnClick="btnCancelDetail_Click" />
        <asp:Button ID="btnGoCancel" runat="server" Text="btnGoCancel" OnClick="btnGoCancel_Click" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:Panel ID="pnlBtnDetail" runat="server" />
        <div id="divBtnDetail" runat="server"></div>
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" CommandArgument="AddNew" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnPreviewTemplate" runat="server" Text="btnPreviewTemplate" OnClick="btnPreviewTemplate_Click" />
        <asp:Button ID="btnExportToExcelTemplate" runat="server" Text="btnExportToExcelTemplate" OnClick="btnExportToExcelTemplate_Click" />
        <asp:Button ID="btnExportToPDFTemplate" runat="server" Text="btnExportToPDFTemplate" OnClick="btnExportToPDFTemplate_Click" />
        txtSearchAlw <asp:TextBox ID="txtSearchAlw" runat="server" OnTextChanged="txtSearchAlw_OnTextChanged" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlTempIDProc <asp:DropDownList ID="ddlTempIDProc" runat="server" OnSelectedIndexChanged="DDLTempIDProc_SelectedIndexChanged" AutoPostBack="true"></asp:DropDownList>
        <input type="file" id="FileImport" runat="server" />
        <div id="DivBtnProcess" runat="server"></div>
        <asp:Button ID="btnUploadFile" runat="server" Text="btnUploadFile" OnClick="btnUploadFile_Click" />
        <asp:Button ID="btnProcTerminate" runat="server" Text="btnProcTerminate" OnClick="btnProcTerminate_Click" />
        <asp:Button ID="btnProcessEmpServ" runat="server" Text="btnProcessEmpServ" OnClick="btnProcessEmpServ_Click" />
        <asp:Button ID="btnProcAddress" runat="server" Text="btnProcAddress" OnClick="btnProcAddress_Click" />
        ddlFileImport <asp:DropDownList ID="ddlFileImport" runat="server" OnSelectedIndexChanged="ddlFileImport_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div1" runat="server"></div>
        <asp:Button ID="btnRemove" runat="server" Text="btnRemove" OnClick="btnRemove_Click" />
        <asp:Button ID="btnProcessImport" runat="server" Text="btnProcessImport" OnClick="btnProcessImport_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnLockPeriod" runat="server" Text="btnLockPeriod" OnClick="btnLockPeriod_Click" />
        <asp:GridView ID="gvAllowDeducPopup" runat="server" />
        <asp:Label ID="lblProgress" runat="server" />
        <asp:CheckBox ID="chkProcess" runat="server" Text="chkProcess" />
        <asp:CheckBox ID="chkTC" runat="server" Text="chkTC" />
        <asp:Panel ID="pnlGrid" runat="server" />
        <asp:GridView ID="gvDataImport" runat="server" OnSelectedIndexChanged="gvDataImport_SelectedIndexChanged" />
        <table id="tblProgress" runat="server"><tr><td></td></tr></table>
        <eo:ProgressBar ID="pbImportStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Panel ID="Panel3" runat="server" />
        ddlFileImportView <asp:DropDownList ID="ddlFileImportView" runat="server" OnSelectedIndexChanged="ddlFileImportView_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnRemDataTblRef" runat="server" Text="btnRemDataTblRef" OnClick="btnRemDataTblRef_Click" />
        <asp:Button ID="btnProcessPayroll" runat="server" Text="btnProcessPayroll" OnClick="btnProcessPayroll_Click" />
        <div id="divSearch" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        ddlSearchByTblRef <asp:DropDownList ID="ddlSearchByTblRef" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="WORKING_STORE">WORKING_STORE</asp:ListItem><asp:ListItem Value="FIELD">FIELD</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnSearchTblRef" runat="server" Text="btnSearchTblRef" OnClick="btnSearchTblRef_OnClick" />
        <div id="divGvTableRef" runat="server"></div>
        <asp:GridView ID="gvTableRef" runat="server"><Columns><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
        <asp:Label ID="lblFooterRef" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="10">10</asp:ListItem><asp:ListItem Value="20">20</asp:ListItem><asp:ListItem Value="50">50</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnFirstRef" runat="server" Text="btnFirstRef" OnClick="btnFirstRef_Click" />
        <asp:Button ID="btnPrevRef" runat="server" Text="btnPrevRef" OnClick="btnPrevRef_Click" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNextRef" runat="server" Text="btnNextRef" OnClick="btnNextRef_Click" />
        <asp:Button ID="btnLastRef" runat="server" Text="btnLastRef" OnClick="btnLastRef_Click" />
        <asp:Panel ID="Panel9" runat="server" />
        <div id="div4" runat="server"></div>
        <asp:Button ID="Button3" runat="server" Text="Button3" />
        <asp:Button ID="btnAddRef" runat="server" Text="btnAddRef" OnClick="btnAddRef_Click" />
        <asp:Button ID="btnDelRef" runat="server" Text="btnDelRef" />
        <asp:Button ID="btnPreviewRef" runat="server" Text="btnPreviewRef" OnClick="btnPreviewRef_Click" />
        <asp:Button ID="btnExportToExcelRef" runat="server" Text="btnExportToExcelRef" OnClick="btnExportToExcelRef_Click" />
        <asp:Button ID="btnExportToPDFRef" runat="server" Text="btnExportToPDFRef" OnClick="btnExportToPDFRef_Click" />
        <asp:HiddenField ID="hfRefIndex" runat="server" />
        <asp:HiddenField ID="hfRowIndexRef" runat="server" />
        <asp:Panel ID="Panel4" runat="server" />
        <asp:GridView ID="gvLogError" runat="server" />
        <asp:Panel ID="Panel10" runat="server" />
        ddlFileImportViewPerm <asp:DropDownList ID="ddlFileImportViewPerm" runat="server" OnSelectedIndexChanged="ddlFileImportViewPerm_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnRemDataTblRefPerm" runat="server" Text="btnRemDataTblRefPerm" OnClick="btnRemDataTblRefPerm_Click" />
        <asp:Button ID="btnProcessPayrollPerm" runat="server" Text="btnProcessPayrollPerm" OnClick="btnProcessPayrollPerm_Click" />
        <asp:Button ID="btnClearSearchPerm" runat="server" Text="btnClearSearchPerm" OnClick="btnClearSearchPerm_Click" />
        <asp:Button ID="btnSearchRef" runat="server" Text="btnSearchRef" OnClick="btnSearchRef_OnClick" />
        <div id="divSearchRef" runat="server"></div>
        <asp:Label ID="lblFilterPerm" runat="server" />
        <div id="div6" runat="server"></div>
        <asp:HiddenField ID="hfCurrentIDPerm" runat="server" />
        <asp:Panel ID="Panel11" runat="server" />
        <div id="div5" runat="server"></div>
        <asp:Button ID="btnAddRefPerm" runat="server" Text="btnAddRefPerm" OnClick="btnAddRefPerm_Click" />
        <asp:Button ID="btnEditRP" runat="server" Text="btnEditRP" />
        <asp:Button ID="btnDelRefPerm" runat="server" Text="btnDelRefPerm" />
        <asp:Button ID="btnPreviewRefPerm" runat="server" Text="btnPreviewRefPerm" OnClick="btnPreviewRefPerm_Click" />
        <asp:Button ID="btnExportToExcelRefPerm" runat="server" Text="btnExportToExcelRefPerm" OnClick="btnExportToExcelRefPerm_Click" />
        <asp:Button ID="btnExportToPDFRefPerm" runat="server" Text="btnExportToPDFRefPerm" OnClick="btnExportToPDFRefPerm_Click" />
        <asp:Button ID="btnFirstPerm" runat="server" Text="btnFirstPerm" OnClick="btnFirstPerm_Click" />
        <asp:Button ID="btnPrevPerm" runat="server" Text="btnPrevPerm" OnClick="btnPrevPerm_Click" />
        ddlPagesPerm <asp:DropDownList ID="ddlPagesPerm" runat="server" OnSelectedIndexChanged="ddlPagesPerm_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Button ID="btnNextPerm" runat="server" Text="btnNextPerm" OnClick="btnNextPerm_Click" />
        <asp:Button ID="btnLastPerm" runat="server" Text="btnLastPerm" OnClick="btnLastPerm_Click" />
        <div id="divEditRefPerm" runat="server"></div>
        txtWSPerm <asp:TextBox ID="txtWSPerm" runat="server" />
        txtEmpNoPerm <asp:TextBox ID="txtEmpNoPerm" runat="server" />
        wdcTransDatePerm <igsch:WebDateChooser ID="wdcTransDatePerm" runat="server" />
        txtPayCodePerm <asp:TextBox ID="txtPayCodePerm" runat="server" />
        txtEEAmtPerm <igtxt:WebNumericEdit ID="txtEEAmtPerm" runat="server" />
        txtFreqPerm <igtxt:WebNumericEdit ID="txtFreqPerm" runat="server" />
        ddlRTPermEdit <asp:DropDownList ID="ddlRTPermEdit" runat="server" />
        <div id="divEditRP" runat="server"></div>
        <asp:Button ID="btnEditRefPerm" runat="server" Text="btnEditRefPerm" OnClick="btnEditRefPerm_Click" />
        <asp:Button ID="btnSavePerm" runat="server" Text="btnSavePerm" OnClick="btnSavePerm_Click" />
        <asp:Button ID="btnCancelPerm" runat="server" Text="btnCancelPerm" OnClick="btnCancelPerm_Click" />
        <asp:Panel ID="Panel6" runat="server" />
        ddlDocTimeCard <asp:DropDownList ID="ddlDocTimeCard" runat="server" OnSelectedIndexChanged="ddlDocTimeCard_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnRemoveTimeCard" runat="server" Text="btnRemoveTimeCard" OnClick="btnRemoveTimeCard_Click" />
        <asp:Button ID="btnProcessTCToPayroll" runat="server" Text="btnProcessTCToPayroll" OnClick="btnProcessTCToPayroll_Click" />
        <asp:Button ID="btnAllocCost" runat="server" Text="btnAllocCost" OnClick="btnAllocCost_Click" />
        <asp:Button ID="btnClearSearchTC" runat="server" Text="btnClearSearchTC" OnClick="btnClearSearchTC_Click" />
        <asp:Button ID="btnSearchTC" runat="server" Text="btnSearchTC" OnClick="btnSearchTC_OnClick" />
        <div id="div7" runat="server"></div>
        <asp:Label ID="lblFilterTCInfo" runat="server" />
        <asp:GridView ID="gvTimeCard" runat="server" />
        <asp:Panel ID="pnlBtnEditTC" runat="server" />
        <div id="div2" runat="server"></div>
        <asp:Button ID="btnAddTC" runat="server" Text="btnAddTC" />
        <asp:Button ID="btnDelTC" runat="server" Text="btnDelTC" />
        <asp:Button ID="btnPreviewTC" runat="server" Text="btnPreviewTC" OnClick="btnPreviewTC_Click" />
        <asp:Button ID="btnExportExcelTC" runat="server" Text="btnExportExcelTC" OnClick="btnExportExcelTC_Click" />
        <asp:Button ID="btnExportPDFTC" runat="server" Text="btnExportPDFTC" OnClick="btnExportPDFTC_Click" />
        <asp:Button ID="btnFirstTC" runat="server" Text="btnFirstTC" />
        <asp:Button ID="btnPrevTC" runat="server" Text="btnPrevTC" />
        ddlPageTC <asp:DropDownList ID="ddlPageTC" runat="server" OnSelectedIndexChanged="ddlPageTC_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageTC" runat="server" />
        <asp:Button ID="btnNextTC" runat="server" Text="btnNextTC" />
        <asp:Button ID="btnLastTC" runat="server" Text="btnLastTC" />
        <div id="divEditTimeCard" runat="server"></div>
        txtWS <asp:TextBox ID="txtWS" runat="server" />
        txtArea <asp:TextBox ID="txtArea" runat="server" />
        txtEmpNo <asp:TextBox ID="txtEmpNo" runat="server" />
        wbdTransDate <igsch:WebDateChooser ID="wbdTransDate" runat="server" />
        txtTotalHour <igtxt:WebNumericEdit ID="txtTotalHour" runat="server" />
        txtOT10 <igtxt:WebNumericEdit ID="txtOT10" runat="server" />
        txtOT15 <igtxt:WebNumericEdit ID="txtOT15" runat="server" />
        txtOT20 <igtxt:WebNumericEdit ID="txtOT20" runat="server" />
        txtPH <igtxt:WebNumericEdit ID="txtPH" runat="server" />
        txtGDATTD <asp:TextBox ID="txtGDATTD" runat="server" />
        <div id="divEditTC" runat="server"></div>
        <asp:Button ID="btnEditTC" runat="server" Text="btnEditTC" OnClick="btnEditTC_Click" />
        <asp:Button ID="btnSaveTC" runat="server" Text="btnSaveTC" OnClick="btnSaveTC_Click" />
        <asp:Button ID="btnDeleteTC" runat="server" Text="btnDeleteTC" />
        <asp:Button ID="btnCancelTC" runat="server" Text="btnCancelTC" OnClick="btnCancelTC_Click" />
        <asp:HiddenField ID="hfCurrentID" runat="server" />
        <asp:HiddenField ID="hfTCIndexPage" runat="server" />
        <asp:Panel ID="Panel7" runat="server" />
        ddlCategoryCode <asp:DropDownList ID="ddlCategoryCode" runat="server" OnSelectedIndexChanged="ddlCategoryCode_SelectedIndexChanged" AutoPostBack="true" />
        ddlTSCODEMaster <asp:DropDownList ID="ddlTSCODEMaster" runat="server" OnSelectedIndexChanged="ddlTSCODEMaster_SelectedIndexChanged" AutoPostBack="true" />
        ddlSortCategory <asp:DropDownList ID="ddlSortCategory" runat="server" />
        txtSearchMapCode <asp:TextBox ID="txtSearchMapCode" runat="server" />
        <div id="divMapCode" runat="server"></div>
        <asp:Panel ID="Panel8" runat="server" />
        <asp:GridView ID="gvMapCode" runat="server"><Columns><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
        <asp:Panel ID="pnlBtnMapCode" runat="server" />
        <div id="div3" runat="server"></div>
        <asp:Button ID="btnEditMapCode" runat="server" Text="btnEditMapCode" OnClick="btnEditMapCode_Click" />
        <asp:Button ID="btnAddMapCode" runat="server" Text="btnAddMapCode" OnClick="btnAddMapCode_Click" />
        <asp:Button ID="btnDelMapCode" runat="server" Text="btnDelMapCode" OnClick="btnDelMapCode_Click" />
        <asp:HiddenField ID="hfCurrentCode" runat="server" />
        <asp:HiddenField ID="hfCodeIndex" runat="server" />
        <asp:HiddenField ID="hfRowIndex" runat="server" />
        <asp:Panel ID="allowDeducPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        txtSearchAllowDeduc <asp:TextBox ID="txtSearchAllowDeduc" runat="server" />
        <asp:Button ID="btnSearchAllowDeduc" runat="server" Text="btnSearchAllowDeduc" OnClick="btnSearchAllowDeduc_Click" />
        <asp:Button ID="btnAllowpupCancel" runat="server" Text="btnAllowpupCancel" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblFooter" runat="server" />
        <asp:HiddenField ID="hfProcess" runat="server" />
        <asp:HiddenField ID="hfAllowID" runat="server" />
        <asp:HiddenField ID="hfFakeCancel" runat="server" />
        <asp:HiddenField ID="hfFakeOk" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
        <asp:Button ID="btnFakeEmpAlloDeduc" runat="server" Text="btnFakeEmpAlloDeduc" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpAlloDeduc" runat="server" TargetControlID="btnFakeEmpAlloDeduc" PopupControlID="allowDeducPopup" />
        <asp:Button ID="btnFakeModalPopupExtender2" runat="server" Text="btnFakeModalPopupExtender2" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender2" runat="server" TargetControlID="btnFakeModalPopupExtender2" PopupControlID="allowDeducPopup" />
        <div id="DivParam" runat="server"></div>
        <asp:Label ID="lblConfirmation" runat="server" />
        <asp:Button ID="btnYesDel" runat="server" Text="btnYesDel" />
        <asp:Button ID="btnCancelDel" runat="server" Text="btnCancelDel" />
        <div id="DivBtnReportShow" runat="server"></div>
        <asp:Button ID="btnPreviewRpt" runat="server" Text="btnPreviewRpt" OnClick="btnPreviewRpt_onclick" />
        <asp:Button ID="btnExportExcelRpt" runat="server" Text="btnExportExcelRpt" />
        <asp:Button ID="btnExportPDFRpt" runat="server" Text="btnExportPDFRpt" />
        <asp:Button ID="btnBackRpt" runat="server" Text="btnBackRpt" />
        <div id="DivPreview" runat="server"></div>
        lstProcess <asp:ListBox ID="lstProcess" runat="server" />
        <table id="TableReportPreview" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="TableView" runat="server"></td></tr></table>
        <asp:HiddenField ID="hfReportActive" runat="server" />
        <asp:HiddenField ID="hfDocumentActive" runat="server" />
        <div id="divResultProcess" runat="server"></div>
        lsdResult <asp:ListBox ID="lsdResult" runat="server" />
        <div id="divResultOK" runat="server"></div>
        <asp:Button ID="btnResultOK" runat="server" Text="btnResultOK" OnClick="btnResultOK_onclick" />
        <asp:Label ID="lblPeriode" runat="server" />
        txtPeriod <asp:TextBox ID="txtPeriod" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="E">End Month</asp:ListItem></asp:DropDownList>
        <div id="div9" runat="server"></div>
        <asp:Button ID="btnOKConfirm" runat="server" Text="btnOKConfirm" OnClick="btnOKConfirm_Click" />
        <asp:Button ID="btnCancelConfirm" runat="server" Text="btnCancelConfirm" OnClick="btnCancelConfirm_Click" />
        <div id="divPeriodConfirm2" runat="server"></div>
        <asp:Label ID="lblPeriode2" runat="server" />
        txtPeriod2 <asp:TextBox ID="txtPeriod2" runat="server" />
        ddlCycle2 <asp:DropDownList ID="ddlCycle2" runat="server"><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="E">End Month</asp:ListItem></asp:DropDownList>
        ddlPageSizePerm <asp:DropDownList ID="ddlPageSizePerm" runat="server" OnSelectedIndexChanged="ddlPageSizePerm_SelectedIndexChanged" AutoPostBack="true" />
        ddlFilterData <asp:DropDownList ID="ddlFilterData" runat="server" OnSelectedIndexChanged="ddlFilterData_SelectedIndexChanged" AutoPostBack="true" />
        ddlFilterDataPerm <asp:DropDownList ID="ddlFilterDataPerm" runat="server" OnSelectedIndexChanged="ddlFilterDataPerm_SelectedIndexChanged" AutoPostBack="true" />
        ddlFilterByPerm <asp:DropDownList ID="ddlFilterByPerm" runat="server" OnSelectedIndexChanged="ddlFilterByPerm_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divPrd2" runat="server"></div>
        <asp:Button ID="btnOKConfirm2" runat="server" Text="btnOKConfirm2" OnClick="btnOKConfirm2_Click" />
        <asp:Button ID="btnCancelConfirm2" runat="server" Text="btnCancelConfirm2" OnClick="btnCancelConfirm2_Click" />
        <div id="divSearchFunc" runat="server"></div>
        txtSrcEmp1 <asp:TextBox ID="txtSrcEmp1" runat="server" />
        txtSrcEmp2 <asp:TextBox ID="txtSrcEmp2" runat="server" />
        <asp:CheckBox ID="chkSrcEmp" runat="server" Text="chkSrcEmp" />
        txtSrcWS1 <asp:TextBox ID="txtSrcWS1" runat="server" />
        txtSrcWS2 <asp:TextBox ID="txtSrcWS2" runat="server" />
        <asp:CheckBox ID="chkSrcWS" runat="server" Text="chkSrcWS" />
        <asp:Label ID="lblSrcAlwCode" runat="server" />
        txtSrcAlw1 <asp:TextBox ID="txtSrcAlw1" runat="server" />
        <asp:Label ID="lblSrcAlwTo" runat="server" />
        txtSrcAlw2 <asp:TextBox ID="txtSrcAlw2" runat="server" />
        <asp:CheckBox ID="chkSrcAlw" runat="server" Text="chkSrcAlw" />
        <asp:Label ID="Label5" runat="server" />
        txtsrcDateTrans1 <igsch:WebDateChooser ID="txtsrcDateTrans1" runat="server" />
        txtsrcDateTrans2 <igsch:WebDateChooser ID="txtsrcDateTrans2" runat="server" />
        <asp:CheckBox ID="chkDateTrans" runat="server" Text="chkDateTrans" />
        <div id="divFootSearchFunc" runat="server"></div>
        <asp:Button ID="btnOKSearch" runat="server" Text="btnOKSearch" OnClick="btnOKSearch_Click" />
        <asp:Button ID="btnCancelSearch" runat="server" Text="btnCancelSearch" OnClick="btnCancelSearch_Click" />
        <asp:CheckBox ID="chkSrcEmpTC" runat="server" Text="chkSrcEmpTC" />
        <asp:CheckBox ID="chkSrcWSTC" runat="server" Text="chkSrcWSTC" />
        <asp:Label ID="Label11" runat="server" />
        <asp:CheckBox ID="chkDateTransTC" runat="server" Text="chkDateTransTC" />
        <div id="div10" runat="server"></div>
        <asp:Button ID="btnOKSearchTC" runat="server" Text="btnOKSearchTC" OnClick="btnOKSearchTC_Click" />
        <asp:Button ID="btnCancelSearchTC" runat="server" Text="btnCancelSearchTC" OnClick="btnCancelSearchTC_Click" />
        <div id="DivRemoveDoc" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        <asp:Button ID="btnOKRemove" runat="server" Text="btnOKRemove" OnClick="btnOKRemove_Click" />
        <asp:Button ID="btnCancelRemove" runat="server" Text="btnCancelRemove" OnClick="btnCancelRemove_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <asp:Button ID="btnGetEmployees" runat="server" Text="btnGetEmployees" OnClick="btnGetEmployees_Click" />
        <asp:Button ID="btnGetAllowCode" runat="server" Text="btnGetAllowCode" OnClick="btnGetAllowCode_Click" />
        <asp:Button ID="btnRemDataTblRef3" runat="server" Text="btnRemDataTblRef3" OnClick="btnRemDataTblRef3_Click" />
        <asp:Button ID="btnProcTerminateBank" runat="server" Text="btnProcTerminateBank" OnClick="btnProcTerminateBank_Click" />
        <asp:Button ID="btnProcessForForm" runat="server" Text="btnProcessForForm" OnClick="btnProcessForForm_Click" />
        <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
        <asp:HiddenField ID="hfRemove" runat="server" />
    </form>
</body>
</html>
