/*
 * Keeps Speciality rows, labelled "Provider Type" in every message, in the database through a
 * DornevioDbContext that each instance creates and reuses across its calls. Each method turns any
 * exception into a Ret with status false instead of throwing, and success messages come from the
 * inherited MasterModel helpers. Save inserts or updates by SpecialityId, the readers return one
 * row or all rows, and UpdateStatus sets Status on an existing row.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class SpecialityModel : MasterModel
    {
        private readonly DornevioDbContext db = new();

        public Ret Save(SpecialityEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;
                // A SpecialityId of 0 means insert. Otherwise Update attaches the entity with all
                // its columns marked modified.
                var save = entity.SpecialityId == 0 ? db.Speciality.Add(entity) : db.Speciality.Update(entity);
                var message = SaveSuccessMessage(entity.SpecialityId, "Provider Type");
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

                var data = db.Speciality.Where(x => x.SpecialityId == id).FirstOrDefault();
                // When no row matches, data is null, and the Ret carries an empty object instead,
                // still with status true.
                return new Ret { status = true, message = FetchMessage(data, "Provider Type"), data = (object)data ?? new { } };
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
                var data = db.Speciality.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Provider Type"), data = (object)data ?? new { } };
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
                // Runs the same query as GetAll.
                var data = db.Speciality.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Provider Type"), data = (object)data ?? new { } };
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
                var data = db.Speciality.Where(x => x.SpecialityId == entity.Id).FirstOrDefault();
                // A missing SpecialityId leaves data null, so this line throws and the catch
                // reports a failed save.
                data.Status = entity.Status;
                var message = UpdateStatusMessage("Provider Type");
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
