<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="kaerglinterface.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ePayrollTest.kaerglinterface" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>kaerglinterface</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        txtFromEmployee <asp:TextBox ID="txtFromEmployee" runat="server" />
        <asp:Button ID="imgFromEmployee" runat="server" Text="imgFromEmployee" OnClick="imgFromEmployee_Click" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        txtToEmployee <asp:TextBox ID="txtToEmployee" runat="server" />
        <asp:Button ID="imgToEmployee" runat="server" Text="imgToEmployee" OnClick="imgToEmployee_Click" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Panel ID="pancelCycle" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <input type="button" id="btnExportToExcel2" runat="server" value="btnExportToExcel2" />
        <asp:Button ID="btnExportToExcel1" runat="server" Text="btnExportToExcel1" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnExportToExcel1" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployee" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <div id="divCostCenterSetup" runat="server"></div>
        <asp:GridView ID="gvEmployee" runat="server" OnSelectedIndexChanged="gvEmployee_SelectedIndexChanged" OnRowCreated="gvEmployee_RowCreated" OnDataBound="gvEmployee_DataBound" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" OnSelectedIndexChanged="ddlPages_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="btnFakeCancel" runat="server" Text="btnFakeCancel" />
        <asp:Button ID="btnFakeTarget" runat="server" Text="btnFakeTarget" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeTarget" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <div id="iFrameGenerateExport" runat="server"></div>
        <asp:Button ID="btnLoadData" runat="server" Text="btnLoadData" OnClick="btnLoadData_Click" />
    </form>
</body>
</html>
