/*
 * Mail request that carries an id, a type and an optional uploaded attachment.
 */
using Microsoft.AspNetCore.Http;

namespace DORNEVIO.Entities;

public class SendMailWithAttachment
{
    public int Id { get; set; }
    public string? Type { get; set; }
    public IFormFile? Attachment { get; set; }
}
