/*
 * Runs each monitor on its own thread, then changes the watched file or lets the watched process
 * end. It checks how many events were raised and which file or process they carried.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Xunit;

namespace CompactLocker.Tests
{
    public class MonitorTests
    {
        [Fact]
        public void OneWriteIsReportedOnceAndALaterWriteAgain()
        {
            string strFile = Env.Write(Env.Reset(), "viewed.txt", "v1");
            DateTime dtStart = File.GetLastWriteTime(strFile);
            FileSystemMonitor monitor = new FileSystemMonitor(strFile);
            int nChanges = 0;
            // The count is shared with the monitoring thread, so it is raised with Interlocked.
            monitor.ChangeEvent += delegate { Interlocked.Increment(ref nChanges); };
            Thread thread = new Thread(monitor.MonitorFiles);
            thread.IsBackground = true;
            thread.Start();
            try
            {
                // This pause lets the monitor start before the write time moves; the later pauses
                // give it time to report.
                Thread.Sleep(300);
                File.SetLastWriteTime(strFile, dtStart.AddSeconds(5));
                Thread.Sleep(500);
                // One changed write time yields exactly one event, and a further change yields a
                // second.
                Assert.Equal(1, nChanges);

                File.SetLastWriteTime(strFile, dtStart.AddSeconds(10));
                Thread.Sleep(500);
                Assert.Equal(2, nChanges);
            }
            finally
            {
                // Abort sits in finally so the monitor thread ends even when an assertion fails.
                thread.Abort();
            }

            // A path set before monitoring is the file watched.
            string strOther = Env.Write(Path.GetDirectoryName(strFile), "other.txt", "o1");
            monitor = new FileSystemMonitor(strFile);
            monitor.Path = strOther;
            FileInfo changed = null;
            monitor.ChangeEvent += delegate(object o, FileInfo f, FileSystemMonitor.FileSystemMonitorEventArgs e) { changed = f; };
            thread = new Thread(monitor.MonitorFiles);
            thread.IsBackground = true;
            thread.Start();
            Thread.Sleep(300);
            File.SetLastWriteTime(strOther, dtStart.AddSeconds(5));
            Thread.Sleep(500);
            thread.Abort();
            // The FileInfo handed to the handler is the file set through Path, not the one given
            // to the constructor.
            Assert.Equal(strOther, changed.FullName);
        }

        [Fact]
        public void TerminateIsReportedOnceWhenTheProcessEnds()
        {
            // A short external sleep gives a process that ends by itself.
            Process proc = Process.Start(new ProcessStartInfo("sleep", "0.3") { UseShellExecute = false });
            ProcessMonitor monitor = new ProcessMonitor(proc);
            int nEnds = 0;
            Process reported = null;
            monitor.TerminateEvent += delegate(object o, Process p, ProcessMonitor.ProcessMonitorEventArgs e) { nEnds++; reported = p; };
            Thread thread = new Thread(monitor.MonitorProcess);
            thread.Start();
            // MonitorProcess returns once the process has exited, and the join allows ten seconds
            // for that.
            Assert.True(thread.Join(10000));
            Assert.Equal(1, nEnds);
            // The event is raised once and hands back the same Process object that was monitored.
            Assert.Same(proc, reported);
            Assert.True(proc.HasExited);
        }
    }
}
