namespace Ms.Logging;
//
// Summary:
//     Log 管理接口
public interface ILogManager
{
    /// <summary>
    /// Exposes the factory, so callers can create named loggers beyond the default Log.
    /// </summary>
    ILogFactory LogFactory { get; }
    ILog Log { get; }
}
