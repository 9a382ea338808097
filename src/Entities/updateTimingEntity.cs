/*
 * A request body for one appointment: the clinician, the start, end, in and out times, and the
 * status. All times are text.
 */
namespace DORNEVIO.Entities
{
    public class updateTimingEntity
    {
        public int AppointmentId { get; set; }
        public int ClinicianId { get; set; }
        public string? startTime { get; set; }
        public string? endTime { get; set; }
        public string? InTime { get; set; }
        public string? OutTime { get; set; }
        public string? Status { get; set; }
    }
}
