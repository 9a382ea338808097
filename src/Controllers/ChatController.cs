/*
 * Stores chat messages and reads the conversation between two users, pushing each saved message
 * live through SignalR. Save checks the token and access, stores through ChatModel, and only on
 * success sends the stored entity to groups named after the sender and receiver. Neither action
 * catches exceptions, so a failure in the model or the hub is not turned into the usual JSON
 * reply.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using System;
using System.Threading.Tasks;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ChatController : Controller
    {
        /// <summary>
        /// Injected hub context lets this controller broadcast to ChatHub clients from an ordinary
        /// HTTP request.
        /// </summary>
        private readonly IHubContext<ChatHub> _hubContext;

        MasterModel masterModel = new MasterModel();
        ChatModel model = new ChatModel();

        ChatEntity chatEntity = new ChatEntity();
        public ChatController(IHubContext<ChatHub> hubContext)
        {
            _hubContext = hubContext;
        }

        /// <summary>
        /// this method use to save data
        /// </summary>
        /// <param name="entity">"Model Should have [{AccountId},{}]"</param>
        /// <returns></returns>
        [HttpPost]
        [Route("Save")]
        public async Task<IActionResult>  Save(ChatEntity entity)
        {
            string token = (string)Request.Headers["Authorization"];
            Ret tokenStatus = masterModel.CheckToken(token);
            Ret accessStatus = masterModel.CheckAceess(true);
     
            Ret res;
            if ((tokenStatus.IstokenExpired ?? false) == false && accessStatus.status)
            {
                res = model.Save(entity);

                // res.data is stored before the status is tested; SenderId and ReceiverId are read
                // from it only when the save succeeded.
                chatEntity = res.data;

                // Each group name is the id's ToString form, and the message goes out under the
                // client method name ReceiveChat with the saved entity as its argument.
                if (res.status)
                    await _hubContext.Clients.Groups(chatEntity.SenderId.ToString(), chatEntity.ReceiverId.ToString()).SendAsync("ReceiveChat",chatEntity);
            }
            else
            {
                // An expired token takes precedence; otherwise the failed access result is what
                // the client sees.
                res = (tokenStatus.IstokenExpired ?? false) == false ? accessStatus : tokenStatus;
            }
            return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
        }




        /// <summary>
        /// this method use to get the chat between two users
        /// </summary>
        /// <param name="entity">"Model Should have [{SenderId,ReceiverId}]"</param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetChat")]
        public IActionResult GetChat(GetChat entity)
        {
            string token = (string)Request.Headers["Authorization"];
            Ret tokenStatus = masterModel.CheckToken(token);
            Ret accessStatus = masterModel.CheckAceess(true);

            // Same token and access gate as Save, but nothing is sent over the hub.
            Ret res = (tokenStatus.IstokenExpired ?? false) == false
                ? accessStatus.status ? model.GetChat(entity.SenderId,entity.ReceiverId) : accessStatus : tokenStatus;
            return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
        }

    }
}
