using System;

namespace Ms;

/// <summary>
///     系统异常
/// </summary>
public class HnException : Exception
{
    /// <summary>
    /// This field is set by two constructors but read nowhere in the shown code. RecordLog holds
    /// the public flag.
    /// </summary>
    private bool record;

    /// <summary>
    ///     实例化
    /// </summary>
    /// <param name="message">异常信息</param>
    /// <param name="innerException">内部异常</param>
    public HnException(string message, Exception innerException = null)
        : base(message, innerException)
    {
        // RecordLog stays false here, so these exceptions are not marked for logging.
        record = false;
    }

    /// <summary>
    ///     实例化
    /// </summary>
    /// <param name="message">异常信息</param>
    /// <param name="record">是否记录到日志中</param>
    /// <param name="innerException">内部异常</param>
    public HnException(string message, bool record, Exception innerException = null)
        : base(message, innerException)
    {
        // This overload sets both the private field and RecordLog.
        this.record = record;
        RecordLog = record;
    }

    /// <summary>
    ///     实例化
    /// </summary>
    /// <param name="message">异常信息</param>
    /// <param name="record">是否记录到日志中</param>
    /// <param name="code">异常编号</param>
    /// <param name="viewDetail">是否查看详细错误</param>
    /// <param name="desc">异常描述</param>
    public HnException(string message, bool record, int code = 0, bool viewDetail = false, string desc = null)
        : base(message)
    {
        ExceptionCode = code;
        ViewDetail = viewDetail;
        ExceptionDesc = desc;
        RecordLog = record;
    }
    
    /// <summary>
    /// This defaults to 0 unless the code overload sets it.
    /// </summary>
    public int ExceptionCode { get; set; }

    /// <summary>
    ///     是否记录到日志
    /// </summary>
    public bool RecordLog { get; set; }
    
    /// <summary>是否查看详细错误，true则在页面上返回详细错误信息，适合开发版使用，发布版则无需启用，否则自能暴露项目信息，易被攻击</summary>
    public bool ViewDetail { get; set; }
    
    /// <summary>异常code对应的描述信息</summary>
    public string ExceptionDesc { get; set; }
}
