<%@ WebService Language="C#" Class="ElveZa.TUVService" %>
