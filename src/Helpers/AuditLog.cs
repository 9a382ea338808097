namespace DORNEVIO.Helpers
{
    /// <summary>
    /// Held as a field by UserGroupsModel and AppointmentModel; no member of it is used.
    /// </summary>
    public class AuditLog
    {
    }
}
