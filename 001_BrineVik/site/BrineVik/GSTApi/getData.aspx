<%@ Page Language="C#" Inherits="BrineVik_GSTApi_getDataEwb" %>
<!DOCTYPE html>
<html>
<head><title>GSTApi_getDataEwb</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
