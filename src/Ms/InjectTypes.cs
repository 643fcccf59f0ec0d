namespace Ms;

/// <summary>
/// 注入的生命周期
/// </summary>
public enum InjectTypes
{
    Transient,
    Scoped,
    Singleton
}
