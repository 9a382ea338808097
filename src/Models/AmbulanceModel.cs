/*
 * Saves and reads ambulance records through an Entity Framework context that the model creates for
 * itself and shares across its methods, and reports each outcome as a Ret with a status flag, a
 * message and any data. Save inserts when the incoming id is zero and otherwise overwrites an
 * existing row. GetById looks up one row. Both methods catch any exception and turn it into a
 * failed Ret instead of throwing.
 */
using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore;
using DORNEVIO.Helpers.JWT;
namespace DORNEVIO.Models

{
    public class AmbulanceModel : Helpers.MasterModel
    {
        /// <summary>
        /// One context per model instance; Save and GetById use the same change tracker, so rows
        /// loaded by one call stay tracked for later calls.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(AmbulanceEntity entity, JwtStatus jwData)

        {
            try

            {
                string falseMessage = "";

                AmbulanceEntity vi = new AmbulanceEntity();

                // The message is built from the incoming id before branching, so it is decided by
                // whether the caller sent zero or an existing id.
                falseMessage = SaveSuccessMessage(entity.AmbulanceId, "Ambulance");

                // Id zero means a new row: CreatedDate is set only here, and the database assigns
                // the real id when SaveChanges runs. A negative id matches neither branch, so
                // nothing is added or changed.
                if (entity.AmbulanceId == 0)
                {
                    vi.UpdatedDate = DateTime.Now;
                    vi.AddedBy = jwData.UserId;
                    vi.Name = entity.Name;
                    vi.RegNumber = entity.RegNumber;
                    vi.FitnessValidityDate = entity.FitnessValidityDate;
                    vi.LeaseStartDate = entity.LeaseStartDate;
                    vi.LeaseEndDate = entity.LeaseEndDate;
                    vi.CreatedDate = DateTime.Now;
                    vi.VehicleId = entity.VehicleId;
                    vi.OwnerType = entity.OwnerType;
                    vi.Company = entity.Company;
                    vi.OwnerId = entity.OwnerId;
                    vi.VehicleType = entity.VehicleType;
                    vi.Plate_Eng = entity.Plate_Eng;
                    vi.Plat_Ar = entity.Plat_Ar;
                    vi.Brand = entity.Brand;
                    vi.Category = entity.Category;
                    vi.Year = entity.Year;
                    vi.Chassis_Number = entity.Chassis_Number;
                    vi.Insured = entity.Insured;
                    vi.Vehicle_Inspection_Expiry_Date = entity.Vehicle_Inspection_Expiry_Date;
                    vi.FinanceId = entity.FinanceId;
                    db.Ambulance.Add(vi);
                }
                else if (entity.AmbulanceId > 0)

                {
                    // If no row has this id, FirstOrDefault gives null and the next assignment
                    // throws. The catch then returns a failed Ret.
                    var x = db.Ambulance.Where(x => x.AmbulanceId == entity.AmbulanceId).FirstOrDefault();
                    x.UpdatedDate = DateTime.Now;
                    x.AddedBy = jwData.UserId;
                    x.Name = entity.Name;
                    x.RegNumber = entity.RegNumber;
                    x.FitnessValidityDate = entity.FitnessValidityDate;
                    x.LeaseStartDate = entity.LeaseStartDate;
                    x.LeaseEndDate = entity.LeaseEndDate;
                    x.VehicleId = entity.VehicleId;
                    x.OwnerType = entity.OwnerType;
                    x.Company = entity.Company;
                    x.OwnerId = entity.OwnerId;
                    x.VehicleType = entity.VehicleType;
                    x.Plate_Eng = entity.Plate_Eng;
                    x.Plat_Ar = entity.Plat_Ar;
                    x.Brand = entity.Brand;
                    x.Category = entity.Category;
                    x.Year = entity.Year;
                    x.Chassis_Number = entity.Chassis_Number;
                    x.Insured = entity.Insured;
                    x.Vehicle_Inspection_Expiry_Date = entity.Vehicle_Inspection_Expiry_Date;
                    x.FinanceId = entity.FinanceId;
                    // This branch copies the same fields as the insert, except CreatedDate, which
                    // keeps its stored value.
                    db.Ambulance.Update(x);
                }

                // This one call commits whichever Add or Update was staged above.
                db.SaveChanges();
                if (vi == null)
                {
                    return new Entities.Ret { status = false, message = FailedSaveMessage() };
                }
                else
                {
                    return new Entities.Ret { status = true, message = falseMessage, data = vi };
                }
            }
            catch (Exception e)
            {
                return new Entities.Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetById(int Id)
        {
            try

            {
                // A missing id gives status false with null data and a no-data message, not an
                // exception.
                var data = db.Ambulance.Where(x => x.AmbulanceId == Id).FirstOrDefault();
                if (data == null)
                {
                    return new Entities.Ret { status = false, data = data, message = NoDataMessage() };
                }

                return new Entities.Ret { status = true, data = data, message = FetchMessage(data, "Ambulance") };
            }
            catch (Exception e)
            {
                // Any query failure returns the same save-failure message that Save uses.
                return new Entities.Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
