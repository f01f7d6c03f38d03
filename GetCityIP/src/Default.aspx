<%@ Page Language="C#" Inherits="GetCityIP._Default" %>
