// Stands in for BestHTTP.SignalR.Messages (BestHTTP Pro plug-in): the messages the hub callbacks receive.
namespace BestHTTP.SignalR.Messages
{
    /// <summary>A call this client made (callers only pass it on).</summary>
    public struct ClientMessage
    {
    }

    /// <summary>A call the server made on a hub of this client.</summary>
    public class MethodCallMessage
    {
        public MethodCallMessage(object[] arguments)
        {
            Arguments = arguments;
        }

        public object[] Arguments { get; private set; }
    }

    /// <summary>The answer to a call of this client.</summary>
    public class ResultMessage
    {
        public ResultMessage(object returnValue)
        {
            ReturnValue = returnValue;
        }

        public object ReturnValue { get; private set; }
    }
}
