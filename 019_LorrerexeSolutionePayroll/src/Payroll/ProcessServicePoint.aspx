<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProcessServicePoint.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.ProcessServicePoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ProcessServicePoint</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upUpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfPeriodProcessed" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <asp:Button ID="btnCalculate" runat="server" Text="btnCalculate" OnClick="btnCalculate_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess()" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnGenerateReport" runat="server" Text="btnGenerateReport" OnClick="btnGenerateReport_Click" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        txtServicePointCode <asp:TextBox ID="txtServicePointCode" runat="server" />
        ddlCalcuationMethod <asp:DropDownList ID="ddlCalcuationMethod" runat="server"><asp:ListItem Value="T" Text="T" /><asp:ListItem Value="A" Text="A" /></asp:DropDownList>
        txtCalculation <asp:TextBox ID="txtCalculation" runat="server" />
        ddlProrateServicePoint <asp:DropDownList ID="ddlProrateServicePoint" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
        txtWorkingDay <asp:TextBox ID="txtWorkingDay" runat="server" />
        rdoPayCycle <asp:RadioButtonList ID="rdoPayCycle" runat="server"><asp:ListItem Value="E" Text="E" Selected="True" /><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="B" Text="B" /></asp:RadioButtonList>
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:GridView ID="gvEmployees" runat="server" OnRowDataBound="gvEmployees_RowDataBound" AutoGenerateColumns="false" DataKeyNames="EMP_NO,HIRED_DATE,TERMINATION_DATE">
            <Columns>
                <asp:BoundField DataField="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" />
                <asp:BoundField DataField="SERVICE_POINT" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtGrossAmt" runat="server" Text='<%# Eval("GrossAmt") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtNettAmt" runat="server" Text='<%# Eval("NettAmt") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ProratedDays" />
                <asp:BoundField DataField="NplDay" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblEmployeeCount" runat="server" />
        <asp:Label ID="lblServiceCount" runat="server" />
    </form>
</body>
</html>
