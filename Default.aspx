<%@ Page Language="C#" Inherits="LoadTemplate.InvokeVar" %>
<!DOCTYPE html>
<html>
<head><title><%= InvokeMethod("ParseWebName", "WebName") %></title></head>
<body>
<h1><%= InvokeMethod("ParseWebName", "WebName") %></h1>
<p>Site: <%= InvokeMethod("ParseWebUrl", "WebUrl") %></p>
<p>Skin folder: <%= InvokeMethod("ParseSkinDir", "SkinDir") %></p>
<p>Cart: <%= InvokeMethod("ParseCartProNum", "CartProNum items") %>, total <%= InvokeMethod("ParseCartTotalPrice", "CartTotalPrice") %></p>
</body>
</html>
