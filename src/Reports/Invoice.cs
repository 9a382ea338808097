/*
 * Formats the invoice of the appointment in the AppointmentId parameter as text lines. Every
 * figure comes ready from AppointmentModel.GetInvoiceDetails, and this class only prints it.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DORNEVIO.Models;
using System.Globalization;

namespace DORNEVIO.Reports
{
    /// <summary>
    /// The invoice of the appointment AppointmentId: the patient, the appointment, its services
    /// with their prices, VAT and total, what was paid and what is due.
    /// </summary>
    public class Invoice : XtraReport
    {
        public Invoice()
        {
            Parameters.Add(new Parameter { Name = "AppointmentId", Value = 0 });
        }

        protected override IEnumerable<string> GetLines()
        {
            // Convert.ToInt32 accepts an int or a numeric string, and a null Value gives 0.
            var invoice = new AppointmentModel().GetInvoiceDetails(Convert.ToInt32(Parameters["AppointmentId"].Value));
            var lines = new List<string> { "INVOICE", "" };
            if (invoice == null)
            {
                lines.Add("No data found");
                return lines;
            }

            // A null InvoiceDate prints nothing after its label.
            lines.Add("Invoice No: " + invoice.InvoiceNumber + "    Invoice Date: " + invoice.InvoiceDate?.ToString("yyyy-MM-dd"));
            lines.Add("Patient: " + invoice.PatientName + "    MRN: " + invoice.PatientMRN + "    Mobile: " + invoice.Mobile);
            lines.Add("Appointment: " + invoice.AppointmentId + "    " + invoice.StartTime + " - " + invoice.EndTime + "    Status: " + invoice.Status);
            lines.Add("");
            lines.Add("Service    Charge    VAT    Total");
            foreach (var line in invoice.Lines)
            {
                // Columns are separated by four spaces and are not aligned.
                lines.Add(line.ServiceName + "    " + Amount(line.Charge) + "    " + Amount(line.VAT) + "    " + Amount(line.Total));
            }
            lines.Add("");
            // The totals are printed as the model gives them, not summed from the service lines
            // above.
            lines.Add("Subtotal: " + Amount(invoice.SubTotal));
            lines.Add("VAT: " + Amount(invoice.VAT));
            lines.Add("Total: " + Amount(invoice.Total));
            lines.Add("Paid: " + Amount(invoice.PaidAmount));
            lines.Add("Due: " + Amount(invoice.DueAmount));
            return lines;
        }

        /// <summary>
        /// Uses the invariant culture and two decimals, so the separator is a point whatever the
        /// server culture. For example, 1234.5 prints "1234.50" and -3 prints "-3.00", with no
        /// thousands separator.
        /// </summary>
        static string Amount(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
