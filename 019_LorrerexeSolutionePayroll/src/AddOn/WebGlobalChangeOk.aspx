<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebGlobalChangeOk.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebGlobalChangeOk" %>
<%@ Register Src="~/UserControls/UCSelectField.ascx" TagPrefix="uc" TagName="UCSelectField" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebGlobalChangeOk</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divmain" runat="server"></div>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:MultiView ID="MultiView1" runat="server">
            <asp:View ID="View1" runat="server"></asp:View>
            <asp:View ID="View2" runat="server"></asp:View>
            <asp:View ID="View3" runat="server"></asp:View>
            <asp:View ID="View4" runat="server"></asp:View>
            <asp:View ID="View5" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        DDLTableName <asp:DropDownList ID="DDLTableName" runat="server" OnSelectedIndexChanged="DDLTableName_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Panel ID="Panel2" runat="server" />
        <table id="Table1" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblTableName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        DDLOperationSelection <asp:DropDownList ID="DDLOperationSelection" runat="server" />
        <div id="divOptionCareerChange" runat="server"></div>
        DDLProgCareer <asp:DropDownList ID="DDLProgCareer" runat="server" />
        WebDateEffCareer <lc:WebDateChooser ID="WebDateEffCareer" runat="server" />
        WebProgDateCareer <lc:WebDateChooser ID="WebProgDateCareer" runat="server" />
        <table id="TableFilterTable" runat="server"><tr><td></td></tr></table>
        <asp:Panel ID="Panel6" runat="server" />
        <asp:GridView ID="gvSelectedField" runat="server" OnOnSelectedIndexChange="gvSelectedField_OnSelectedIndexChange" OnRowCommand="gvSelectedField_RowCommand" OnRowDataBound="gvSelectedField_RowDataBound">
        <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="cbSelectAll_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelect" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <div id="divSelectSetup" runat="server"></div>
        txtFieldName <asp:TextBox ID="txtFieldName" runat="server" />
        txtValue <asp:TextBox ID="txtValue" runat="server" />
        wbnEditValue <lc:WebNumericEdit ID="wbnEditValue" runat="server" />
        DDLValue <asp:DropDownList ID="DDLValue" runat="server" />
        WebDateValue <lc:WebDateChooser ID="WebDateValue" runat="server" />
        <asp:Label ID="lblMVP" runat="server" />
        wbneditMVP <lc:WebNumericEdit ID="wbneditMVP" runat="server" />
        <asp:Label ID="lblQuantum" runat="server" />
        wbnEditQuantum <lc:WebNumericEdit ID="wbnEditQuantum" runat="server" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancelEdit" runat="server" Text="btnCancelEdit" OnClick="btnCancelEdit_Click" />
        <div id="divCalendarDate" runat="server"></div>
        wbdateCalendar <lc:WebDateChooser ID="wbdateCalendar" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <table id="Table2" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="Label3" runat="server" />
        <asp:Panel ID="Panel5" runat="server" />
        <asp:GridView ID="gvEmployee" runat="server" OnOnSelectedIndexChange="gvEmployee_OnSelectedIndexChange">
        <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAllEmp" runat="server" AutoPostBack="true" OnCheckedChanged="cbSelectAllEmp_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectEmp" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <div id="divSalaryChangeOption" runat="server"></div>
        wbEffDate <lc:WebDateChooser ID="wbEffDate" runat="server" />
        wbProgDate <lc:WebDateChooser ID="wbProgDate" runat="server" />
        DDLProgCode <asp:DropDownList ID="DDLProgCode" runat="server" OnSelectedIndexChanged="DDLProgCode_SelectedIndexChanged" AutoPostBack="true" />
        <input type="file" id="flupload" runat="server" />
        <asp:Literal ID="litFileName" runat="server" />
        <asp:Panel ID="Panel4" runat="server" />
        <asp:Panel ID="Panel7" runat="server" />
        <asp:GridView ID="gvListImportData" runat="server" />
        <asp:Panel ID="Panel8" runat="server" />
        DDLImportID <asp:DropDownList ID="DDLImportID" runat="server" OnonTextChange="DDLImportID_onTextChange" />
        <asp:Panel ID="Panel9" runat="server" />
        <asp:GridView ID="gvResult" runat="server" />
        <div id="DivButton1" runat="server"></div>
        <table id="TblBtn1" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="TableNext1" runat="server"></td></tr></table>
        <asp:Button ID="btnNext1" runat="server" Text="btnNext1" OnClick="btnNext1_onclick" />
        <asp:Button ID="btnGlobalChange" runat="server" Text="btnGlobalChange" OnClick="btnGlobalChange_onclick" />
        <asp:Button ID="btnRemoveProcessImport" runat="server" Text="btnRemoveProcessImport" OnClick="btnRemoveProcessImport_onclick" />
        <div id="DivButton2" runat="server"></div>
        <table id="TblButtonSelectionField" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnBackSelection" runat="server" Text="btnBackSelection" OnClick="btnBackSelection_onclick" />
        <asp:Button ID="btnNextSelection" runat="server" Text="btnNextSelection" OnClick="btnNextSelection_onclick" />
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_onclick" />
        <asp:Button ID="btnRemoveField" runat="server" Text="btnRemoveField" OnClick="btnRemoveField_onclick" />
        <asp:Button ID="btnProcessChanges" runat="server" Text="btnProcessChanges" OnClick="btnProcessChanges_onclick" />
        <div id="divBtnSalChange1" runat="server"></div>
        <asp:Button ID="btnBackSalaryChange1" runat="server" Text="btnBackSalaryChange1" OnClick="btnBackSalaryChange1_onclick" />
        <asp:Button ID="btnNextSalaryChange1" runat="server" Text="btnNextSalaryChange1" OnClick="btnNextSalaryChange1_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_onclick" />
        <asp:Button ID="BTNUPLOADIMPORT" runat="server" Text="BTNUPLOADIMPORT" />
        <div id="divChangeResult" runat="server"></div>
        <asp:Button ID="btnBackResult" runat="server" Text="btnBackResult" OnClick="btnBackResult_onclick" />
        <asp:Button ID="btnRemoveData" runat="server" Text="btnRemoveData" OnClick="btnRemoveData_Click" />
        <asp:Button ID="btnOtherFile" runat="server" Text="btnOtherFile" OnClick="btnOtherFile_Click" />
        <asp:Button ID="btnCloseParam" runat="server" Text="btnCloseParam" />
        <asp:Panel ID="DivAddField" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <uc:UCSelectField ID="UCSelectField1" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" />
        <asp:Button ID="btnCancelSelect" runat="server" Text="btnCancelSelect" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnCancelSelect" PopupControlID="DivAddField" />
        <asp:HiddenField ID="HiddenField3" runat="server" />
        <asp:HiddenField ID="HiddenField4" runat="server" />
        <asp:HiddenField ID="HiddenField5" runat="server" />
    </form>
</body>
</html>
