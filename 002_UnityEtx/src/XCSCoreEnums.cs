/*
 * Declares the enumerations that describe telemetry providers and events: enabled state, latency,
 * priority, population sampling, and the type carried by each XCEField. Except EtxFieldType, each
 * uses 0 for Undefined. All but EtxPopulationSample end with a MaxValue one above the last real
 * member, which can serve as an exclusive bound in range checks.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics.Eventing;

namespace UnityEtx
{
    public enum EtxEventEnabledState
    {
        Undefined = 0,
        Off = 1,
        ProviderDefault = 2,
        On = 3,
        MaxValue = 4
    }

    public enum EtxEventLatency
    {
        Undefined = 0,
        Normal = 1,
        RealTime = 2,
        ProviderDefault = 3,
        MaxValue = 4
    }

    public enum EtxEventPriority
    {
        Undefined = 0,
        Normal = 1,
        Critical = 2,
        ProviderDefault = 3,
        MaxValue = 4
    }

    /// <summary>
    /// 0 is UnicodeString, not Undefined, so a default-initialized EtxFieldType reads as a Unicode
    /// string; MaxValue is 20, one past IPv6.
    /// </summary>
    public enum EtxFieldType
    {
        UnicodeString = 0,
        Int8 = 1,
        UInt8 = 2,
        Int16 = 3,
        UInt16 = 4,
        Int32 = 5,
        UInt32 = 6,
        Int64 = 7,
        UInt64 = 8,
        Float = 9,
        Double = 10,
        Boolean = 11,
        Binary = 12,
        GUID = 13,
        Pointer = 14,
        FILETIME = 15,
        SYSTEMTIME = 16,
        CountedUnicodeString = 17,
        IPv4 = 18,
        IPv6 = 19,
        MaxValue = 20
    }

    /// <summary>
    /// The two negative members defer the sample choice to the provider or to the system; 0 is
    /// Undefined.
    /// </summary>
    public enum EtxPopulationSample
    {
        UseProviderPopulationSample = -2,
        UseSystemPopulationSample = -1,
        Undefined = 0
    }

    public enum EtxProviderEnabledState
    {
        Undefined = 0,
        ForceOff = 1,
        OffByDefault = 2,
        OnByDefault = 3,
        ForceOn = 4,
        MaxValue = 5
    }

    /// <summary>
    /// Members carry the type name as a prefix, so they are written as
    /// EtxProviderLatency.EtxProviderLatency_Normal.
    /// </summary>
    public enum EtxProviderLatency
    {
        EtxProviderLatency_Undefined = 0,
        EtxProviderLatency_Normal = 1,
        EtxProviderLatency_RealTime = 2,
        EtxProviderLatency_MaxValue = 3
    }

    public enum EtxProviderPriority
    {
        Undefined = 0,
        Normal = 1,
        Critical = 2,
        MaxValue = 3
    }

}
