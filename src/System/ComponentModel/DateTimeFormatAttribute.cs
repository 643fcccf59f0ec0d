using Ms;
using Ms.Extensions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace System.ComponentModel;

/// <summary>
/// DateTime输出格式配置
/// </summary>
/// <param name="format"></param>
public class DateTimeFormatAttribute(string format = "yyyy-MM-dd HH:mm:ss") : Attribute
{
    /// <summary>
    /// 获取格式化
    /// </summary>
    public string Format { get; } = format ?? "yyyy-MM-dd HH:mm:ss";
}

/// <summary>
/// 时间
/// <br/>{"CreateTime":"12:05:00"}
/// </summary>
public class TimeFormatAttribute() : DateTimeFormatAttribute("HH:mm:ss")
{
    
}
