using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        /// <summary>
        /// Whether the appointment is confirmed (or, later, completed): only then is it invoiced.
        /// </summary>
        public bool GetAppointmentStatus(int id)
        {
            return db.Appointments.Any(x => x.AppointmentId == id && (x.Status == "Confirmed" || x.Status == "Completed"));
        }

        /// <summary>
        /// Records the invoice on the appointment: its date, and a new number the first time (a
        /// re-issued invoice keeps its number, so its file is replaced). The file name is
        /// "Invoice_" + the number. A failure is thrown to the caller, which answers it.
        /// </summary>
        public void SaveInvoice(int id, JwtStatus jwData, DateTime invoiceDate, out string filename)
        {
            var obj = db.Appointments.First(x => x.AppointmentId == id);
            if (string.IsNullOrEmpty(obj.InvoiceNumber))
            {
                obj.InvoiceNumber = GenerateInvoiceNumber();
            }
            obj.InvoiceDate = invoiceDate;
            obj.UpdatedDate = DateTime.Now;

            var entityAudit = new AppointmentAuditEntity();
            entityAudit.AppointmentId = id;
            entityAudit.AddedBy = jwData.UserId;
            entityAudit.CreatedDate = DateTime.Now;
            db.AppointmentAudit.Add(entityAudit);

            db.SaveChanges();
            filename = "Invoice_" + obj.InvoiceNumber;
        }

        /// <summary>
        /// The invoice of the appointment, as the Invoice report prints it.
        /// </summary>
        public Ret GenerateInvoice(int id)
        {
            try
            {
                var data = GetInvoiceDetails(id);
                if (data == null)
                {
                    return new Ret { status = false, message = NoDataMessage() };
                }
                return new Ret { status = true, message = LoadSuccessMessage("Invoice"), data = data };
            }
            catch (Exception ex)
            {
                Log.Information("GenerateInvoice at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Reads the appointment, its patient, its service and its additional charges; null when
        /// there is no such appointment. What was paid is the appointment's PaidAmount.
        /// </summary>
        public InvoiceDetails GetInvoiceDetails(int id)
        {
            var appointment = db.Appointments.Where(x => x.AppointmentId == id).FirstOrDefault();
            if (appointment == null)
            {
                return null;
            }
            var patient = db.Users.Where(x => x.UserId == appointment.PatientId).FirstOrDefault();
            var details = db.PatientDetails.Where(x => x.PatientId == appointment.PatientId).FirstOrDefault();

            var lines = db.Service.Where(x => x.ServiceId == appointment.ServiceId)
                .Select(x => new InvoiceLine
                {
                    ServiceName = x.ServiceName,
                    Charge = x.Charge ?? 0,
                    VAT = x.VAT ?? 0,
                    Total = x.Total ?? (x.Charge ?? 0) + (x.VAT ?? 0)
                }).ToList();
            if (appointment.AdditionalCharges.GetValueOrDefault() != 0)
            {
                decimal charges = appointment.AdditionalCharges.Value;
                lines.Add(new InvoiceLine { ServiceName = appointment.AdditionalChargesReason ?? "Additional charges", Charge = charges, VAT = 0, Total = charges });
            }

            var invoice = new InvoiceDetails
            {
                AppointmentId = appointment.AppointmentId,
                InvoiceNumber = appointment.InvoiceNumber,
                InvoiceDate = appointment.InvoiceDate,
                PatientId = appointment.PatientId,
                PatientName = patient?.UserName,
                PatientMRN = details?.PatientMRN,
                Mobile = string.IsNullOrEmpty(patient?.Mobile) ? patient?.Mobile : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(patient.Mobile)),
                StartTime = appointment.StartTime,
                EndTime = appointment.EndTime,
                Status = appointment.Status,
                Lines = lines,
                SubTotal = lines.Sum(x => x.Charge),
                VAT = lines.Sum(x => x.VAT),
                Total = lines.Sum(x => x.Total),
                PaidAmount = appointment.PaidAmount.GetValueOrDefault()
            };
            invoice.DueAmount = invoice.Total - invoice.PaidAmount;
            return invoice;
        }

        /// <summary>
        /// "INV" and the next number after the highest one recorded, six digits.
        /// </summary>
        private string GenerateInvoiceNumber()
        {
            var numbers = db.Appointments.Where(x => x.InvoiceNumber != null).Select(x => x.InvoiceNumber).ToList();
            int val = numbers.Select(x => int.TryParse(x.Replace("INV", ""), out int n) ? n : 0).DefaultIfEmpty(0).Max();
            return "INV" + (val + 1).ToString("D6");
        }
    }
}
