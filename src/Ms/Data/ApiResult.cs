namespace Ms.Data;

/// <summary>
/// 接口返回结果
/// </summary>
public class ApiResult
{
    public ApiResult(bool success, string? message = null)
    {
        Success = success;
        Message = message;
    }

    /// <summary>
    /// 是否成功
    /// </summary>
    public bool Success { get; }

    /// <summary>
    /// 消息
    /// </summary>
    public string? Message { get; }

    /// <summary>
    /// 失败的结果
    /// </summary>
    public static ApiResult Failed { get; } = new ApiResult(false, "操作失败");

    /// <summary>
    /// 由异常得到的失败结果，消息为异常的消息
    /// </summary>
    public static ApiResult<T> Exception<T>(Exception exception) => new ApiResult<T>(false, exception.Message);
}

/// <summary>
/// 带数据的接口返回结果
/// </summary>
public class ApiResult<T> : ApiResult
{
    public ApiResult(bool success, string? message = null, T? data = default) : base(success, message)
    {
        Data = data;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public T? Data { get; }
}
