namespace DORNEVIO.Entities
{
    /// <summary>
    /// The period (dates as "yyyy-MM-dd", both days included) and the portfolio (0 or missing: all)
    /// of Appointment/GetAppointmentRevenue.
    /// </summary>
    public class AppointmentRevenue
    {
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public int? PortfolioId { get; set; }
    }
}
