using Microsoft.AspNetCore.SignalR;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// SignalR hub at /chatHub; Chat/Save broadcasts "ReceiveChat" through it.
    /// </summary>
    public class ChatHub : Hub
    {
    }
}
