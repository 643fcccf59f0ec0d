/*
 * Exception carrying an integer error code: 1 when none is given, the caller's code with the
 * two-argument constructor, and 255 when wrapping an inner exception.
 */
using System;

namespace Ms;

public class OperationException : Exception
{
    /// <summary>错误代码</summary>
    public int ErrCode { get; }

    #region ... 构造 ...

    /// <summary>错误类型</summary>
    public OperationException()
    {
        ErrCode = 1;
    }

    /// <summary>错误类型</summary>
    /// <param name="errmsg"></param>
    public OperationException(string errmsg) : base(errmsg)
    {
        ErrCode = 1;
    }

    /// <summary>错误类型，及消息内容</summary>
    /// <param name="errcode"></param>
    /// <param name="errmsg"></param>
    public OperationException(int errcode, string errmsg) : base(errmsg)
    {
        ErrCode = errcode;
    }

    /// <summary>
    /// This constructor fixes the code at 255; only the (errcode, errmsg) form lets the caller
    /// choose a code.
    /// </summary>
    public OperationException(string errmsg, Exception innerException) : base(errmsg, innerException)
    {
        ErrCode = 255;
    }

    #endregion
}
