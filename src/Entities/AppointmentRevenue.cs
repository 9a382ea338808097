namespace DORNEVIO.Entities
{
    public class AppointmentRevenue
    {
    }
}
