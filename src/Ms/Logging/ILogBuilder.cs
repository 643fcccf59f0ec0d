/*
 * Carries the service collection on which AddLog registered the manager.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Logging;
//
// Summary:
//     日志构建器接口
public interface ILogBuilder
{
    IServiceCollection Services { get; }
}
