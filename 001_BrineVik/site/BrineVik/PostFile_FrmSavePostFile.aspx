<%@ Page Language="C#" Inherits="BrineVik_PostFile_FrmSavePostFile" %>
<!DOCTYPE html>
<html>
<head><title>PostFile_FrmSavePostFile</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
