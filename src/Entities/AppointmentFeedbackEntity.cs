/*
 * Feedback for an appointment held as raw JSON text; Id is the key by EF Core naming convention.
 */
namespace DORNEVIO.Entities;

public class AppointmentFeedbackEntity
{
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? JsonContent { get; set; }
}
