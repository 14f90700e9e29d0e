/*
 * Exception that carries a string error code beside its message; Program prints both when startup
 * fails.
 */
using System;

namespace BRATALOR.SystemBase
{
    /// <summary>
    /// 系统异常，ErrorCode保存错误编码
    /// </summary>
    public class XFException : Exception
    {
        public readonly string ErrorCode;

        public XFException(string errorCode, string message) : base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
}
