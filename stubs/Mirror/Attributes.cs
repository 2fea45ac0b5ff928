// Stand-in for Mirror's attributes that mark commands, RPCs and synchronised fields for the weaver.
using System;

namespace Mirror
{
    /// <summary>A client-to-server call; requiresAuthority = false lets any client send it.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    /// <summary>A server-to-every-observer call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    /// <summary>A server-to-one-connection call (the first parameter, or the owner).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
    }

    /// <summary>A field the server keeps in step on clients; hook names the method called on change.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
