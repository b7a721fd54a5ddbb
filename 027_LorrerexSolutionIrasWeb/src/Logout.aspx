<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Logout.aspx.cs" Inherits="Lorrerex.Solution.Iras.Web.Logout" %>
