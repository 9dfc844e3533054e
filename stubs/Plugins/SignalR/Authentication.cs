// Stands in for BestHTTP.SignalR.Authentication (BestHTTP Pro plug-in): the hook that puts credentials on the
// requests of a Connection.
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    public interface IAuthenticationProvider
    {
        bool IsPreAuthRequired { get; }
        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;
        void StartAuthentication();
        /// <summary>Called before each Connection.Open; headers added to request go on every request of the connection.</summary>
        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }
}
