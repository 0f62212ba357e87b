<%@ Page Language="C#" Inherits="BrineVik_fileupload" %>
<!DOCTYPE html>
<html>
<head><title>fileupload</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
