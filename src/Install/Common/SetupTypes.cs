using System;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Where and how a component takes part in setup. A component carries several of these at once
    /// (the product file lists them comma separated, e.g. "Required, UIRequired, Server"), and the
    /// panels test them with AinB, so every value is its own bit.
    /// </summary>
    [Flags]
    public enum SetupTypes
    {
        None = 0,
        Required = 1 << 0,
        Mandatory = 1 << 1,
        UIRequired = 1 << 2,
        Web = 1 << 3,
        WEB = 1 << 4,
        Server = 1 << 5,
        Client = 1 << 6,
        FeaturePack = 1 << 7,
        GLOBAL = 1 << 8,
        CORE = 1 << 9,
        Maintenance = 1 << 10,
        ADVANCED = 1 << 11,
        Deploy = 1 << 12,
        Hidden = 1 << 13,
        License_Required = 1 << 14,
        NEVER = 1 << 15,
        Setup = 1 << 16,
        WIZARD = 1 << 17
    }
}
