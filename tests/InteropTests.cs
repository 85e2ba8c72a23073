/*
 * Checks that disposing the event provider twice unadvises each registered sink just once. The
 * test class plays the COM object: FindConnectionPoint hands out the test itself, whose Unadvise
 * records each cookie; members the provider does not call throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using P2EDEVMODELib;
using Xunit;

public class InteropTests : IConnectionPointContainer, IConnectionPoint
{
    private readonly List<int> unadvised = new List<int>();

    [Fact]
    public void DisposingTheEventProviderUnadvisesEachSinkOnce()
    {
        Type providerType = typeof(P2EDEVMODE).Assembly.GetType("P2EDEVMODELib._DP2EDEVMODEEvents_EventProvider");
        // Created through reflection because the provider type is internal; the test is its
        // constructor argument.
        var provider = (IDisposable)Activator.CreateInstance(providerType, this);
        // Cleanup unadvises only while a connection point is held, so Init runs first.
        Helpers.Call(provider, "Init");
        // Put straight into the provider's list with a known cookie, bypassing Advise, which
        // throws here.
        var sink = (_DP2EDEVMODEEvents_SinkHelper)Activator.CreateInstance(typeof(_DP2EDEVMODEEvents_SinkHelper), true);
        sink.m_dwCookie = 7;
        ((ArrayList)providerType.GetField("m_aEventSinkHelpers", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(provider)).Add(sink);

        provider.Dispose();
        // Cleanup cleared the list and dropped the connection point, so this call must record
        // nothing more.
        provider.Dispose();

        Assert.Equal(new[] { 7 }, unadvised);
    }

    void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) => ppCP = this;

    void IConnectionPoint.Unadvise(int dwCookie) => unadvised.Add(dwCookie);

    void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

    void IConnectionPoint.GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();

    void IConnectionPoint.GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();

    void IConnectionPoint.Advise(object pUnkSink, out int pdwCookie) => throw new NotSupportedException();

    void IConnectionPoint.EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
}
