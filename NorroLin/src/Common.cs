#region 사용네임 스페이스

using System.Collections.Generic;
using System.IO;
using System.Reflection;

#endregion

namespace NorroLin
{
    #region 공용 클래스(Common)

    /// <summary>
    /// 공용 클래스
    /// Common Using Class
    /// 용도: 자주 사용되는 기능을 캡슐화 하여 제공함.
    /// </summary>
    public class Common
    {
        static private List<FileInfo> m_lstFileInfo;
        /// <summary>
        /// 생성자
        /// </summary>
        public Common()
        {
        }

        protected void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// 현재 실행파일의 경로를 반환한다.
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyPath()
        {
            return Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

        /// <summary>
        /// 디렉토리 내의 파일들을 모두 리스트로 돌려준다.
        /// </summary>
        /// <param name="pstrFolderPath"></param>
        /// <returns></returns>
        public static List<FileInfo> IterateDirectoryRecursive(string pstrFolderPath)
        {
            // Every call starts a fresh list, so results from an earlier folder never mix in. The
            // field is static and shared, so a second call would replace it.
            m_lstFileInfo = new List<FileInfo>();

            // A missing folder throws instead of giving an empty list. An existing empty folder
            // gives an empty list.
            if (!Directory.Exists(pstrFolderPath))
            {
                throw new DirectoryNotFoundException();
            }

            DirectoryInfo oDirInfo = new DirectoryInfo(pstrFolderPath);
            IterateRecursive(oDirInfo);
            return m_lstFileInfo;
        }

        private static void IterateRecursive(DirectoryInfo pDirInfo)
        {
            // Iterate through each subdirectory.
            DirectoryInfo[] aDirInfos = pDirInfo.GetDirectories();
            // Subfolders are walked before this folder's files are added, so files from deeper
            // levels come before files at this level in the result.
            foreach (DirectoryInfo subDir in aDirInfos)
            {
                IterateRecursive(subDir);
            }

            // Collect files in this directory.
            FileInfo[] aFileInfos = pDirInfo.GetFiles();
            foreach (FileInfo aFileInfo in aFileInfos)
            {
                m_lstFileInfo.Add(aFileInfo);
            }
        }
    }
    #endregion
}
