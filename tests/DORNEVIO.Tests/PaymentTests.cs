/*
 * Checks payment recording, payment status updates, per-user payment lists, the dashboard counts
 * and the revenue totals. Appointments come from NewAppointment, imported statically from
 * ClinicalTests. NewService and Appointment work on the database directly through
 * DornevioDbContext, to seed a uniquely named service and to read back what the API stored.
 * BookMay2031 seeds one fresh portfolio with appointments on and just outside the edges of May
 * 2031, and both the dashboard and revenue tests query that month.
 */
using DORNEVIO.Entities;
using static DORNEVIO.Tests.ClinicalTests;

namespace DORNEVIO.Tests
{
    /// <summary>Payments, the dashboard and the revenue.</summary>
    [Collection("api")]
    public class PaymentTests
    {
        private readonly Api api;
        public PaymentTests(Api api) => this.api = api;

        private static AppointmentEntity Appointment(int id)
        {
            // A new context per read has nothing tracked, so the returned row reflects the
            // database after the API's changes.
            using var db = new DornevioDbContext();
            return db.Appointments.Single(x => x.AppointmentId == id);
        }

        private static int NewService(string name)
        {
            using var db = new DornevioDbContext();
            var service = new ServiceEntity { ServiceName = name, AddedBy = 1 };
            db.Service.Add(service);
            db.SaveChanges();
            // The id is read after SaveChanges, which fills in the key the database generated.
            return service.ServiceId;
        }

        [Fact]
        public void PayingPartThenTheRestAddsUpAndListsThePayments()
        {
            var service = Api.Unique("home-visit");
            // A cost of 500 is paid in two parts, 200 and then 300, so the paid amount must reach
            // exactly the cost.
            var id = NewAppointment(cost: 500, serviceId: NewService(service));
            Assert.True(api.Post("Appointment/SaveAppointmentPayment", new { AppointmentId = id, Amount = 200m, Type = "Card", Status = "Partially Paid", TransactionId = "T-1" }).Ok());
            Assert.Equal(200m, Appointment(id).PaidAmount);
            Assert.True(api.Post("Appointment/SaveAppointmentPayment", new { AppointmentId = id, Amount = 300m, Type = "Cash", Status = "Paid" }).Ok());

            var appointment = Appointment(id);
            // 200 + 300 gives 500, while the status and type come from the second payment alone.
            Assert.Equal((500m, "Paid", "Cash"), (appointment.PaidAmount.Value, appointment.PaymentStatus, appointment.PaymentType));
            var payments = api.Post("Appointment/GetAppPaymentByAppointmentId", new { Id = id }).Data();
            Assert.Equal(new[] { 200m, 300m }, payments.EnumerateArray().Select(x => x.Get("Amount").GetDecimal()));
            // Every payment carries the seeded service name and user id 1.
            Assert.All(payments.EnumerateArray(), x => Assert.Equal((service, 1), (x.Str("ServiceName"), x.Get("UserId").GetInt32())));
            Assert.Equal(2, api.Post("Appointment/GetAllAppPayment").Data().EnumerateArray().Count(x => x.Get("AppointmentId").GetInt32() == id));

            // A payment of an appointment that does not exist is refused and not recorded.
            Assert.False(api.Post("Appointment/SaveAppointmentPayment", new { AppointmentId = int.MaxValue, Amount = 10m }).Ok());
            Assert.Empty(api.Post("Appointment/GetAppPaymentByAppointmentId", new { Id = int.MaxValue }).Data().EnumerateArray());
        }

        [Fact]
        public void UpdatingThePaymentStatusAddsTheAmountAndNotifiesThePatient()
        {
            var patient = Api.NewUser(3).UserId;
            var id = NewAppointment(patient, cost: 300);
            // These status updates are posted without a token and still succeed.
            Assert.True(api.Post("Appointment/UpdatePaymentStatus", new { Id = id, Status = "Partially Paid", PaymentType = "Cash", PaidAmount = 100m }, token: null).Ok());
            Assert.True(api.Post("Appointment/UpdatePaymentStatus", new { Id = id, Status = "Paid", PaymentType = "Card", PaidAmount = 200m }, token: null).Ok());
            // Without an amount only the status changes.
            Assert.True(api.Post("Appointment/UpdatePaymentStatus", new { Id = id, Status = "Settled", PaymentType = "Card" }, token: null).Ok());

            var appointment = Appointment(id);
            // 100 + 200 gives 300, and the third call, which has no amount, leaves 300 but changes
            // the status to Settled.
            Assert.Equal((300m, "Settled"), (appointment.PaidAmount.Value, appointment.PaymentStatus));
            using var db = new DornevioDbContext();
            // The patient is a new user, so exactly three unread notifications means one per
            // status update.
            Assert.Equal(3, db.Notifications.Count(x => x.UserId == patient && x.IsRead == "No"));
            Assert.False(api.Post("Appointment/UpdatePaymentStatus", new { Id = int.MaxValue, Status = "Paid" }, token: null).Ok());
        }

