using System;
using System.IO;

using System.Runtime.CompilerServices;

namespace CompactLocker
{
	/// <summary>
	/// This class represents a file system monitor that fires
	/// events when files modifications occur.
	/// </summary>
	/// 
	public class FileSystemMonitor
	{
        private string m_strPath;
        private FileInfo fi;
        private FileInfo m_MonitoredFile;

		public FileSystemMonitor(string p_strPath)
		{
			m_strPath=p_strPath;
            // This FileInfo is the baseline for MonitorFiles and is what handlers receive.
            m_MonitoredFile = new FileInfo(p_strPath);
		}


		/// <summary>
		/// An event that is fired when a file is modified on the FileSystem
		/// </summary>
		public event FileSystemChangeEventHandler ChangeEvent;

        // OnChange
        // Handles the firing of FileSystem events.
        protected virtual void OnChange(FileSystemMonitorEventArgs args)
        {
            FileSystemChangeEventHandler eventHandlers;
            // Copied to a local first so an unsubscribe between the check and the call cannot null
            // it.
            eventHandlers = ChangeEvent;
            if (eventHandlers != null)
            {
                eventHandlers(this, m_MonitoredFile, args);
            }
        }

        // DoChange
        // Fires the change event
        private void DoChange()
        {
            OnChange(new FileSystemMonitorEventArgs());
        }

        public class FileSystemMonitorEventArgs : System.EventArgs
        {
            public FileSystemMonitorEventArgs()
            {
            }
        }
		
		/// <summary>
		/// If you are using a notepad like application, your application may
		/// call this function to monitor for changes when the app is saving.
		/// </summary>
		public void MonitorFiles()
		{
			// Never returns and never sleeps, so it blocks whichever thread calls it.
			while(true)
			{
                // A new FileInfo each pass rereads the file's times. FileInfo caches them after
                // first access, so m_MonitoredFile is refreshed on a change: the baseline moves
                // to the new time and each change is reported once.
                FileInfo fiTemp = new FileInfo(m_MonitoredFile.FullName);
				if(fiTemp.LastWriteTime != m_MonitoredFile.LastWriteTime)
				{
                    m_MonitoredFile.Refresh();
					OnChange(new FileSystemMonitorEventArgs());
				}
			}			
		}

        /// <summary>
        /// Sets and gets the path of the folder to be monitored for change events.
        /// </summary>
        /// <value></value>
        public string Path
        {
            get { return m_strPath; }
            // The monitored file follows the path, so MonitorFiles watches the new one.
            set { m_strPath = value; m_MonitoredFile = new FileInfo(value); }
        }

        /// <summary>
        /// A delegate that invokes an event when a file change is detected.
        /// </summary>
        public delegate void FileSystemChangeEventHandler(object o, FileInfo MonitoreFile, FileSystemMonitorEventArgs args);
	}
}
