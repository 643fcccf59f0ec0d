namespace Ms;

public static class UrlHelper
{
    /// <summary>
    /// 获取主机域名的第一段（至少三段时），如 develop 开头的主机名截取 develop
    /// </summary>
    /// <param name="host">主机域名</param>
    public static string GetUrlDomainName(string host)
    {
        // Consecutive dots produce no empty segment, so "a..b.c" still counts as three parts.
        string[] strs = ["."];
        var result = host.Split(strs, StringSplitOptions.RemoveEmptyEntries);
        // Two or fewer segments return null, for example "example.com"; with three or more,
        // "Dev.example.com" gives "dev".
        return result.Length >= 3 ? result[0].ToLower() : null;
    }
}