        [Fact]
        public void AddedPaymentsAreListedAndEachUserSeesOnlyTheirOwn()
        {
            var payer = Api.NewUser(3).UserId;
            var id = NewAppointment(payer);
            // ServiceId int.MaxValue matches no service, so the list below reports a null
            // ServiceName for this payment.
            Assert.True(api.Post("Appointment/AddAppointmentPayment", new { AppointmentId = id, UserId = payer, Amount = 75m, ServiceId = int.MaxValue }).Ok());

            var all = api.Post("Appointment/GetAllAppointmentPayment").Data();
            Assert.Null(all.Find("AppointmentId", id.ToString()).Str("ServiceName"));
            // No id is sent: the list comes from the token's user, the payer, with exactly one
            // payment. A second new user gets an empty list.
            var own = api.Post("Appointment/GetAppointmentPaymentById", token: Api.Token(payer)).Data().EnumerateArray().Single();
            Assert.Equal((id, 75m), (own.Get("AppointmentId").GetInt32(), own.Get("Amount").GetDecimal()));
            Assert.Empty(api.Post("Appointment/GetAppointmentPaymentById", token: Api.Token(Api.NewUser(3).UserId)).Data().EnumerateArray());
        }

        // In May 2031 in one new portfolio: from the first minute of the 1st to the last second of the
        // 31st; the day before, the day after and another portfolio fall outside.
        private (int portfolio, int confirmed, int june) BookMay2031()
        {
            // The portfolio is drawn at random from at least 1,000,000, so earlier runs are
            // unlikely to share it. The neighbour portfolio - 1 holds the row that must be left
            // out.
            int portfolio = Random.Shared.Next(1_000_000, int.MaxValue), other = portfolio - 1;
            var patient = Api.NewUser(3).UserId;
            var confirmed = NewAppointment(patient, "Confirmed", 100, new DateTime(2031, 5, 1, 0, 0, 0), portfolio);
            NewAppointment(patient, "Completed", 200, new DateTime(2031, 5, 31, 23, 59, 59), portfolio);
            NewAppointment(Api.NewUser(3).UserId, "Cancelled", 40, new DateTime(2031, 5, 15), portfolio);
            NewAppointment(Api.NewUser(3).UserId, "WaitList", null, new DateTime(2031, 5, 16), portfolio);
            // These two rows, one second before May and at midnight of June 1, sit just outside
            // the range.
            NewAppointment(patient, "Completed", 1000, new DateTime(2031, 4, 30, 23, 59, 59), portfolio);
            var june = NewAppointment(patient, "Completed", 1000, new DateTime(2031, 6, 1), portfolio);
            NewAppointment(patient, "Completed", 1000, new DateTime(2031, 5, 10), other);
            return (portfolio, confirmed, june);
        }

        [Fact]
        public void TheDashboardCountsThePeriodOfThePortfolio()
        {
            var period = new { FromDate = "2031-05-01", ToDate = "2031-05-31" };
            // The all-portfolio total is taken before seeding, so the later difference counts only
            // this test's rows.
            var allBefore = api.Post("Appointment/Dashboard", new { Id = 0, period.FromDate, period.ToDate }).Data().Get("TotalAppointments").GetInt32();
            var (portfolio, _, _) = BookMay2031();

            var counts = api.Post("Appointment/Dashboard", new { Id = portfolio, period.FromDate, period.ToDate }).Data();
            // Four May rows fall in the portfolio: May 1, 15, 16 and 31. Their patients are the
            // shared patient and two new users, which makes 3, and each of the four statuses
            // appears once.
            Assert.Equal(new[] { 4, 3, 1, 1, 1, 1 }, new[] { "TotalAppointments", "TotalPatients", "Confirmed", "Completed", "WaitList", "Cancelled" }.Select(x => counts.Get(x).GetInt32()));
            // Portfolio 0 counts every portfolio.
            Assert.Equal(allBefore + 5, api.Post("Appointment/Dashboard", new { Id = 0, period.FromDate, period.ToDate }).Data().Get("TotalAppointments").GetInt32());
            // A FromDate that is not a date makes the reply fail instead of counting.
            Assert.False(api.Post("Appointment/Dashboard", new { Id = portfolio, FromDate = "May", period.ToDate }).Ok());
        }

        [Fact]
        public void TheRevenueSumsThePeriodOfThePortfolio()
        {
            var (portfolio, confirmed, june) = BookMay2031();
            api.Post("Appointment/SaveAppointmentPayment", new { AppointmentId = confirmed, Amount = 60m });
            // The June payment falls outside the range, so only the 60 paid on May 1 may show in
            // PaidAmount.
            api.Post("Appointment/SaveAppointmentPayment", new { AppointmentId = june, Amount = 500m });
            var revenue = api.Post("Appointment/GetAppointmentRevenue", new { PortfolioId = portfolio, FromDate = "2031-05-01", ToDate = "2031-05-31" }).Data();
            // TotalAmount is 100 + 200 + 40 = 340, as the WaitList row has no cost and the
            // out-of-range rows of 1000 are excluded. Completed is the May 31 row at 200,
            // Cancelled the May 15 row at 40.
            Assert.Equal(new[] { 4m, 340m, 1m, 200m, 1m, 40m, 60m },
                new[] { "TotalAppointments", "TotalAmount", "Completed", "CompletedAmount", "Cancelled", "CancelledAmount", "PaidAmount" }.Select(x => revenue.Get(x).GetDecimal()));

            var oneDay = api.Post("Appointment/GetAppointmentRevenue", new { PortfolioId = portfolio, FromDate = "2031-05-31", ToDate = "2031-05-31" }).Data();
            // From and to the same day still includes the 23:59:59 appointment, so ToDate covers
            // the whole day: one appointment with 200 completed.
            Assert.Equal((1, 200m), (oneDay.Get("TotalAppointments").GetInt32(), oneDay.Get("CompletedAmount").GetDecimal()));
            Assert.False(api.Post("Appointment/GetAppointmentRevenue", new { PortfolioId = portfolio, FromDate = "not a date", ToDate = "2031-05-31" }).Ok());
        }
    }
}
