/*
 * Checks the invoice, invoice preview, invoice totals and booking summary routes. Booking writes a
 * patient, a service and an appointment straight through DornevioDbContext, and can also add a
 * clinician. It returns the names the reports should show. The tests call the Report routes with
 * and without a token, reread the appointment for its invoice number and date, and read the
 * written PDFs back from Uploads/Reports with PdfPig. Each test checks gating by token or
 * appointment status, the computed totals, or that an invoice number stays with its appointment.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using UglyToad.PdfPig;

namespace DORNEVIO.Tests
{
    /// <summary>The invoice (issued, previewed, generated) and the booking summary.</summary>
    [Collection("api")]
    public class ReportTests
    {
        private readonly Api api;
        public ReportTests(Api api) => this.api = api;

        // A patient with one service of charge 200, VAT 30, total 230, booked in one appointment.
        private static (int appointmentId, string patient, string service) Booking(string status, decimal? additional = null, decimal? paid = null, int? clinicianId = null)
        {
            using var db = new DornevioDbContext();
            // The mobile is stored encrypted with CommonLogic.Encrypt, and the tests expect the
            // plain number in the PDF text.
            var patient = new UserEntity { UserName = Api.Unique("patient"), Mobile = CommonLogic.Encrypt("053257823196"), RoleId = 3, Status = "Active", AddedBy = 1, CreatedDate = DateTime.Now };
            var service = new ServiceEntity { ServiceName = Api.Unique("service"), Charge = 200, VAT = 30, Total = 230, AddedBy = 1 };
            db.Users.Add(patient);
            db.Service.Add(service);
            // The first SaveChanges assigns the patient and service ids that the appointment below
            // refers to.
            db.SaveChanges();
            var appointment = new AppointmentEntity
            {
                PatientId = patient.UserId, ServiceId = service.ServiceId, Status = status, StartTime = "2026-12-20 10:00", EndTime = "2026-12-20 11:00",
                AdditionalCharges = additional, AdditionalChargesReason = additional == null ? null : "Extra supplies", PaidAmount = paid, AddedBy = 1
            };
            db.Appointments.Add(appointment);
            db.SaveChanges();
            if (clinicianId != null)
            {
                // The clinician link needs the appointment's id, so it is saved in a second round.
                db.AppointmentResources.Add(new AppointmentResourcesEntity { AppointmentId = appointment.AppointmentId, ClinicianId = clinicianId.Value });
                db.SaveChanges();
            }
            return (appointment.AppointmentId, patient.UserName, service.ServiceName);
        }

        private static AppointmentEntity Appointment(int id)
        {
            using var db = new DornevioDbContext();
            return db.Appointments.Single(x => x.AppointmentId == id);
        }

        private static string PdfText(string file)
        {
            using var pdf = PdfDocument.Open(Path.Combine("Uploads/Reports", file));
            // Words are joined by spaces and pages by newlines, so a table row reads as one line,
            // such as the service name followed by 200.00 30.00 230.00.
            return string.Join("\n", pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
        }

        [Fact]
        public void InvoiceWritesThePdfOfTheAppointment()
        {
            var (id, patient, service) = Booking("Confirmed");
            // Without a token the reply sets IstokenExpired, and no invoice number is stored for
            // the appointment.
            Assert.True(api.Post("Report/Invoice", new { Id = id, InvoiceDate = "2026-12-21T00:00:00" }, null).Get("IstokenExpired").GetBoolean());
            Assert.Null(Appointment(id).InvoiceNumber);
            var reply = api.Post("Report/Invoice", new { Id = id, InvoiceDate = "2026-12-21T00:00:00" });
            Assert.True(reply.Ok());

            var text = PdfText(reply.Str("data"));
            Assert.Contains(patient, text);
            Assert.Contains("053257823196", text);
            Assert.Contains(service + " 200.00 30.00 230.00", text);
            Assert.Contains("Total: 230.00", text);
            // The returned file name is built from the invoice number now stored on the
            // appointment.
            Assert.Equal("Invoice_" + Appointment(id).InvoiceNumber + ".pdf", reply.Str("data"));
        }

        [Fact]
        public void PreviewInvoiceAnswersAPng()
        {
            var (id, _, _) = Booking("Confirmed");
            Assert.Equal("", api.Post("Report/PreviewInvoice", new { Id = id }, null).Str("data"));
            var png = Convert.FromBase64String(api.Post("Report/PreviewInvoice", new { Id = id }).Str("data"));
            // The first four bytes are the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            Assert.Null(Appointment(id).InvoiceNumber);
        }

        [Fact]
        public void BookingSummaryWritesThePdfOfTheBooking()
        {
            var clinician = new UserEntity { UserName = Api.Unique("clinician"), RoleId = 2, Status = "Active", AddedBy = 1, CreatedDate = DateTime.Now };
            using (var db = new DornevioDbContext()) { db.Users.Add(clinician); db.SaveChanges(); }
            var (id, patient, service) = Booking("WaitList", clinicianId: clinician.UserId);

            // Any file from an earlier run is removed first, so the Exists check reflects only the
            // refused call.
            File.Delete("Uploads/Reports/BookingHistory_" + id + ".pdf");
            Assert.False(api.Post("Report/BookingSummary", new { Id = id }, null).Ok());
            Assert.False(File.Exists("Uploads/Reports/BookingHistory_" + id + ".pdf"));
            Assert.True(api.Post("Report/BookingSummary", new { Id = id }).Ok());
            var text = PdfText("BookingHistory_" + id + ".pdf");
            Assert.Contains(patient, text);
            Assert.Contains("Mobile: 053257823196", text);
            Assert.Contains(service, text);
            Assert.Contains(clinician.UserName, text);
            Assert.Contains("2026-12-20 10:00 - 2026-12-20 11:00", text);
        }

        [Fact]
        public void GenerateInvoiceSumsServicesAdditionalChargesAndPayments()
        {
            var (id, _, service) = Booking("Confirmed", additional: 50, paid: 100);
            var data = api.Post("Report/GenerateInvoice", new { Id = id }).Data();
            // Two lines: the service and the additional charge. The subtotal is 200 + 50 = 250;
            // VAT stays 30, from the service only; the total is 280; and the due amount is 280 -
            // 100 paid = 180.
            Assert.Equal(2, data.Get("Lines").GetArrayLength());
            Assert.Equal(250m, data.Get("SubTotal").GetDecimal());
            Assert.Equal(30m, data.Get("VAT").GetDecimal());
            Assert.Equal(280m, data.Get("Total").GetDecimal());
            Assert.Equal(180m, data.Get("DueAmount").GetDecimal());

            Assert.False(api.Post("Report/GenerateInvoice", new { Id = int.MaxValue }).Ok());
        }

        [Fact]
        public void AnUnconfirmedAppointmentIsNotInvoiced()
        {
            var (id, _, _) = Booking("WaitList");
            foreach (var route in new[] { "Report/Invoice", "Report/PreviewInvoice" })
            {
                var reply = api.Post(route, new { Id = id, InvoiceDate = "2026-12-21T00:00:00" });
                Assert.False(reply.Ok());
                // This reply uses a lowercase message key, which Get matches regardless of case.
                Assert.Equal("Please confirm the appointment first.", reply.Str("message"));
            }
            Assert.Null(Appointment(id).InvoiceNumber);

            var (completed, _, _) = Booking("Completed");
            // A Completed appointment is invoiced, just like a Confirmed one.
            Assert.True(api.Post("Report/Invoice", new { Id = completed, InvoiceDate = "2026-12-21T00:00:00" }).Ok());
        }

        [Fact]
        public void AReissuedInvoiceKeepsItsNumberAndTakesTheNewDate()
        {
            var (id, _, _) = Booking("Confirmed");
            var first = api.Post("Report/Invoice", new { Id = id, InvoiceDate = "2026-12-21T00:00:00" }).Str("data");
            var again = api.Post("Report/Invoice", new { Id = id, InvoiceDate = "2026-12-23T00:00:00" }).Str("data");
            // The same file name means the same invoice number, while the stored date moves to the
            // second call's date.
            Assert.Equal(first, again);
            Assert.Equal(new DateTime(2026, 12, 23), Appointment(id).InvoiceDate);

            var (other, _, _) = Booking("Confirmed");
            var next = api.Post("Report/Invoice", new { Id = other, InvoiceDate = "2026-12-23T00:00:00" }).Str("data");
            // A different appointment gets a number of its own, so its file name differs.
            Assert.NotEqual(first, next);
        }
    }
}
