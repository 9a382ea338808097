/*
 * Upload form for a clinical photograph; the image arrives as an IFormFile in a multipart request
 * rather than as stored data.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public class ClinicalPhotographyForm
{
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Description { get; set; }
    public IFormFile UploadFile { get; set; }
}
