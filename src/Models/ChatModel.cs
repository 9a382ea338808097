/*
 * Saves chat messages and returns the conversation between two users, reporting results through
 * Ret like the other models. Save inserts or updates by ChatId and then reads the stored row back.
 * GetChat returns both directions of a conversation in time order.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Models
{
    public class ChatModel : MasterModel
    {
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(ChatEntity entity)
        {
            try
            {
                var data = (entity.ChatId == 0) ? db.Chat.Add(entity) : db.Chat.Update(entity);
                String msg = SaveSuccessMessage(entity.ChatId, "Chat");
                db.SaveChanges();
                // Read after SaveChanges, when a new row's ChatId has been filled in by the save,
                // so the caller gets the stored row.
                var chatdata = db.Chat.Where(x => x.ChatId == entity.ChatId).FirstOrDefault();
                return new Ret
                {
                    status = true,
                    message = msg,
                    data = chatdata
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        public Ret GetChat(int SenderId, int ReceiverId)
        {
            try
            {
                // Either user may be the sender, so for 3 and 7 both 3-to-7 and 7-to-3 messages
                // match, oldest CreatedDate first.
                var data = db.Chat.Where(x => (x.SenderId == SenderId && x.ReceiverId == ReceiverId) || (x.SenderId == ReceiverId && x.ReceiverId == SenderId)).OrderBy(x => x.CreatedDate).ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Chat"),
                    data = data
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

    }
}
