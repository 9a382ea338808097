/*
 * Package appointment payload with a status.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;

[Keyless]
public partial class PackageAppointment
{
    /// <summary>
    /// EF Core does not map this property, and because it is dynamic, member access is checked only
    /// at run time.
    /// </summary>
    [NotMapped]
    public dynamic jsonString { get; set; }
    public string? Status { get; set; }
}
