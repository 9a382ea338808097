/*
 * Builds the text lines of a booking summary for the appointment whose id is in the AppointmentId
 * parameter, and the base report's PDF and PNG exports lay those lines out. One database context
 * serves every query. The appointment is read first. The patient user, the patient details, the
 * service names and the clinician names are then looked up from its PatientId, its ServiceId and
 * its id.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Reports
{
    /// <summary>
    /// The booking summary of the appointment AppointmentId: the patient, the appointment, its
    /// services, clinicians and times. IsPrinting ("Yes"/"No") is declared for the caller, which
    /// sets it; the lines are the same either way.
    /// </summary>
    public class BookingSummary : XtraReport
    {
        public BookingSummary()
        {
            // Parameters["..."] throws KeyNotFoundException for an undeclared name, so these names
            // must match the ones GetLines reads. AppointmentId stays 0 until the caller sets it.
            Parameters.Add(new Parameter { Name = "AppointmentId", Value = 0 });
            Parameters.Add(new Parameter { Name = "IsPrinting", Value = "No" });
        }

        protected override IEnumerable<string> GetLines()
        {
            // Convert.ToInt32 takes an int or a numeric string such as "12", and a null Value
            // gives 0.
            int id = Convert.ToInt32(Parameters["AppointmentId"].Value);
            var lines = new List<string> { "BOOKING SUMMARY", "" };
            using var db = new DornevioDbContext();
            var appointment = db.Appointments.Where(x => x.AppointmentId == id).FirstOrDefault();
            // An unknown id yields only the title, a blank line and this notice.
            if (appointment == null)
            {
                lines.Add("No data found");
                return lines;
            }
            var patient = db.Users.Where(x => x.UserId == appointment.PatientId).FirstOrDefault();
            var details = db.PatientDetails.Where(x => x.PatientId == appointment.PatientId).FirstOrDefault();
            var services = db.Service.Where(x => x.ServiceId == appointment.ServiceId).Select(x => x.ServiceName).ToList();
            // This is an inner join, so an assignment whose clinician has no Users row is left
            // out. Names come in AppointmentResources Id order.
            var clinicians = (from a in db.AppointmentResources
                              join b in db.Users on a.ClinicianId equals b.UserId
                              where a.AppointmentId == id
                              orderby a.Id
                              select b.UserName).ToList();

            lines.Add("Appointment: " + appointment.AppointmentId + "    Status: " + appointment.Status);
            // Mobile is stored as Base64 of encrypted bytes. A missing patient or an empty mobile
            // prints nothing.
            string mobile = string.IsNullOrEmpty(patient?.Mobile) ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(patient.Mobile));
            lines.Add("Patient: " + patient?.UserName + "    MRN: " + details?.PatientMRN + "    Mobile: " + mobile);
            lines.Add("Address: " + appointment.Address);
            lines.Add("Preferred: " + appointment.PreferredDate + " " + appointment.PreferredTime);
            lines.Add("Scheduled: " + appointment.StartTime + " - " + appointment.EndTime);
            // The Visit line appears when either time is set. For example, InTime "09:00" alone
            // prints "Visit: 09:00 - ".
            if (!string.IsNullOrEmpty(appointment.InTime) || !string.IsNullOrEmpty(appointment.OutTime))
            {
                lines.Add("Visit: " + appointment.InTime + " - " + appointment.OutTime);
            }
            lines.Add("");
            lines.Add("Services:");
            lines.AddRange(services.Select(x => "    " + x));
            lines.Add("Clinicians:");
            lines.AddRange(clinicians.Select(x => "    " + x));
            return lines;
        }
    }
}
