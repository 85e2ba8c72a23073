namespace P2EDEVMODELib
{

    // Event sink helper class for _DP2EDEVMODEEvents

    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DP2EDEVMODEEvents_SinkHelper : _DP2EDEVMODEEvents
    {
        public int m_dwCookie;

        internal _DP2EDEVMODEEvents_SinkHelper()
        {
            // Zero means no cookie has been assigned yet.
            m_dwCookie = 0;
        }
    }

    internal sealed partial class _DP2EDEVMODEEvents_EventProvider : _DP2EDEVMODEEvents_Event, System.IDisposable
    {
        // Use this class to hook connection points that are exported from COM objects.

        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint = null;

        private void Init()
        {
            // Locate the connection point in the connection point container.
            // This class does not offer any means to control or respond to the various
            // errors that could occur during the location of the connection point.
            // Exceptions are created by the runtime if any of the interface calls used
            // in the implementation fail with a failure HRESULT.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pTempConnectionPoint = null;
            System.Guid TempGUID;
            // The byte-array Guid constructor needs exactly 16 bytes and reads the first three
            // fields little-endian.
            TempGUID = new System.Guid(new byte[]
                                           {0x86, 0x48, 0x2A, 0xE9, 0xD3, 0xE5, 0x43, 0x4D, 0xB7, 0x31, 0xFD, 0xA0,
                                            0xF8, 0x3E, 0xA4, 0xDD});
            m_ConnectionPointContainer.FindConnectionPoint(ref TempGUID, out pTempConnectionPoint);
            m_ConnectionPoint = pTempConnectionPoint; // Store the cast values.
            // This is created only after the lookup succeeds, so a failed FindConnectionPoint
            // leaves both fields null.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// The cast throws InvalidCastException when the container lacks IConnectionPointContainer.
        /// Init is not run here, so the connection point stays null until it is.
        /// </summary>
        public _DP2EDEVMODEEvents_EventProvider(object container)
        {
            // Get the IConnectionPointContainer pointer from the supplied value.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
        }

        public void Dispose()
        {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
