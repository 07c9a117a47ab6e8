<%@ Application Inherits="Howdy.MvcApplication" Language="C#" %>
