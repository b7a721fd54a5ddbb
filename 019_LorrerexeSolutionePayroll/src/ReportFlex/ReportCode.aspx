<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportCode.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ReportCode" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ReportCode</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlTable <asp:DropDownList ID="ddlTable" runat="server" OnSelectedIndexChanged="ddlTable_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>EMP</asp:ListItem><asp:ListItem>PROS</asp:ListItem><asp:ListItem>TRX</asp:ListItem><asp:ListItem>MISC</asp:ListItem><asp:ListItem>EPMT</asp:ListItem><asp:ListItem>EMSV</asp:ListItem><asp:ListItem>ALW</asp:ListItem><asp:ListItem>FAMY</asp:ListItem><asp:ListItem>ASSET</asp:ListItem><asp:ListItem>ACCID</asp:ListItem><asp:ListItem>BENEF</asp:ListItem><asp:ListItem>INSUR</asp:ListItem><asp:ListItem>LOANS</asp:ListItem><asp:ListItem>MED</asp:ListItem><asp:ListItem>MINFO</asp:ListItem></asp:DropDownList>
        <asp:MultiView ID="MultiView1" runat="server">
            <asp:View ID="View1" runat="server"></asp:View>
            <asp:View ID="View2" runat="server"></asp:View>
        </asp:MultiView>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" OnSorting="EmpGrid_Sorting" OnPageIndexChanging="EmpGrid_PageIndexChanging" OnRowCommand="EmpGrid_RowCommand" OnSelectedIndexChanging="EmpGrid_SelectedIndexChanging">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" />
                <asp:BoundField DataField="DESCRIPTION" HeaderText="DESCRIPTION" />
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" />
                <asp:BoundField DataField="DATATYPE" HeaderText="DATATYPE" />
                <asp:BoundField DataField="ISUSING" HeaderText="ISUSING" />
                <asp:ButtonField CommandName="UseCommand" Text="Use" />
                <asp:ButtonField CommandName="NoUseCommand" Text="No Use" />
                <asp:ButtonField CommandName="DeleteCommand" Text="Delete" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblUEID" runat="server" />
        <asp:Label ID="lblUECode" runat="server" />
        <asp:Label ID="lblPage2" runat="server" />
        <asp:Label ID="lblPage" runat="server" />
        <asp:Label ID="lblPage3" runat="server" />
        <asp:Label ID="lblPage4" runat="server" />
        <asp:Label ID="lblPage5" runat="server" />
        txtEUDescr <asp:TextBox ID="txtEUDescr" runat="server" />
        txtEUHeader <asp:TextBox ID="txtEUHeader" runat="server" />
        ddlEUDataType <asp:DropDownList ID="ddlEUDataType" runat="server"><asp:ListItem Value="STRING">STRING</asp:ListItem><asp:ListItem Value="DOUBLE">DOUBLE</asp:ListItem><asp:ListItem Value="DATETIME">DATETIME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnEUpdate" runat="server" Text="btnEUpdate" OnClick="btnEmpUpdate_Click" />
        txtEACode <asp:TextBox ID="txtEACode" runat="server" />
        txtEADesc <asp:TextBox ID="txtEADesc" runat="server" />
        txtEAHeader <asp:TextBox ID="txtEAHeader" runat="server" />
        ddlEADataType <asp:DropDownList ID="ddlEADataType" runat="server"><asp:ListItem Value="STRING">STRING</asp:ListItem><asp:ListItem Value="DOUBLE">DOUBLE</asp:ListItem><asp:ListItem Value="DATETIME">DATETIME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnEAdd" runat="server" Text="btnEAdd" OnClick="btnEmpAdd_Click" />
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" OnSorting="OtherGrid_Sorting" OnPageIndexChanging="OtherGrid_PageIndexChanging" OnRowCommand="OtherGrid_RowCommand" OnSelectedIndexChanging="OtherGrid_SelectedIndexChanging">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" />
                <asp:BoundField DataField="DESCRIPTION" HeaderText="DESCRIPTION" />
                <asp:BoundField DataField="HEADER" HeaderText="HEADER" />
                <asp:BoundField DataField="DATATYPE" HeaderText="DATATYPE" />
                <asp:BoundField DataField="ISUSING" HeaderText="ISUSING" />
                <asp:ButtonField CommandName="UseCommand" Text="Use" />
                <asp:ButtonField CommandName="NoUseCommand" Text="No Use" />
                <asp:ButtonField CommandName="DeleteCommand" Text="Delete" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblUTID" runat="server" />
        <asp:Label ID="lblUTCode" runat="server" />
        txtTUDescr <asp:TextBox ID="txtTUDescr" runat="server" />
        txtTUHeader <asp:TextBox ID="txtTUHeader" runat="server" />
        ddlTUDataType <asp:DropDownList ID="ddlTUDataType" runat="server"><asp:ListItem Value="STRING">STRING</asp:ListItem><asp:ListItem Value="DOUBLE">DOUBLE</asp:ListItem><asp:ListItem Value="DATETIME">DATETIME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnTUpdate" runat="server" Text="btnTUpdate" OnClick="btnOtherCodeUpdate_Click" />
        txtTACode <asp:TextBox ID="txtTACode" runat="server" />
        txtTADescr <asp:TextBox ID="txtTADescr" runat="server" />
        txtTAHeader <asp:TextBox ID="txtTAHeader" runat="server" />
        ddlTADataType <asp:DropDownList ID="ddlTADataType" runat="server"><asp:ListItem Value="STRING">STRING</asp:ListItem><asp:ListItem Value="DOUBLE">DOUBLE</asp:ListItem><asp:ListItem Value="DATETIME">DATETIME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnTAdd" runat="server" Text="btnTAdd" OnClick="btnOtherCodeAdd_Click" />
    </form>
</body>
</html>
