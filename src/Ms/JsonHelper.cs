using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Text;

namespace Ms;

public static class JsonHelper
{
    /// <summary>
    /// The static constructor runs once, before first use of any member, and installs this class's
    /// settings as the process-wide Newtonsoft default.
    /// </summary>
    static JsonHelper()
    {
        _settings = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss",
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        // A method group is assigned, so DefaultSettings is read again on every JsonConvert call
        // rather than captured once here.
        JsonConvert.DefaultSettings = Settings;
    }

    private static JsonSerializerSettings _settings;

    /// <summary>设置修改配置的调用，不是异步上下文的安全方法（修改前获取旧的）</summary>
    public static Func<JsonSerializerSettings> DefaultSettings { get; set; }

    /// <summary>
    /// A non-null DefaultSettings replaces the built-in settings entirely; the two are not merged.
    /// </summary>
    private static JsonSerializerSettings Settings()
    {
        if (DefaultSettings != null) return DefaultSettings();
        return _settings;
    }

    #region 序列化

    /// <summary>将指定的对象序列化成 JSON 数据</summary>
    /// <param name="value">要被序列化的对象</param>
    /// <returns>包含对象的 JSON 数据的字符串</returns>
    public static string Serialize(object value)
    {
        // Serialization goes through JsonConvert.DefaultSettings, so output uses camelCase names
        // and the "yyyy-MM-dd HH:mm:ss" date format unless DefaultSettings is replaced.
        return JsonConvert.SerializeObject(value);
    }

    public static byte[] Serialize(object value, Encoding encoding)
    {
        var str = Serialize(value);
        return encoding.GetBytes(str);
    }

    #endregion

    #region 反序列化

    /// <summary>将指定的 JSON 数据反序列化成指定的类</summary>
    /// <param name="value">需要进行反序列化的 JSON 数据</param>
    /// <param name="type">用于指定要反序列化成的类型</param>
    /// <returns>转换后的对象</returns>
    public static object Deserialize(string value, Type type)
    {
        // Null and "" both give null without calling the parser.
        if (string.IsNullOrEmpty(value)) return null;

        return JsonConvert.DeserializeObject(value, type);
    }

    /// <summary>将指定的 JSON 数据反序列化成指定的类</summary>
    /// <typeparam name="T">转换成的类型</typeparam>
    /// <param name="value">需要进行反序列化的 JSON 数据</param>
    /// <returns>转换后的类型实例</returns>
    public static T Deserialize<T>(string value)
    {
        // Null and "" give default(T), for example 0 for int and null for reference types.
        if (string.IsNullOrEmpty(value)) return default;

        return JsonConvert.DeserializeObject<T>(value);
    }

    /// <summary>将指定的 JSON 数据反序列化成指定的类</summary>
    /// <param name="value">需要进行反序列化的 JSON 数据</param>
    /// <param name="type">用于指定要反序列化成的类型</param>
    /// <returns>转换后的对象</returns>
    public static object Deserialize(byte[] value, Encoding encoding, Type type)
    {
        return Deserialize(encoding.GetString(value), type);
    }

    /// <summary>将指定的 JSON 数据反序列化成指定的类</summary>
    /// <typeparam name="T">转换成的类型</typeparam>
    /// <param name="value">需要进行反序列化的 JSON 数据</param>
    /// <returns>转换后的类型实例</returns>
    public static T Deserialize<T>(byte[] value, Encoding encoding)
    {
        // The bytes are decoded first, so an empty array becomes "" and yields default(T).
        return Deserialize<T>(encoding.GetString(value));
    }

    #endregion
}
