#region 사용네임 스페이스

using System;

#endregion

namespace NorroLin
{
    #region 로드  클래스(BaseException)

    /// <summary>
    /// 기본예외 클래스
    /// </summary>
    public class BaseException : Exception
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="message"></param>
        public BaseException(string message) : base(message) { }
    }

    #endregion
}
