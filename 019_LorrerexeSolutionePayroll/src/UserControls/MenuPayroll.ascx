<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="../MenuPayroll.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.MenuPayroll" %>
