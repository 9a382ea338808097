/*
 * Keeps Sub - Speciality rows in the database through a DornevioDbContext that each instance
 * creates and reuses for all its calls. Every method catches any exception and returns a Ret with
 * status false and a fixed message, so callers read status rather than handling errors. Save
 * inserts or updates by SubSpecialityId, GetById, GetAll and GetAllWithoutToken read rows, and
 * UpdateStatus sets Status on an existing row.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class SubSpecialityModel : MasterModel
    {
        private readonly DornevioDbContext db = new();

        public Ret Save(SubSpecialityEntity entity, JwtStatus jwtData)
        {
            try
            {
                // AddedBy is set to the calling user on updates too, not only on inserts.
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;
                var save = entity.SubSpecialityId == 0 ? db.SubSpeciality.Add(entity) : db.SubSpeciality.Update(entity);
                // The message is computed before SaveChanges puts the new key into
                // SubSpecialityId, so it sees the Id as the caller sent it, which is 0 for an
                // insert.
                var message = SaveSuccessMessage(entity.SubSpecialityId, "Sub - Speciality");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        public Ret GetById(int id)
        {
            try
            {

                var data = db.SubSpeciality.Where(x => x.SubSpecialityId == id).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(data, "Sub - Speciality"), data = (object)data ?? new { } };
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
                var data = db.SubSpeciality.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Sub - Speciality"), data = (object)data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret GetAllWithoutToken()
        {
            try
            {
                // Same query as GetAll, returning every row whatever its Status.
                var data = db.SubSpeciality.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Sub - Speciality"), data = (object)data ?? new { } };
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
                var data = db.SubSpeciality.Where(x => x.SubSpecialityId == entity.Id).FirstOrDefault();
                // No matching row leaves data null, and the throw here ends in the failed-save
                // result.
                data.Status = entity.Status;
                var message = UpdateStatusMessage("Sub - Speciality");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
