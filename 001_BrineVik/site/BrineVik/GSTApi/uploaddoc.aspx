<%@ Page Language="C#" Inherits="BrineVik_GSTApi_uploaddoc" %>
<!DOCTYPE html>
<html>
<head><title>GSTApi_uploaddoc</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
