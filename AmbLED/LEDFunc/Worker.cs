/*
 * Loops on the caller's thread while App.bRollingColor is true, waiting the interval that
 * App.Intev_idx picks and then raising NotifyChgIntevEvent.
 */
using System.Threading;

namespace AmbLED.LEDFunc
{
    public delegate void ChgIntervalDelegate(object sender);

    /// <summary>Software colour rolling: raises NotifyChgIntevEvent once every colour-change interval.</summary>
    public class Worker
    {
        public event ChgIntervalDelegate NotifyChgIntevEvent;

        public void DoWork()
        {
            while (App.bRollingColor)
            {
                // The wait comes first, so the first event follows one full interval; the index is
                // read again on each pass.
                Thread.Sleep(MainWindow.timeInterval2[App.Intev_idx]);
                NotifyChgIntevEvent?.Invoke(this);
            }
        }
    }
}
