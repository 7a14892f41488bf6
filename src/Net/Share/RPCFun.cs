/*
 * Marker attribute that can be placed only on methods and carries no data.
 */
using System;

namespace Net.Share
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RPCFun : Attribute
    {
        public RPCFun() { }
    }
}
