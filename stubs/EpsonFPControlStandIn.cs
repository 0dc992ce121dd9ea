// A plain stand-in for the COM control and its device, which do not exist here: one object plays
// the control's connection point container and its FPError connection point.
namespace EpsonFP2.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public sealed class EpsonFPControlStandIn : IConnectionPointContainer, IConnectionPoint
    {
        private readonly SortedDictionary<int, __EpsonFPControl> m_sinks = new SortedDictionary<int, __EpsonFPControl>();
        private int m_lastCookie;

        public int SinkCount => this.m_sinks.Count;

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(__EpsonFPControl).GUID)
            {
                throw new COMException(null, unchecked((int) 0x80040200));
            }
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++this.m_lastCookie;
            this.m_sinks.Add(pdwCookie, (__EpsonFPControl) pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            if (!this.m_sinks.Remove(dwCookie))
            {
                throw new COMException(null, unchecked((int) 0x80040200));
            }
        }

        public void RaiseFPError(ref short a, ref int b)
        {
            foreach (__EpsonFPControl sink in new List<__EpsonFPControl>(this.m_sinks.Values))
            {
                sink.FPError(ref a, ref b);
            }
        }

        /// <summary>
        /// These members throw NotSupportedException, whereas a working connection point or
        /// container returns an enumerator, interface id or container.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
    }
}
