using System;
using System.ComponentModel;
using System.Threading;

namespace Zalnodor.Utility
{
    /// <summary>
    /// A BackgroundWorker whose DoWork runs on an STA thread. Progress reports and cancellation
    /// are on by default.
    /// </summary>
    public class STABackgroundWorker : BackgroundWorker
    {
        public STABackgroundWorker()
        {
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            Exception error = null;
            Thread th = new Thread(delegate()
            {
                try
                {
                    base.OnDoWork(e);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            th.Join();
            if (error != null)
            {
                // RunWorkerCompleted receives the DoWork exception as its Error.
                throw error;
            }
        }
    }
}
