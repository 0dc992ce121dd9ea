/*
 * Bridges events from a COM object to .NET delegates through the COM connection-point mechanism.
 * The provider wraps the object's IConnectionPointContainer and, on the first handler added, finds
 * the connection point for the event interface identified by __EpsonFPControl's GUID. Each added
 * handler gets its own sink helper, registered with Advise and kept in a list with its cookie. COM
 * calls the sink's FPError, which forwards to that handler. Removing a handler unadvises its sink,
 * and removing the last one releases the connection point so a later add starts over.
 */
namespace EpsonFP2
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed partial class __EpsonFPControl_SinkHelper
    {
        /// <summary>
        /// Called by COM through the connection point; the arguments are passed by ref to the
        /// handler, so values it writes flow back to the caller, and nothing happens when no
        /// delegate is set.
        /// </summary>
        public void FPError(ref short a, ref int b)
        {
            if (this.m_FPErrorDelegate != null)
            {
                this.m_FPErrorDelegate(ref a, ref b);
            }
        }

        internal __EpsonFPControl_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_FPErrorDelegate = null;
        }
    }

    internal sealed partial class __EpsonFPControl_EventProvider : IDisposable
    {
        /// <summary>
        /// Runs lazily from add_FPError whenever m_ConnectionPoint is null, including after the
        /// last handler was removed, and starts a fresh helper list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint point;
            Guid guid = typeof(__EpsonFPControl).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out point);
            this.m_ConnectionPoint = point;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_FPError(__EpsonFPControl_FPErrorEventHandler A_0)
        {
            // Locking on the provider serializes add and remove, so Init, Advise and list changes
            // never interleave.
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                __EpsonFPControl_SinkHelper helper = new __EpsonFPControl_SinkHelper();
                // Advise writes the cookie straight into the helper's field; Unadvise needs that
                // cookie later.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_FPErrorDelegate = A_0;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_FPError(__EpsonFPControl_FPErrorEventHandler A_0)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    // Only the first matching helper is removed, so a handler added twice needs
                    // two removals.
                    for (int i = 0; i < count; i++)
                    {
                        __EpsonFPControl_SinkHelper helper = (__EpsonFPControl_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_FPErrorDelegate != null) && helper.m_FPErrorDelegate.Equals(A_0))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is read before RemoveAt, so count <= 1 means the list is
                            // now empty; the connection point is released and nulled so the next
                            // add_FPError calls Init again.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only casts the object; nothing is connected until the first handler is added.
        /// </summary>
        public __EpsonFPControl_EventProvider(object A_0)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) A_0;
        }

        public void Dispose()
        {
            // Runs the finalization logic directly, then suppresses the collector's finalizer so
            // it does not run a second time.
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
