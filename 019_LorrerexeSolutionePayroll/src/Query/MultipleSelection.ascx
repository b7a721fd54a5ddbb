<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MultipleSelection.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.MultipleSelection" %>
