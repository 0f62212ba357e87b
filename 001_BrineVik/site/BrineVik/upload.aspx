<%@ Page Language="C#" Inherits="BrineVik_upload" %>
<!DOCTYPE html>
<html>
<head><title>upload</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
