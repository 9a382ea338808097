/*
 * Reads and writes Source of Referral rows through one DornevioDbContext that each instance
 * creates and keeps for all its calls. Every method catches any exception and answers with a Ret:
 * status true plus a message from the inherited MasterModel helpers, or status false plus a fixed
 * failure or no-data message. Save inserts or updates, three readers return one row, all rows or
 * the "Active" rows, and UpdateStatus rewrites the Status of an existing row.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class SourceofReferralModel : MasterModel
    {
        private readonly DornevioDbContext db = new();

        public Ret Save(SourceofReferralEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;
                // An Id of 0 queues an insert. Any other Id goes to Update, which marks every
                // column modified, so the stored row is overwritten with what the caller sent.
                var save = entity.Id == 0 ? db.SourceofReferral.Add(entity) : db.SourceofReferral.Update(entity);
                // The message is built before SaveChanges, which writes the generated key into Id
                // on insert, so it still sees the Id the caller sent.
                var message = SaveSuccessMessage(entity.Id, "Source of Referral");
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
                var data = db.SourceofReferral.Where(x => x.Id == id).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(data, "Source of Referral"), data = (object)data ?? new { } };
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
                var data = db.SourceofReferral.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Source of Referral"), data = (object)data ?? new { } };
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
                var data = db.SourceofReferral.Where(x => x.Status == "Active").ToList();
                return new Ret { status = true, message = FetchMessage(data, "Source of Referral"), data = (object)data ?? new { } };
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
                var data = db.SourceofReferral.Where(x => x.Id == entity.Id).FirstOrDefault();
                // With no row for entity.Id, data is null, so this line throws and the catch
                // returns the failed-save result.
                data.Status = entity.Status;
                var message = UpdateStatusMessage("Source of Referral");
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
