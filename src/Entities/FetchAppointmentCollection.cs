/*
 * A request body naming one appointment by id, with a key string beside it.
 */
namespace DORNEVIO.Entities
{
    public class FetchAppointmentCollection
    {
        public string? key { get; set; }
        public int appointmentId { get; set; }
    }
}
