/*
 * Supplies loggers: a default one, or one per name or type.
 */
namespace Ms.Logging;
//
// Summary:
//     LOG 记录工厂接口
public interface ILogFactory
{
    ILog Log { get; }
    ILog GetLog(string name);
    ILog GetLog(Type type);
    ILog GetLog<T>();
}
