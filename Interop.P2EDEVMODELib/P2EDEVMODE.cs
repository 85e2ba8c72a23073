namespace P2EDEVMODELib
{
    // The P2EDEVMODE control's interface: a printer's DEVMODE, held by handle.
    // Load and Save return 0 on failure.
    public interface P2EDEVMODE
    {
        int LoadBlackIceDEVMODE(string printerName);
        int SaveBlackIceDEVMODE(string printerName, int handle);
        void ReleaseBlackIceDEVMODE(int handle);
        int GetFileFormat(int handle);
        void SetFileFormat(int fileFormat, int handle);
        int GetColorDepth(int handle);
        void SetColorDepth(int colorDepth, int handle);
        int IsStartApplicationEnabled(int handle);
        void EnableStartApplication(int handle);
        void DisableStartApplication(int handle);
    }

    // The control's event interface; it raises no events.
    public interface _DP2EDEVMODEEvents
    {
    }

    [System.Runtime.InteropServices.ComEventInterface(typeof(_DP2EDEVMODEEvents), typeof(_DP2EDEVMODEEvents_EventProvider))]
    public interface _DP2EDEVMODEEvents_Event
    {
    }

    internal sealed partial class _DP2EDEVMODEEvents_EventProvider
    {
        // Unadvise every sink from the connection point and let go of it.
        private void Cleanup()
        {
            // Locking on the provider serialises this with any other code that locks the same
            // object, so the sink list doesn't change while it is being unadvised.
            lock (this)
            {
                // A null connection point means there is nothing to undo, so calling Cleanup again
                // does nothing.
                if (m_ConnectionPoint != null)
                {
                    foreach (_DP2EDEVMODEEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    m_aEventSinkHelpers.Clear();
                    // The list is cleared and the point dropped only after every Unadvise, so a
                    // second Cleanup takes the null branch.
                    m_ConnectionPoint = null;
                }
            }
        }
    }
}
