/*
 * Exposes driver records as status-and-message result objects. Save inserts or updates a driver
 * row, and the three readers join drivers or users with clinician details through inner joins, so
 * rows without a match on either side are left out. Every method catches exceptions and turns them
 * into a result with status false instead of throwing. All methods share one database context that
 * lives as long as the model instance.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models
{
    public class DriverModel : Helpers.MasterModel
    {
        /// <summary>
        /// One context per model instance, reused by every call, so entities tracked by earlier
        /// calls stay tracked for later ones.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        /// <summary>
        /// A DriverId of 0 means a new driver; any other value updates the row with that key.
        /// UpdatedDate and AddedBy are overwritten on both paths with the current time and the
        /// caller's user id.
        /// </summary>
        public Ret Save(DriverEntity entity, JwtStatus jwData)
        {
            try
            {
                string msg = "";
                entity.UpdatedDate = DateTime.Now;
                entity.AddedBy = jwData.UserId;

                // The message is built from the DriverId the caller passed, before Add or Update
                // runs, so a new driver is reported with id 0.
                msg = SaveSuccessMessage(entity.DriverId, "Driver");

                var rec = entity.DriverId == 0 ? db.Driver.Add(entity) : db.Driver.Update(entity);

                // Save Changes
                db.SaveChanges();

                // Check if Save
                if (rec == null)
                {
                    return new Ret { status = false, message = FailedSaveMessage() };
                }

                return new Ret { status = true, message = msg };
            }
            catch (Exception)
            {
                // Errors from SaveChanges, such as a failed update of a key that does not exist,
                // land here as a failed result.
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetById(int Id)
        {
            try
            {
                // The Id parameter is matched against AmbulanceId, not DriverId. When several
                // drivers share that ambulance, the one with the highest DriverId is returned, and
                // null when none match.
                var queryData = db.Driver
                                .Join(db.Users, a => a.UserId, b => b.UserId, (a, b) => new
                                { a, b })
                                .Join(db.ClinicianDetails, a => a.a.UserId, b => b.UserId, (c, d) => new
                                {
                                    DriverId = c.a.DriverId,
                                    ProviderId = d.ClinicianId != null ? d.ClinicianId : "",
                                    Name = c.a.Name,
                                    Gender = c.a.Gender,
                                    Category = c.a.Category,
                                    LicenceId = c.a.LicenceId,
                                    ExpiryDate = c.a.ExpiryDate,
                                    LicenceType = c.a.LicenceType,
                                    ActiveStatus = c.a.ActiveStatus,
                                    AmbulanceId = c.a.AmbulanceId,
                                    UserId = c.a.UserId,
                                    UserName = c.b.UserName,
                                }).Where(x => x.AmbulanceId == Id).OrderByDescending(x => x.DriverId).FirstOrDefault();

                // The status is true even when queryData is null; FetchMessage receives the null
                // and chooses the text.
                return new Ret { status = true, message = FetchMessage(queryData, "Driver"), data = queryData };

            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAll()
        {
            try
            {
                // Lists users, not Driver rows, whose clinician details have SpecialityId 8.
                // ProviderId comes from ClinicianId, and the rows are sorted by ascending UserId.
                var queryData = db.Users.Join(db.ClinicianDetails.Where(x => x.SpecialityId == 8), a => a.UserId, b => b.UserId, (a, b) => new
                {
                    UserId = a.UserId,
                    Email = a.Email,
                    Mobile = a.Mobile,
                    Gender = a.Gender,
                    DOB = a.DOB,
                    RoleId = a.RoleId,
                    Status = a.Status,
                    CreatedDate = a.CreatedDate,
                    UpdatedDate = a.UpdatedDate,
                    AddedBy = a.AddedBy,
                    UserName = a.UserName,
                    alternateMobileNumber = a.alternateMobileNumber,
                    UserArabicName = a.UserArabicName,
                    ProviderId = b.ClinicianId,
                    SpecialityId = b.SpecialityId,
                    EmploymentTypeId = b.EmploymentTypeId,
                    PtType = b.PtType,
                    LocationId = b.LocationId

                }).OrderBy(x => x.UserId).ToList();


                return new Ret { status = true, message = FetchMessage(queryData, "Driver"), data = queryData ?? null };

            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAllDrivers(int Id)
        {
            try
            {
                // Returns every driver of ambulance Id, newest DriverId first. Null text columns
                // become empty strings and a null AddedBy becomes 0, so callers get no nulls in
                // those fields.
                var queryData = db.Driver.Join(db.ClinicianDetails, a => a.UserId, b => b.UserId, (a, b) => new
                {
                    DriverId = a.DriverId,
                    Name = a.Name != null ? a.Name : "",
                    Gender = a.Gender != null ? a.Gender : "",
                    Category = a.Category != null ? a.Category : "",
                    LicenceId = a.LicenceId != null ? a.LicenceId : "",
                    ExpiryDate = a.ExpiryDate,
                    LicenceType = a.LicenceType != null ? a.LicenceType : "",
                    ActiveStatus = a.ActiveStatus != null ? a.ActiveStatus : "",
                    AddedBy = a.AddedBy != null ? a.AddedBy : 0,
                    AmbulanceId = a.AmbulanceId,
                    UserId = a.UserId,
                    ProviderId = b.ClinicianId
                }).Where(x => x.AmbulanceId == Id).OrderByDescending(x => x.DriverId).ToList();

                if (queryData == null)
                {
                    return new Ret { status = false, data = queryData, message = NoDataMessage() };
                }

                else
                {
                    return new Ret { status = true, data = queryData, message = FetchMessage(queryData, "Driver") };
                }
            }
            catch (Exception)
            {
                // Any query failure ends with status false and no data.
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
