<%@ Page Language="C#" Inherits="BrineVik.BrineVik_PreLoadPG" %>
<!DOCTYPE html>
<html>
<head><title>PreLoadPG</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
