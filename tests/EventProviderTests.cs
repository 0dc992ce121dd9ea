namespace EpsonFP2.Tests
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using EpsonFP2.Stubs;
    using Xunit;

    public class EventProviderTests
    {
        private readonly EpsonFPControlStandIn control = new EpsonFPControlStandIn();
        private readonly __EpsonFPControl_Event events;

        public EventProviderTests()
        {
            Type type = typeof(__EpsonFPControl_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
            this.events = (__EpsonFPControl_Event) Activator.CreateInstance(type, this.control);
        }

        [Fact]
        public void EveryHandlerGetsFPErrorAndRefValuesFlowBack()
        {
            string seen = "";
            this.events.FPError += (ref short a, ref int b) => seen += $"{a},{b};";
            // Both handlers share the caller's variables by ref, so this zero reaches status once
            // the call returns.
            this.events.FPError += (ref short a, ref int b) => { seen += $"{a},{b};"; b = 0; };
            short code = 3;
            int status = 17;
            this.control.RaiseFPError(ref code, ref status);
            Assert.Equal("3,17;3,17;", seen);
            Assert.Equal(0, status);
        }

        [Fact]
        public void RemoveIgnoresUnknownHandlersAndTakesOnlyTheFirstMatch()
        {
            int calls = 0;
            __EpsonFPControl_FPErrorEventHandler handler = (ref short a, ref int b) => calls++;
            this.events.FPError += handler;
            this.events.FPError += handler;
            // A fresh lambda equals no attached delegate, so this removal matches nothing and both
            // sinks stay.
            this.events.FPError -= (ref short a, ref int b) => { };
            Assert.Equal(2, this.control.SinkCount);
            // With the same delegate attached twice, one removal drops just one sink, leaving one
            // call per raise.
            this.events.FPError -= handler;
            short code = 3;
            int status = 17;
            this.control.RaiseFPError(ref code, ref status);
            Assert.Equal(1, calls);
            Assert.Equal(1, this.control.SinkCount);
        }

        [Fact]
        public void DisposeDropsEveryConnection()
        {
            this.events.FPError += (ref short a, ref int b) => { };
            this.events.FPError += (ref short a, ref int b) => { };
            ((IDisposable) this.events).Dispose();
            Assert.Equal(0, this.control.SinkCount);
        }
    }
}
