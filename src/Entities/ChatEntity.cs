/*
 * ChatEntity stores one message from SenderId to ReceiverId, unread by default and stamped with
 * the local time. GetChat carries only the two user ids that name a conversation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ChatEntity
    {
        [Key]
        public int ChatId { get; set; }
        public int SenderId { get; set; }
        public int ReceiverId { get; set; }
        public string? Message { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public bool? IsRead { get; set; } = false;
    }
    public class GetChat
    {
        public int SenderId { get; set; }
        public int ReceiverId { get; set; }
    }
}
