/*
 * Exercises the UserGroups routes. Groups are inserted directly, given access links and assigned
 * to users, then read back by group or by the user's token. The same controller also serves
 * invoice summaries, which are checked against appointments and payments inserted straight into
 * the database. Every row gets a unique name or invoice number, so it can be found among rows that
 * other tests leave behind.
 */
using DORNEVIO.Entities;

namespace DORNEVIO.Tests
{
    /// <summary>User groups and access links, and the invoice summaries (the UserGroups/ copies).</summary>
    [Collection("api")]
    public class UserGroupsTests
    {
        private readonly Api api;
        public UserGroupsTests(Api api) => this.api = api;

        [Fact]
        public void GroupGetsAccessLinksAndIsAssignedToAUser()
        {
            // A directly inserted group shows as Active in GetAll, although the test sets no
            // status.
            var group = Api.Insert(new UserGroup { GroupName = Api.Unique("group") });
            var user = Api.NewUser(2);
            Assert.Equal("Active", api.Post("UserGroups/GetAll").Data().Find("GroupName", group.GroupName).Str("Status"));

            // UpdateStatus is the route that stores a group's access links, given as one
            // comma-separated string.
            Assert.True(api.Post("UserGroups/UpdateStatus", new { AccessLinks = "dashboard", GroupId = group.GroupId }).Ok());
            var set = api.Post("UserGroups/UpdateStatus", new { AccessLinks = "dashboard,reports", GroupId = group.GroupId });
            Assert.Equal("dashboard,reports", set.Data()[0].Str("AccessLinks"));
            // Setting them again replaces the group's links.
            var links = api.Post("UserGroups/GetAllAccessLinks", new { Id = group.GroupId }).Data();
            // A single row holding the second value shows that the second call replaced the first
            // instead of adding beside it.
            Assert.Equal("dashboard,reports", Assert.Single(links.EnumerateArray()).Str("AccessLinks"));

            var assigned = api.Post("UserGroups/UpdateGroupToUser", new { UserId = user.UserId, GroupId = group.GroupId });
            Assert.Equal("User group assigned successfully!", assigned.Str("Message"));
            // The assignment reply lists the group the user now belongs to.
            Assert.Equal(group.GroupName, assigned.Data()[0].Str("GroupName"));

            // With the user's token, the links come from the group just assigned.
            var byUser = api.Post("UserGroups/GetAllAccessLinksByUser", null, Api.Token(user.UserId)).Data();
            Assert.Equal("dashboard,reports", Assert.Single(byUser.EnumerateArray()).Str("AccessLinks"));
            Assert.Equal(group.GroupName, api.Post("UserGroups/GetAssignedDetailsByUser").Data().Find("UserName", user.UserName).Str("GroupName"));
        }

        [Fact]
        public void UnknownGroupOrUserWithoutGroupAnswersNoData()
        {
            var user = Api.NewUser(2);
            // All four replies are built before the loop checks them: an unknown group for
            // reading, for setting links and for assigning, and a user with no group.
            foreach (var reply in new[]
            {
                api.Post("UserGroups/GetAllAccessLinks", new { Id = -1 }),
                api.Post("UserGroups/UpdateStatus", new { AccessLinks = "dashboard", GroupId = -1 }),
                api.Post("UserGroups/UpdateGroupToUser", new { UserId = user.UserId, GroupId = -1 }),
                api.Post("UserGroups/GetAllAccessLinksByUser", null, Api.Token(user.UserId)),
            })
            {
                Assert.False(reply.Ok());
                Assert.Equal("No data found", reply.Str("Message"));
            }
        }

        [Fact]
        public void InvoiceSummaryOfInvoicedAppointmentsAndServicesOfTheirPayments()
        {
            var patient = Api.NewUser(2);
            // Each call makes a new service with a charge of 100, VAT of 15 and a total of 115.
            ServiceEntity NewService() => Api.Insert(new ServiceEntity { ServiceName = Api.Unique("service"), Charge = 100, VAT = 15, Total = 115, AddedBy = 1 });
            var visit = NewService();
            var extra = NewService();
            // paid has an invoice number and two payments, unpaid has an invoice number and none,
            // and notInvoiced has a payment but no invoice number.
            var paid = Api.Insert(new AppointmentEntity { PatientId = patient.UserId, ServiceId = visit.ServiceId, Status = "Confirmed", InvoiceNumber = Api.Unique("INV"), AddedBy = 1 });
            var unpaid = Api.Insert(new AppointmentEntity { PatientId = patient.UserId, ServiceId = visit.ServiceId, Status = "Confirmed", InvoiceNumber = Api.Unique("INV"), AddedBy = 1 });
            var notInvoiced = Api.Insert(new AppointmentEntity { PatientId = patient.UserId, ServiceId = visit.ServiceId, Status = "Confirmed", AddedBy = 1 });
            Api.Insert(new AppointmentPaymentEntity { AppointmentId = notInvoiced.AppointmentId, Amount = 115, PaymentAmount = 115, Status = "Paid" });
            Api.Insert(new AppointmentPaymentEntity { AppointmentId = paid.AppointmentId, Amount = 115, PaymentAmount = 115, Status = "Paid" });
            // This payment names its own service, the extra one, instead of the appointment's.
            Api.Insert(new AppointmentPaymentEntity { AppointmentId = paid.AppointmentId, ServiceId = extra.ServiceId, Amount = 50, PaymentAmount = 50, Status = "Paid" });

            var summary = api.Post("UserGroups/GetInvoiceSummary").Data();
            var row = summary.Find("AppointmentId", paid.AppointmentId.ToString());
            Assert.Equal(paid.InvoiceNumber, row.Str("InvoiceNumber"));
            Assert.Equal(patient.UserName, row.Str("PatientName"));
            Assert.Equal(visit.ServiceName, row.Str("ServiceName"));
            // Amount sums the appointment's payments: 115 plus 50 gives 165.
            Assert.Equal(165m, row.Get("Amount").GetDecimal());
            // An invoiced appointment without payments is listed with 0 instead of being left out.
            Assert.Equal(0m, summary.Find("AppointmentId", unpaid.AppointmentId.ToString()).Get("Amount").GetDecimal());
            // A payment alone does not put an appointment in the summary; it needs an invoice
            // number.
            Assert.DoesNotContain(summary.EnumerateArray(), x => x.Str("AppointmentId") == notInvoiced.AppointmentId.ToString());

            // Each payment with the appointment's invoice number and its own service, else the appointment's.
            var services = api.Post("UserGroups/GetInvoiceService").Data().EnumerateArray()
                .Where(x => x.Str("AppointmentId") == paid.AppointmentId.ToString()).Select(x => (x.Str("InvoiceNumber"), x.Str("ServiceName")));
            // Assert.Equal compares in order, so the payment without a service, inserted first,
            // must come first with the visit's service.
            Assert.Equal(new[] { (paid.InvoiceNumber, visit.ServiceName), (paid.InvoiceNumber, extra.ServiceName) }, services);
        }
    }
}
