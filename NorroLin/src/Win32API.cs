#region 사용네임 스페이스

using System.Runtime.InteropServices;

#endregion

namespace NorroLin
{
    #region SYSTEMTIME 구조체(SYSTEMTIME)
    /// <summary>
    /// SYSTEMTIME 구조체
    /// </summary>
    public struct SYSTEMTIME
    {
        /// <summary>
        /// Keep the fields in this order and all as ushort. The struct is passed by ref to native
        /// calls that expect the Win32 SYSTEMTIME layout of eight 16-bit values, so reordering or
        /// retyping a field corrupts the data. GetSystemTime fills it in UTC, not local time.
        /// </summary>
        public ushort wYear;         //연도.
        /// <summary>
        /// Runs from 1 for January to 12.
        /// </summary>
        public ushort wMonth;        //월.
        /// <summary>
        /// Runs from 0 for Sunday to 6 for Saturday.
        /// </summary>
        public ushort wDayOfWeek;    //요일 wdDaysOfWeek.
        /// <summary>
        /// Day of the month, starting at 1.
        /// </summary>
        public ushort wDay;          //일.
        /// <summary>
        /// 24-hour form, 0 to 23.
        /// </summary>
        public ushort wHour;         //시간.
        /// <summary>
        /// 0 to 59.
        /// </summary>
        public ushort wMinute;       //분.
        public ushort wSecond;       //초.
        /// <summary>
        /// 0 to 999.
        /// </summary>
        public ushort wMilliseconds; //천분의 1초 단위(1/1000초).
    }
    #endregion

    #region Win32API 클래스(Win32API)

    /// <summary>
    /// coredll.dll을 사용하여나 Win32 API Function을 사용하기 위한 Win32API 를 중심으로한 클래스
    /// 한글 깨짐이 있으니 주의요함
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// GetSystemTime -Retrieves the current system date and time. The system time is expressed in 
        ///  Coordinated Universal Time (UTC). To retrieve the current system date and time in local time, 
        /// use the GetLocalTime function. 
        /// Parameters
        /// lpSystemTime 
        /// [out] Pointer to a SYSTEMTIME structure to receive the current system date and time. 
        /// Return Values 
        /// This function does not return a value. 
        /// I&rsquo;m using just to initialize the SYSTEMTIME 
        /// </summary>
        /// <param name="lpSystemTime"> Pointer to a SYSTEMTIME structure to receive the current system date and time</param>
        /// 
        [DllImport("coredll.dll")]
        public extern static void GetSystemTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// SystemTimeToVariantTime -Converts the time in a SYSTEMTIME structure into the semantic time
        /// in a VARIANT data type. 
        /// Syntax
        /// int SystemTimeToVariantTime (LPSYSTEMTIME lpSystemTime, double *pvtime); 
        /// Parameters 
        /// lpSystemTime [in] Pointer to a SYSTEMTIME structure. If the wMilliseconds member of the structure is not set to a valid value, this structure is updated with the computed value. 
        /// pvtime [out] Pointer to a variable of type double, which represents a VARIANT* data type. 
        /// Return Values TRUE if the operation succeeds, or FALSE otherwise.  
        /// I&rsquo;m just using for test to converting SYSTEMTIME type to DOUBLE type for comparing two time - like difftime 
        /// </summary>
        /// <param name="lpSystemTime"></param>
        /// <param name="pvtime"></param>
        /// <returns></returns>
        [DllImport("oleaut32.dll")]
        public extern static int SystemTimeToVariantTime(ref SYSTEMTIME lpSystemTime, ref double pvtime);

        /// <summary>
        /// VariantTimeToSystemTime -Converts the semantic time of a VARIANT data type into the time in a SYSTEMTIME structure. 
        ///  Syntax 
        /// int VariantTimeToSystemTime (double vtime,
        /// LPSYSTEMTIME lpSystemTime );
        /// Parameters
        /// vtime [in] Variant time to be converted. 
        /// lpSystemTime [out] Pointer to a SYSTEMTIME structure that receives the converted time. 
        /// Return Values TRUE if the operation succeeds, or FALSE otherwise.
        /// I&rsquo;m just using for test to converting DOUBLE type to SYSTEMTIME type for printing the result - like difftime 
        /// </summary>
        /// <param name="pvtime"> Variant time to be converted</param>
        /// <param name="lpSystemTime">Pointer to a SYSTEMTIME structure that receives the converted time</param>
        /// <returns></returns>
        [DllImport("oleaut32.dll")]
        public extern static int VariantTimeToSystemTime(double pvtime, ref SYSTEMTIME lpSystemTime);
    }
    #endregion
}
