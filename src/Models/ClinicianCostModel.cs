/*
 * Keeps dated cost records for clinicians, one series per clinician and cost type, and lists a
 * clinician's records. Save either adds a new record and closes the previous latest record of that
 * series on the day before the new FromDate, or rewrites the payment fields of an existing record.
 * Both kinds of change go out in one SaveChanges call. GetAll returns every record whose
 * ClinicianId matches, with no date filter.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    public class ClinicianCostModel : MasterModel
    {
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(ClinicianCostEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;

                ClinicianCostEntity clinician = new ClinicianCostEntity();
                // Highest Id in the same clinician and cost-type series, read before anything is
                // added, so it is the record that a new one supersedes.
                var GetLatest = db.ClinicianCostDetails.Where(x => x.ClinicianId == entity.ClinicianId && x.CostType == entity.CostType).OrderByDescending(x => x.Id).FirstOrDefault();
                var FetchData = db.ClinicianCostDetails.Where(x => x.Id == entity.Id).FirstOrDefault();

               
                if (entity.Id == 0)
                {
                    clinician.ClinicianId = entity.ClinicianId;
                    clinician.PaymentType = entity.PaymentType;
                    clinician.BaseValue = entity.BaseValue ?? 0;
                    clinician.CostPerHour = entity.CostPerHour ?? 0;
                    clinician.CostType = entity.CostType;
                    clinician.Percentage = entity.Percentage ?? 0;
                    clinician.FromDate = entity.FromDate;
                    clinician.CreatedDate = entity.CreatedDate;
                    clinician.AddedBy = jwtData.UserId;
                    db.ClinicianCostDetails.Add(entity);
                }
                else
                {
                    // The edit path changes only the payment type and the three amounts, with null
                    // amounts stored as 0. ClinicianId, CostType and the dates keep their stored
                    // values, and an Id with no row throws here and returns the failed result.
                    FetchData.PaymentType = entity.PaymentType;
                    FetchData.BaseValue = entity.BaseValue ?? 0;
                    FetchData.CostPerHour = entity.CostPerHour ?? 0;
                    FetchData.Percentage = entity.Percentage ?? 0;
                }

                if (GetLatest != null && entity.Id == 0)
                {
                    // A new FromDate of the 10th sets the previous record's ToDate to the 9th, so
                    // the two periods do not overlap.
                    GetLatest.ToDate = entity.FromDate.AddDays(-1);
                }


                String message = SaveSuccessMessage(entity.Id, "User Cost");
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = message
                };
            }
            catch (Exception ex)
            {
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }

        public Ret GetAll(int Id)
        {
            try
            {
                object data = db.ClinicianCostDetails.Where(x => x.ClinicianId == Id).ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Clinician Cost"),
                    data = data ?? new { }
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
    }
}
