namespace Ms;

/// <summary>
/// 文件长度单位
/// </summary>
public enum FileSizeUnit
{
    B,
    KB,
    MB,
    GB,
    TB
}
