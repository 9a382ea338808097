/*
 * Four data shapes: per-user notifications, broadcast records, the upload form for a broadcast,
 * and alerts tied to an appointment. Each CreatedDate defaults to the local time when the object
 * is built.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class NotificationsEntity
    {
        [Key]
        public int NotificationId { get; set; }
        public string Type { get; set; }
        public string Content { get; set; }
        public string? AdminContent { get; set; }
        public int UserId { get; set; }
        public string? FilePath { get; set; }
        /// <summary>
        /// Read state is kept as a string, not a bool, unlike IsRead on ChatEntity.
        /// </summary>
        public string IsRead { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
    }
    public class BroadcastEntity
    {
        [Key]
        public int Id { get; set; }
        public string? Description { get; set; }
        public string? FileName { get; set; }
        public int? AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
    }
    /// <summary>
    /// This binds a form post. UploadFile carries the uploaded file itself, whereas BroadcastEntity
    /// keeps only a FileName string.
    /// </summary>
    public class BroadcastForm
    {
        [Key]
        public int Id { get; set; }
        public string? Description { get; set; }
        public IFormFile? UploadFile { get; set; }
    }
    public class AlertsEntity
    {
        [Key]
        public int AlertId { get; set; }
        /// <summary>
        /// This is a required int, so each alert belongs to exactly one appointment.
        /// </summary>
        public int AppointmentId { get; set; }
        public string? AlertMessage { get; set; }
        public int? AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
    }
}
