<%@ Page Language="C#" Inherits="BrineVik_masterDtl_recsupgstverifyAjax" %>
<!DOCTYPE html>
<html>
<head><title>masterDtl_recsupgstverifyAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
