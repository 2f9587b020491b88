using System;

using System.Runtime.CompilerServices;

using System.Diagnostics;

namespace CompactLocker
{
	/// <summary>
	/// This class represents a process monitor that fires
	/// events when processes terminate.
	/// </summary>
	/// 
	public class ProcessMonitor
	{
        private Process m_proc;

		public ProcessMonitor(Process proc)
		{
            m_proc = proc;
		}


		/// <summary>
		/// An event that is fired when the monitored process terminates
		/// </summary>
		public event ProcessTerminateEventHandler TerminateEvent;

        // OnChange
        // Handles the firing of process termination events.
        protected virtual void OnChange(ProcessMonitorEventArgs args)
        {
            ProcessTerminateEventHandler eventHandlers;
            // Copied to a local first so an unsubscribe between the check and the call cannot null
            // it.
            eventHandlers = TerminateEvent;
            if (eventHandlers != null)
            {
                eventHandlers(this, m_proc, args);
            }
        }

        // DoChange
        // Fires the change event
        private void DoChange()
        {
            OnChange(new ProcessMonitorEventArgs());
        }

        public class ProcessMonitorEventArgs : System.EventArgs
        {
            public ProcessMonitorEventArgs()
            {
            }
        }
		
		/// <summary>
		/// Waits until the monitored process has exited, then fires
		/// the terminate event.
		/// </summary>
		public void MonitorProcess()
		{
            // Busy-waits without sleeping, blocking the calling thread until exit, then fires the
            // event exactly once.
            do{}while (!m_proc.HasExited);
                DoChange();
		}


        /// <summary>
        /// A delegate that invokes an event when a process termination is detected.
        /// </summary>
        public delegate void ProcessTerminateEventHandler(object o, Process proc, ProcessMonitorEventArgs args);
	}
}
