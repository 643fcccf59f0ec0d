using System;

namespace Ms;

/// <summary>
///     静态服务定位器，只有启动和初始时使用
///     尽量启用依赖注入
/// </summary>
public static class ServiceLocator
{
    /// <summary>静态服务定位器</summary>
    public static IServiceProvider Instance { get; set; }
}
