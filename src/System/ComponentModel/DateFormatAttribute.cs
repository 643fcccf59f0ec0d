using Microsoft.Extensions.DependencyInjection;
using Ms;
using Ms.Extensions;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace System.ComponentModel;

/// <summary>
/// 日期输出格式配置
/// <br/>格式为 yyyy-MM-dd
/// </summary>
public class DateFormatAttribute() : DateTimeFormatAttribute("yyyy-MM-dd")
{
    
}
