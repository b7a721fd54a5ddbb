<%@ WebHandler Language="C#" CodeBehind="UploadPhoto.ashx.cs" Class="Lorrerex.eSolution.ePayroll.Handler.UploadPhoto" %>
