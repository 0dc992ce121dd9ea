/*
 * Binds the control's dispatch event interface, whose FPError has dispatch id 1, to a .NET event.
 * The attribute on the event interface names the provider class. The provider holds the connection
 * point and a list of sink helpers, each implementing the dispatch interface with a delegate and a
 * cookie, and unadvises them all when torn down.
 */
namespace EpsonFP2
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [ComVisible(false)]
    public delegate void __EpsonFPControl_FPErrorEventHandler(ref short a, ref int b);

    [ComImport, Guid("5E6FCCAB-088C-43DF-8640-7856FB373375"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface __EpsonFPControl
    {
        [DispId(1)]
        void FPError(ref short a, ref int b);
    }

    [ComEventInterface(typeof(__EpsonFPControl), typeof(__EpsonFPControl_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface __EpsonFPControl_Event
    {
        event __EpsonFPControl_FPErrorEventHandler FPError;
    }

    public sealed partial class __EpsonFPControl_SinkHelper : __EpsonFPControl
    {
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise; Finalize hands it back to Unadvise.
        /// </summary>
        public int m_dwCookie;
        public __EpsonFPControl_FPErrorEventHandler m_FPErrorDelegate;
    }

    internal sealed partial class __EpsonFPControl_EventProvider : __EpsonFPControl_Event
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Every element must be a sink helper, because Finalize casts each one in its loop.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        event __EpsonFPControl_FPErrorEventHandler __EpsonFPControl_Event.FPError
        {
            add { this.add_FPError(value); }
            remove { this.remove_FPError(value); }
        }

        public void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                // Null means no connection point was obtained, so nothing is unadvised or
                // released.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (__EpsonFPControl_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
            catch
            {
            }
            finally
            {
                // Any failure while unadvising or releasing is swallowed by the empty catch, and
                // the lock is still released.
                Monitor.Exit(this);
            }
        }
    }
}
