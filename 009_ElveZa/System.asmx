<%@ WebService Language="C#" Class="ElveZa.SystemService" %>
