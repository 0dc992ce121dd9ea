using System;
using System.Reflection;
using System.Runtime.InteropServices;
using EpsonFP2;
using EpsonFP2.Stubs;

EpsonFPControlStandIn control = new EpsonFPControlStandIn();
Type type = typeof(__EpsonFPControl_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
__EpsonFPControl_Event events = (__EpsonFPControl_Event) Activator.CreateInstance(type, control);
// Sets status to 0, so the first "after" line prints status 0.
__EpsonFPControl_FPErrorEventHandler answer = (ref short a, ref int b) => b = 0;
events.FPError += (ref short a, ref int b) => Console.WriteLine($"handler: code {a}, status {b}");
events.FPError += answer;
Raise();
events.FPError -= answer;
Raise();
((IDisposable) events).Dispose();
Console.WriteLine($"sinks left: {control.SinkCount}");

void Raise()
{
    // Needs two numeric arguments; a missing or malformed one throws here.
    short code = short.Parse(args[0]);
    int status = int.Parse(args[1]);
    control.RaiseFPError(ref code, ref status);
    Console.WriteLine($"after: code {code}, status {status}");
}
