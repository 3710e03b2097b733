/*
 * Timer that exposes a Fired event to subscribers.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinTimer
    {
        event EventHandler Fired;
    }
}
