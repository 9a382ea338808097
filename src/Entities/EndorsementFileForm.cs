/*
 * Upload form for an endorsement file, where the file comes in as an IFormFile from a multipart
 * request.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public class EndorsementFileForm
{
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Description { get; set; }
    public IFormFile UploadFile { get; set; }
}
