/*
 * Chat session that sends text and exposes its messages and running state, each with a change
 * event.
 */
using System;

namespace Ixsalin.Core
{
    public interface ILiveChat
    {
        void SendMessage(string message);
        bool IsRunning { get; }
        event EventHandler IsRunningChanged;
        IArray<IChatMessage> Messages { get; }
        event EventHandler MessagesUpdated;
    }
}
