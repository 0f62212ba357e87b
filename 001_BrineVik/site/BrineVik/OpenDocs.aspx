<%@ Page Language="C#" Inherits="BrineVik_OpenDocs" %>
<!DOCTYPE html>
<html>
<head><title>OpenDocs</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
