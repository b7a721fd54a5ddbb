<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WagePlanningReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.WagePlanningReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WagePlanningReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblDepartment" runat="server" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Label ID="lblFilterDepartment" runat="server" />
        ddlFromDept <asp:DropDownList ID="ddlFromDept" runat="server" />
        ddltoDept <asp:DropDownList ID="ddltoDept" runat="server" />
        <asp:Label ID="lblFilterOccupation" runat="server" />
        ddlFromOcu <asp:DropDownList ID="ddlFromOcu" runat="server" />
        ddlToOcu <asp:DropDownList ID="ddlToOcu" runat="server" />
        <asp:Label ID="lblFilterPeriod" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:GridView ID="gvInfo" runat="server" AutoGenerateColumns="false"><Columns>
            <asp:TemplateField HeaderText="PERIOD"><ItemTemplate><asp:Label ID="valPeriod" runat="server" Text='<%# Eval("PERIOD") %>' /><asp:HiddenField ID="hidOcuCode" runat="server" Value='<%# Eval("JOBCODE") %>' /><asp:HiddenField ID="hidDeptCode" runat="server" Value='<%# Eval("DEPTCODE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="OCCUPATION_DESC" HeaderText="OCCUPATION_DESC" />
            <asp:TemplateField HeaderText="ACTWAGE"><ItemTemplate><asp:Label ID="valActWage" runat="server" Text='<%# Eval("ACTWAGE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="ACTEMP"><ItemTemplate><asp:Label ID="valActEmp" runat="server" Text='<%# Eval("ACTEMP") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PLAN_WAGE"><ItemTemplate><asp:TextBox ID="txtPlanWage" runat="server" Text='<%# Eval("PLAN_WAGE") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PLAN_EMP"><ItemTemplate><asp:TextBox ID="txtPlanEmp" runat="server" Text='<%# Eval("PLAN_EMP") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="VARIANCE_WAGE" HeaderText="VARIANCE_WAGE" />
            <asp:BoundField DataField="VARIANCE_EMP" HeaderText="VARIANCE_EMP" />
        </Columns></asp:GridView>
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
