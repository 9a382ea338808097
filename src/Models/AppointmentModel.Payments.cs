/*
 * Records appointment payments and reports on them. A payment adds a row and also updates the
 * appointment's running payment fields. The lookups list payment rows, and the revenue report
 * counts and sums appointments over a date range. Each method catches its errors, logs them with
 * Serilog and answers with a Ret of status false.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Linq;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        /// <summary>
        /// Records a payment of the token's user for the appointment and, as UpdatePaymentStatus does,
        /// sets the appointment's PaymentStatus and PaymentType and adds the Amount to its PaidAmount.
        /// </summary>
        public Ret SaveAppointmentPayment(AppointmentPaymentEntity entity, JwtStatus jwData)
        {
            try
            {
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                // An unknown AppointmentId leaves appointment null, so this line throws and the
                // catch answers with a failed save.
                appointment.PaymentStatus = entity.Status;
                appointment.PaymentType = entity.Type;
                // PaidAmount accumulates with null counted as 0: a first payment of 250 leaves
                // 250, and a second of 100 leaves 350. A missing Amount adds nothing.
                appointment.PaidAmount = appointment.PaidAmount.GetValueOrDefault() + entity.Amount.GetValueOrDefault();

                entity.UserId = jwData.UserId;
                // A payment without a ServiceId takes the appointment's ServiceId.
                entity.ServiceId ??= appointment.ServiceId;
                db.AppointmentPayment.Add(entity);
                // The message is taken before SaveChanges, which writes the new payment row and
                // the appointment changes together.
                var message = SaveSuccessMessage(entity.Id, "Appointment Payment");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception e)
            {
                Log.Information("Save appointment payment at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetAppPaymentByAppointmentId(int Id)
        {
            try
            {
                // Rows are ordered by Id before they pass through PaymentsWithServiceName, so the
                // list comes lowest Id first.
                var data = PaymentsWithServiceName(db.AppointmentPayment.Where(x => x.AppointmentId == Id).OrderBy(x => x.Id)).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Payment"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("Get appointment payments at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAllAppPayment()
        {
            return GetAllAppointmentPayment();
        }

        /// <summary>
        /// Counts and sums the appointments created from FromDate to ToDate (whole days, both
        /// included), of one portfolio or of all when PortfolioId is 0 or missing.
        /// </summary>
        public Ret GetAppointmentRevenue(AppointmentRevenue entity)
        {
            try
            {
                // Both bounds are cut to whole days, and the upper one moves to the next midnight
                // with a strict <. The same day as FromDate and ToDate therefore covers that full
                // day. A date DateTime.Parse rejects throws, and the catch answers it as no data.
                var fromDate = DateTime.Parse(entity.FromDate).Date;
                var toDate = DateTime.Parse(entity.ToDate).Date.AddDays(1);
                // A missing PortfolioId becomes 0, which the filter reads as every portfolio.
                var portfolioId = entity.PortfolioId.GetValueOrDefault();

                var list = db.Appointments
                    .Where(x => x.CreatedDate >= fromDate && x.CreatedDate < toDate && (portfolioId == 0 || x.PortfolioId == portfolioId))
                    .Select(x => new { x.Status, x.TotalAppointmentCost, x.PaidAmount })
                    .ToList();
                // Statuses other than Completed and Cancelled count only toward the totals.
                var completed = list.Where(x => x.Status == "Completed").ToList();
                var cancelled = list.Where(x => x.Status == "Cancelled").ToList();

                // Missing costs count as 0. For example, costs of 100 and 200 on Completed rows
                // and null on a Cancelled row give TotalAmount 300, CompletedAmount 300 and
                // CancelledAmount 0.
                var data = new
                {
                    TotalAppointments = list.Count,
                    TotalAmount = list.Sum(x => x.TotalAppointmentCost.GetValueOrDefault()),
                    Completed = completed.Count,
                    CompletedAmount = completed.Sum(x => x.TotalAppointmentCost.GetValueOrDefault()),
                    Cancelled = cancelled.Count,
                    CancelledAmount = cancelled.Sum(x => x.TotalAppointmentCost.GetValueOrDefault()),
                    PaidAmount = list.Sum(x => x.PaidAmount.GetValueOrDefault())
                };
                return new Ret { status = true, message = LoadSuccessMessage("Revenue"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("Get appointment revenue at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
    }
}
