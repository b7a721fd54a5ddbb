<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Logout.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Logout" %>
