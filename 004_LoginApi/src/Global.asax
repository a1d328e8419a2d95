<%@ Application Inherits="LoginApi.WebApiApplication" Language="C#" %>
