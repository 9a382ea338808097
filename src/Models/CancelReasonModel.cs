/*
 * Stores and reads cancel-reason records through one database context per model instance. Each
 * result is wrapped in a Ret holding a status flag and a message from the MasterModel helpers.
 * Save inserts or updates depending on whether Id is zero. The readers fetch one row, all rows or
 * only Active rows, and UpdateStatus changes the Status of an existing row. Each method catches
 * any exception and returns a Ret with status false instead of throwing.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    public class CancelReasonModel : MasterModel
    {
        /// <summary>
        /// Shared by all methods, so entities loaded or attached in one call stay tracked by this
        /// same context for later calls on the instance.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(CancelReasonEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // Id 0 means a new row, which Add queues for insert; any other Id goes through
                // Update, which marks every column modified, so values the caller left unset are
                // written too.
                var data = (entity.Id == 0) ? db.CancelReason.Add(entity) : db.CancelReason.Update(entity);
                // Built before SaveChanges so the helper sees the Id as the caller sent it, 0 for
                // an insert.
                String message = SaveSuccessMessage(entity.Id, "Cancel Reason");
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
        public Ret GetById(int id)
        {
            try
            {
                // No matching row leaves data null, which becomes an empty object below while
                // status stays true.
                object data = db.CancelReason.Where(x => x.Id == id).FirstOrDefault();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Cancel Reason"),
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
        public Ret GetAll()
        {
            try
            {
                object data = db.CancelReason.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Cancel Reason"),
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

        public Ret Active()
        {
            try
            {
                object data = db.CancelReason.Where(x => x.Status == "Active").ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Cancel Reason"),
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

        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                // An unknown Id leaves data null, the next line throws, and the catch reports a
                // failed save rather than a missing row.
                var data = db.CancelReason.Where(x => x.Id == entity.Id).FirstOrDefault();
                data.Status = entity.Status;
                String msg = UpdateStatusMessage("Cancel Reason");
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = msg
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

    }
}
