/*
 * Lets a worker signal completion by raising ThreadDone with itself as sender; with no subscribers
 * nothing happens.
 */
using System;
using System.Windows.Forms;

namespace PrinoNix.Service
{
    class ThreadWorker
    {
        public event EventHandler ThreadDone;

        public void Done(EventArgs eventArgs)
        {
            if (ThreadDone != null)
            {
                ThreadDone(this, eventArgs);
            }
        }
    }
}
