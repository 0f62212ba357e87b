<%@ Page Language="C#" Inherits="BrineVik_Setup_GstAjaxnewUser" %>
<!DOCTYPE html>
<html>
<head><title>Setup_GstAjaxnewUser</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
