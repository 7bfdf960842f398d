using System;

namespace caltevia.Common.Utility.Dev.Progress
{
    /// <summary>
    /// Busy state that controls such as BusyOverlayContentControl follow; BusyStateChanged is
    /// raised each time IsBusy takes a new value.
    /// </summary>
    public class BusyController
    {
        private bool m_isBusy;

        public event EventHandler BusyStateChanged;

        public bool IsBusy
        {
            get => m_isBusy;
            set
            {
                if (m_isBusy != value)
                {
                    m_isBusy = value;
                    BusyStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
