<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptCareerProg.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptCareerProg" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptCareerProg</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ValidationSummary ID="summaryValidate" runat="server" />
        <input type="hidden" id="hidselect" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        DDLCodeFrom <asp:DropDownList ID="DDLCodeFrom" runat="server" DataTextField="DESC" DataValueField="Code" />
        DDLCodeTo <asp:DropDownList ID="DDLCodeTo" runat="server" DataTextField="DESC" DataValueField="Code" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        DDLDeptFrom <asp:DropDownList ID="DDLDeptFrom" runat="server" DataTextField="DESC" DataValueField="Code" />
        DDLDeptTo <asp:DropDownList ID="DDLDeptTo" runat="server" DataTextField="DESC" DataValueField="Code" />
        <div id="dateTable" runat="server"></div>
        WebDateFrom <asp:TextBox ID="WebDateFrom" runat="server" />
        WebDateTo <asp:TextBox ID="WebDateTo" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        DDLGroup1 <asp:DropDownList ID="DDLGroup1" runat="server"><asp:ListItem Value="NA">None</asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem><asp:ListItem Value="CATEGORY">Category</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="SECTION">Section</asp:ListItem><asp:ListItem Value="DIVISION">Division</asp:ListItem></asp:DropDownList>
        chkGroup1 <input type="checkbox" id="chkGroup1" runat="server" />
        DDLGroup2 <asp:DropDownList ID="DDLGroup2" runat="server"><asp:ListItem Value="NA">None</asp:ListItem><asp:ListItem Value="DEPARTMENT">Department</asp:ListItem><asp:ListItem Value="CATEGORY">Category</asp:ListItem><asp:ListItem Value="COST_CENTRE">Cost Centre</asp:ListItem><asp:ListItem Value="SECTION">Section</asp:ListItem><asp:ListItem Value="DIVISION">Division</asp:ListItem></asp:DropDownList>
        chkGroup2 <input type="checkbox" id="chkGroup2" runat="server" />
        DDLGroup3 <asp:DropDownList ID="DDLGroup3" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        chkGroup3 <input type="checkbox" id="chkGroup3" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        DDLPrintBy <asp:DropDownList ID="DDLPrintBy" runat="server" OnSelectedIndexChanged="DDLPrintBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="ALL">ALL RECORD</asp:ListItem><asp:ListItem Value="LAST">LAST RECORD</asp:ListItem><asp:ListItem Value="CURRENT">CURRENT PERIOD</asp:ListItem><asp:ListItem Value="YTD">YTD PERIOD</asp:ListItem><asp:ListItem Value="RANGE">RANGE</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label12" runat="server" />
    </form>
</body>
</html>
