<%@ Page Language="C#" Inherits="BrineVik_masterDtl_recsupDtlAjax" %>
<!DOCTYPE html>
<html>
<head><title>masterDtl_recsupDtlAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
