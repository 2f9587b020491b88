using System.Resources;
using System.Reflection;

namespace CompactLocker
{
    class Resources
    {
        /// <summary>
        /// Same base name as the generated CompactLocker resource class, so both read one resource
        /// set.
        /// </summary>
        private static ResourceManager m_ResourcesManager = 
            new ResourceManager("CompactLocker.CompactLocker", Assembly.GetExecutingAssembly());
        
        /// <summary>
        /// Read-Only property that returns the global resource manager.
        /// </summary>
        public static ResourceManager GetGlobalResource
        {
            get { return m_ResourcesManager; }
        }

        /// <summary>
        /// Returns a string object linked to the specified resource element, or
        /// an empty string when the lookup throws.
        /// </summary>
        /// <param name="strResourceName">resource string name</param>
        /// <returns>string</returns>
        public static string GetString(string strResourceName)
        {
            try
            {
                // An unknown name returns null rather than throwing, so callers can still receive
                // null; only lookup exceptions become an empty string.
                return m_ResourcesManager.GetString(strResourceName);
            }
            catch
            { return ""; }
        }
    }
}
