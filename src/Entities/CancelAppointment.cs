/*
 * Keyless input for cancelling an appointment that carries its id and optional comments; EF Core
 * does not track it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public class CancelAppointment
{
    public int AppointmentId { get; set; }
    public string? Comments { get; set; }
}
