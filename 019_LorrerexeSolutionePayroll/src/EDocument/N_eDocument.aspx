<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_eDocument.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EDocument.N_eDocument" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_eDocument</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="css3menu1" runat="server"></div>
        <a id="linkEDocument" runat="server" href="N_eDocument.aspx">linkEDocument</a>
        <a id="linkEDocumentMassUpload" runat="server" href="../Utility/N_eDocumentMassUpload.aspx">linkEDocumentMassUpload</a>
        <input type="hidden" id="messsage_type" runat="server" />
        <input type="hidden" id="hidFlag" runat="server" />
        <input type="hidden" id="hidFlagShowDropdown" runat="server" />
        <asp:HiddenField ID="hfFieldID" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnDownload" runat="server" Text="btnDownload" OnClick="btnDownload_Click1" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        txtsrno <asp:TextBox ID="txtsrno" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <cdd:ePayrollDropDown ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></cdd:ePayrollDropDown>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <asp:HiddenField ID="hfEmployeeID" runat="server" />
        <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:HiddenField ID="hfEmployeeName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:Label ID="lblEmployee_Size" runat="server" />
        <asp:Label ID="lblTotalHeadCount" runat="server" />
        hiddenEmpNo <input type="text" id="hiddenEmpNo" runat="server" />
        <asp:Label ID="lblTlePersonalDetail" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
        <asp:Label ID="lblDetailMessage" runat="server" />
        fuLoadData <asp:FileUpload ID="fuLoadData" runat="server" />
        <asp:Button ID="btnUpdate" runat="server" Text="btnUpdate" OnClick="btnUpdate_Click" />
        <asp:Label ID="lblSupported" runat="server" />
        <asp:CheckBox ID="chkUploadAzure" runat="server" Text="chkUploadAzure" />
        <asp:Label ID="lblMaxSize" runat="server" />
        <asp:HiddenField ID="hfFileSize" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:CheckBox ID="chkCheckDelete" runat="server" Text="chkCheckDelete" />
        <asp:Button ID="BtnDeleteChk" runat="server" Text="BtnDeleteChk" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:Button ID="Button1" runat="server" Text="Button1" />
        <asp:GridView ID="gvDocument" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkDelete" runat="server" /><asp:HiddenField ID="IHiddenFileID" runat="server" Value='<%# Eval("FILEID") %>' /><asp:CheckBox ID="chkDownload" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Label ID="lblTotalSize" runat="server" />
    </form>
</body>
</html>
