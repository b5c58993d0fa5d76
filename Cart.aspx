<%@ Page Language="C#" Inherits="LoadTemplate.EntrustVar" %>
<!DOCTYPE html>
<html>
<head><title><%= Eval("ParseWebName", "") %></title></head>
<body>
<h1><%= Eval("ParseWebName", "") %></h1>
<p>Site: <%= Eval("ParseWebUrl", "") %></p>
<p>Skin folder: <%= Eval("ParseSkinDir", "") %></p>
<p>Cart: <%= Eval("ParseCartProNum", "") %> items, total <%= Eval("ParseCartTotalPrice", "") %></p>
<%= Eval("ParseInterPay", "InterPay") %>
</body>
</html>
