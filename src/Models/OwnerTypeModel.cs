/*
 * Manages owner types, which are records that carry a text Status such as "Active". Save inserts
 * or updates a record and stamps it with the saving user and the current time. The read methods
 * return one record, all records, or only active ones, and UpdateStatus changes just the Status
 * column of an existing row. Every method shares one database context per instance and turns
 * exceptions into a failed Ret.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class OwnerTypeModel : MasterModel
    {
        readonly DornevioDbContext db = new();
        public Ret Save(OwnerTypeEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                // The local time is stamped on every save, for new rows as well as updates.
                entity.UpdatedDate = DateTime.Now;
                // An Id of 0 means insert; any other Id updates the row with that key using all of
                // the entity's values.
                var save = entity.Id == 0 ? db.OwnerType.Add(entity) : db.OwnerType.Update(entity);
                var message = SaveSuccessMessage(entity.Id, "Owner Type");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        public Ret GetById(int id)
        {
            try
            {
                object data = db.OwnerType.Where(x => x.Id == id).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(data, "Owner Type"), data = data ?? new { } };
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
                object data = db.OwnerType.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Owner Type"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret Active()
        {
            try
            {
                // The filter keeps only rows whose Status is exactly "Active"; rows given any
                // other status through UpdateStatus are left out.
                object data = db.OwnerType.Where(x => x.Status == "Active").ToList();
                return new Ret { status = true, message = FetchMessage(data, "Owner Type"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                // If the Id is unknown, the next line throws, and the catch turns that into a
                // failed Ret.
                var data = db.OwnerType.Where(x => x.Id == entity.Id).FirstOrDefault()!;
                // The status text is stored as given, and UpdatedDate is not changed here.
                data.Status = entity.Status;
                var message = UpdateStatusMessage("Owner Type");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }


}
