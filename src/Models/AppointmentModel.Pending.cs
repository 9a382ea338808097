using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    // TEMPORARY: the AppointmentModel methods the controllers call and no file holds yet, so that the
    // controllers compile. Each issue moves its group into a real implementation and deletes it here.
    public partial class AppointmentModel
    {
        // == issue 7: book and browse ==
        public Ret SaveAppointment(AppointmentEntity entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret SavePackageAppointmentado(PackageAppointment entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret GetAll(int roleId, int userId, JwtStatus jwData) => throw new NotImplementedException();
        public Ret GetAllNew(int id) => throw new NotImplementedException();
        public Ret GetById(int id) => throw new NotImplementedException();
        public Ret GetByIdPresc(int id) => throw new NotImplementedException();
        public Ret GetAppointmentVitalsInfo(int id) => throw new NotImplementedException();
        public Ret GetAppointmentAllergiesInfo(int id) => throw new NotImplementedException();
        public Ret GetAppointmentCarePlan(int id) => throw new NotImplementedException();
        public Ret GetPerticularAppointmentDetails(int id) => throw new NotImplementedException();
        public string FetchEmailMobile(int id) => throw new NotImplementedException();

        // == issue 8: service-booking flow and calendars ==

        // == issue 9: allocate, track, cancel, reschedule ==
        public Ret AddAppointmentResources(AppointmentResourceInfo entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret UpdateTiming(updateTimingEntity entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret UpdateInOutTiming(updateTimingEntity entity) => throw new NotImplementedException();
        public Ret UpdateDriverInOutTiming(updateTimingEntity entity) => throw new NotImplementedException();
        public Ret UpdateStartArrivalTime(JsonEntity entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret SchedulaAppointmentreason(ScheduleReason entity) => throw new NotImplementedException();

        // == issue 10: clinical data ==
        public Ret SaveAppointmentPrescription(AppointmentPrescriptionEntity entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret GetMedicineForPresc(int id) => throw new NotImplementedException();
        public Ret GetPatientHealthRecords(int id) => throw new NotImplementedException();

        // == issue 11: payments and revenue ==
        public Ret SaveAppointmentPayment(AppointmentPaymentEntity entity, JwtStatus jwData) => throw new NotImplementedException();
        public Ret GetAppPaymentByAppointmentId(int id) => throw new NotImplementedException();
        public Ret GetAllAppPayment() => throw new NotImplementedException();
        public Ret GetAppointmentRevenue(AppointmentRevenue entity) => throw new NotImplementedException();

        // == issue 12: reports ==
        public bool GetAppointmentStatus(int id) => throw new NotImplementedException();
        public void SaveInvoice(int id, JwtStatus jwData, DateTime invoiceDate, out string filename) => throw new NotImplementedException();
        public Ret GenerateInvoice(int id) => throw new NotImplementedException();
    }
}
