/*
 * Keeps reschedule reason records through an Entity Framework context created once per
 * RescheduleReasonModel instance. Each method returns a Ret whose status and message come from the
 * MasterModel helpers, and none of them throws. Save inserts when Id is zero and otherwise
 * overwrites the row with the passed values. Active returns only rows whose Status is exactly
 * "Active". UpdateStatus changes a single row's status.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models
{
    public class RescheduleReasonModel : MasterModel
    {
        private readonly DornevioDbContext db = new DornevioDbContext();

        public Ret Save(RescheduleReasonEntity entity, JwtStatus jwtData)
        {
            try
            {
                // The current user is recorded as AddedBy on every save, including edits of
                // existing reasons.
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = System.DateTime.Now;

                // An Id of zero adds a row. Any other Id attaches the entity with all columns
                // marked modified, so fields the caller leaves unset overwrite stored values.
                var res = entity.Id == 0
                    ? this.db.RescheduleReason.Add(entity)
                    : this.db.RescheduleReason.Update(entity);

                // Built before SaveChanges, so it sees the Id as passed in.
                var successMessage = SaveSuccessMessage(entity.Id, "Reschedule Reason");
                this.db.SaveChanges();

                return new Ret { status = true, message = successMessage };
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
                var data = db.RescheduleReason.Where(x => x.Id == id).FirstOrDefault();
                // When no reason matches, data is an empty object and status remains true.
                return new Ret { status = true, message = FetchMessage(data, "Reschedule Reason"), data = data != null ? data : new { } };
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
                var data = db.RescheduleReason.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Reschedule Reason"), data = data != null ? data : new { } };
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
                var data = db.RescheduleReason.Where(x => x.Status == "Active").ToList();
                return new Ret { status = true, message = FetchMessage(data, "Reschedule Reason"), data = data != null ? data : new { } };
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
                // A missing reason makes dbData null, so the status assignment throws and a
                // failed-save result is returned.
                var dbData = db.RescheduleReason.Where(x => x.Id == entity.Id).FirstOrDefault();
                dbData.Status = entity.Status;
                string msg = UpdateStatusMessage("Reschedule Reason");
                this.db.SaveChanges();
                return new Ret { status = true, message = msg };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
