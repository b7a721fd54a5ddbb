<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CostCenterAllocation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_CostCenterAllocation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_CostCenterAllocation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="update" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnAddNewClose" runat="server" Text="btnAddNewClose" OnClick="btnAddNewClose_Click" />
        <asp:HiddenField ID="hidFlagShowDropdown" runat="server" />
        <asp:Button ID="btnLoadEmployee" runat="server" Text="btnLoadEmployee" OnClick="btnLoadEmployee_Click" />
        <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
        <asp:HiddenField ID="hfCodeAdd" runat="server" />
        <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
        <asp:HiddenField ID="hfCodeType" runat="server" />
        <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
        <asp:HiddenField ID="hfAddNew" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <div id="CostCenterAllocationBonusSpecial" runat="server"></div>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" />
        <input type="button" id="btnSave" runat="server" value="btnSave" />
        <asp:Button ID="btnAddNewCancel" runat="server" Text="btnAddNewCancel" OnClick="btnAddNewCancel_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <table><tr><td id="moveButton" runat="server"></td></tr></table>
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        ddlEmployeeNo <asp:DropDownList ID="ddlEmployeeNo" runat="server" DataTextField="EMP_NO" DataValueField="EMP_NO" OnSelectedIndexChanged="ddlEmployeeNo_SelectedIndexChanged" AutoPostBack="true" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divCostCenterSetup" runat="server"></div>
        <asp:GridView ID="gvCostCenter" runat="server" DataKeyNames="ID,COSTCENTRE,DEPARTMENT,PERCENT,CLASSIFICATION,CATEGORY,DIVISION,SECTION,OCCUPATION,COMPANY" OnRowDeleting="gvCostCenter_RowDeleting" OnRowDataBound="gvCostCenter_RowDataBound">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="Select" /><asp:Button ID="imgDelete" runat="server" CommandName="Delete" /><asp:Label ID="lblCostCentre" runat="server" Text='<%# Eval("COSTCENTRE") %>' /><asp:Label ID="lblCostDesc" runat="server" Text='<%# Eval("DESC") %>' /><asp:Label ID="lblDepartment" runat="server" Text='<%# Eval("DEPARTMENT") %>' /><asp:Label ID="lblClassification" runat="server" Text='<%# Eval("CLASSIFICATION") %>' /><asp:Label ID="lblCategory" runat="server" Text='<%# Eval("CATEGORY") %>' /><asp:Label ID="lblDivision" runat="server" Text='<%# Eval("DIVISION") %>' /><asp:Label ID="lblSection" runat="server" Text='<%# Eval("SECTION") %>' /><asp:Label ID="lblOccupation" runat="server" Text='<%# Eval("OCCUPATION") %>' /><asp:Label ID="lblCompany" runat="server" Text='<%# Eval("COMPANY") %>' /><asp:TextBox ID="txtPercent" runat="server" Text='<%# Eval("PERCENT") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfCostCentre" runat="server" />
        <asp:HiddenField ID="hfDepartment" runat="server" />
        <asp:HiddenField ID="hfPercent" runat="server" />
        <asp:HiddenField ID="hfClassification" runat="server" />
        <asp:HiddenField ID="hfCategory" runat="server" />
        <asp:HiddenField ID="hfDivision" runat="server" />
        <asp:HiddenField ID="hfSection" runat="server" />
        <asp:HiddenField ID="hfOccupation" runat="server" />
        <asp:HiddenField ID="hfCompany" runat="server" />
        ddlCostCentre <asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <input type="button" id="CodeSetupCostCenter" runat="server" value="CodeSetupCostCenter" />
        <table><tr id="trDepartment" runat="server"><td></td></tr></table>
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trClassification" runat="server"><td></td></tr></table>
        ddlClassification <asp:DropDownList ID="ddlClassification" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trCategory" runat="server"><td></td></tr></table>
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trDivision" runat="server"><td></td></tr></table>
        ddlDivision <asp:DropDownList ID="ddlDivision" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trSection" runat="server"><td></td></tr></table>
        ddlSection <asp:DropDownList ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trOccupation" runat="server"><td></td></tr></table>
        ddlOccupation <asp:DropDownList ID="ddlOccupation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <table><tr id="trCompany" runat="server"><td></td></tr></table>
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <asp:Button ID="btnAddCostCenter" runat="server" Text="btnAddCostCenter" OnClick="btnAddCostCenter_Click" />
        <asp:Button ID="btnAddCostCtrCancel" runat="server" Text="btnAddCostCtrCancel" OnClick="btnAddCostCtrCancel_Click" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
        <asp:HiddenField ID="isCodeSetupAdded" runat="server" />
        <asp:Button ID="btnYesAllocate" runat="server" Text="btnYesAllocate" OnClick="btnYesAllocate_Click" />
        <asp:Button ID="btnNoAllocate" runat="server" Text="btnNoAllocate" OnClick="btnNoAllocate_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" DataTextField="EMP_NO" DataValueField="EMP_NO" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" DataTextField="EMP_NO" DataValueField="EMP_NO" />
        ddlGroupby <asp:DropDownList ID="ddlGroupby" runat="server" />
        <asp:Button ID="btnOkReport" runat="server" Text="btnOkReport" OnClick="btnOkReport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
    </form>
</body>
</html>
