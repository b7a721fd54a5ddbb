<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmpPcbHistory.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EmpPcbHistory" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmpPcbHistory</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        <div id="chkForeignerTaxCol" runat="server"></div>
        <table><tr><td id="lblForeignerTax" runat="server"></td></tr></table>
        chkForeignerTax <input type="checkbox" id="chkForeignerTax" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        <table><tr><td id="tdResignationDate" runat="server"></td></tr></table>
        txtResignationDate <asp:TextBox ID="txtResignationDate" runat="server" />
        <table><tr><td id="tdLastPaymentDate" runat="server"></td></tr></table>
        txtLastPaymentDate <asp:TextBox ID="txtLastPaymentDate" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
        <table id="tblPcbHistory"></table>
    </form>
    <script type="text/javascript">
        // The employee list and the chosen employee's PCB history of the login year come from the page's methods.
        function pageMethod(name, data, done) {
            var x = new XMLHttpRequest();
            x.open('POST', 'EmpPcbHistory.aspx/' + name, true);
            x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
            x.onload = function () { done(JSON.parse(x.responseText).d); };
            x.send(JSON.stringify(data));
        }
        function jsonDate(v) {
            if (!v) return '';
            var d = new Date(parseInt(v.substr(6)));
            return ('0' + d.getDate()).slice(-2) + '/' + ('0' + (d.getMonth() + 1)).slice(-2) + '/' + d.getFullYear();
        }
        function loadHistory() {
            var year = '<%= DataBinder.Eval(Session["LoginToken"], "Year") %>';
            var param = { EMPCODE: document.getElementById('ddlEmpNo').value, Period1: year + '01', Period2: year + '12', LoginPeriod: <%= DataBinder.Eval(Session["LoginToken"], "Period") %> };
            pageMethod('gv_DataBind', { param: param }, function (json) {
                var rows = JSON.parse(json), html = '<tr><th>PERIOD</th><th>TAX_WAGE</th><th>NETT_TAX</th></tr>';
                for (var i = 0; i < rows.length; i++) {
                    if (rows[i].PART == 'HEADER') {
                        document.getElementById('txtHiredDate').value = jsonDate(rows[i].HIRED_DATE);
                        document.getElementById('txtResignationDate').value = jsonDate(rows[i].TERMINATION_DATE);
                        document.getElementById('txtLastPaymentDate').value = jsonDate(rows[i].LAST_PAYMENT_DATE);
                    }
                    else html += '<tr><td>' + rows[i].PERIOD + '</td><td>' + rows[i].TAX_WAGE + '</td><td>' + rows[i].NETT_TAX + '</td></tr>';
                }
                document.getElementById('tblPcbHistory').innerHTML = html;
            });
        }
        window.onload = function () {
            pageMethod('ddlEmpNo_DataBind', {}, function (list) {
                var ddl = document.getElementById('ddlEmpNo');
                for (var i = 0; i < list.length; i++) ddl.add(new Option(list[i].EMPNO + ' ' + list[i].EMPNAME, list[i].EMPNO, false, list[i].isSelected));
                ddl.onchange = loadHistory;
                if (ddl.value) loadHistory();
            });
        };
    </script>
</body>
</html>
