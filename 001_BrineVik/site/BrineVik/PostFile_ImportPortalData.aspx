<%@ Page Language="C#" Inherits="BrineVik_PostFile_ImportPortalData" %>
<!DOCTYPE html>
<html>
<head><title>PostFile_ImportPortalData</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
