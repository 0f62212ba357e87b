<%@ Page Language="C#" Inherits="BrineVik_PostFile_frmSaveImportData" %>
<!DOCTYPE html>
<html>
<head><title>PostFile_frmSaveImportData</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
