<%@ Page Language="C#" Inherits="BrineVik_MRL_EditDocAjaxPage1" %>
<!DOCTYPE html>
<html>
<head><title>MRL_EditDocAjaxPage1</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
