<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiSubmissionOED_ePayroll_.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.ApiSubmissionOED" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiSubmissionOED</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnLoadCallBack" runat="server" Text="btnLoadCallBack" OnClick="btnLoadCallBack_Click" />
        <div id="fsSelection" runat="server"></div>
        txtReqName <asp:TextBox ID="txtReqName" runat="server" />
        txtReqEmail <asp:TextBox ID="txtReqEmail" runat="server" />
        <asp:Button ID="btnUpdReq" runat="server" Text="btnUpdReq" OnClick="btnUpdReq_Click" />
        <asp:Button ID="btnSaveReq" runat="server" Text="btnSaveReq" OnClick="btnSaveReq_Click" />
        <asp:Button ID="btnCancelReq" runat="server" Text="btnCancelReq" OnClick="btnCancelReq_Click" />
        <div id="Fieldset1" runat="server"></div>
        ddlCompanySelect <asp:DropDownList ID="ddlCompanySelect" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Button ID="btnGen" runat="server" Text="btnGen" OnClick="btnGen_Click" />
        <asp:Button ID="btnCorPass" runat="server" Text="btnCorPass" OnClick="btnCorPass_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hidApiRefresh" runat="server" />
    </form>
    <script type="text/javascript">
        // While the CorpPass sign-in window is open (hidApiRefresh 1), asks the page every 2 s whether the sign-in has
        // given its token (RefreshApiTokenChecker), until it has, fails or runs out of attempts.
        function pollCorpPass() {
            var flag = document.getElementById('hidApiRefresh');
            if (flag.value != '1') return;
            var x = new XMLHttpRequest();
            x.open('POST', 'ApiSubmissionOED_ePayroll_.aspx/RefreshApiTokenChecker', true);
            x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
            x.onload = function () {
                var r = JSON.parse(x.responseText).d;
                if (r == 'success' || r == '0' || r.indexOf('Error') == 0) flag.value = ''; else setTimeout(pollCorpPass, 2000);
            };
            x.send(JSON.stringify({ param: {} }));
        }
        window.onload = pollCorpPass;
    </script>
</body>
</html>
