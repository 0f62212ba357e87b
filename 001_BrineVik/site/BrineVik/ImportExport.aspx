<%@ Page Language="C#" Inherits="BrineVik_ImportExport" %>
<!DOCTYPE html>
<html>
<head><title>ImportExport</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
