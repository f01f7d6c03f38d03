<%@ Page Language="C#" Inherits="GetCityIP.GetIP.Default" %>
<html>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
