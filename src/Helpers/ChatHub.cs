using DORNEVIO.Entities;
using Microsoft.AspNetCore.SignalR;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// SignalR hub at /chatHub. A connection whose token is valid joins the group named by its
    /// UserId; Chat/Save sends "ReceiveChat" to the groups of the message's sender and receiver.
    /// </summary>
    public class ChatHub : Hub
    {
        public override async Task OnConnectedAsync()
        {
            var request = Context.GetHttpContext()?.Request;
            string token = request?.Query["access_token"].FirstOrDefault() ?? request?.Headers["Authorization"];
            Ret tokenStatus = new MasterModel().CheckToken(token);
            if (tokenStatus.status)
                await Groups.AddToGroupAsync(Context.ConnectionId, tokenStatus.data.UserId.ToString());
            await base.OnConnectedAsync();
        }
    }
}
