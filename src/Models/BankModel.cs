/*
 * Stores and reads Bank rows through a per-instance DornevioDbContext. Save inserts or updates
 * depending on Id, and UpdateStatus changes only the Status of an existing row. The three readers
 * return a single row, all rows, or only Active rows. Each method catches exceptions and returns a
 * Ret with status false and a stock message, without logging.
 */
using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using DORNEVIO.Helpers;
using JWT = DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class BankModel : MasterModel
    {
        private DornevioDbContext db = new DornevioDbContext();

        /// <summary>
        /// AddedBy is stamped with the JWT user and UpdatedDate with local time on every save,
        /// updates included.
        /// </summary>
        public Ret Save(BankEntity entity, JWT.JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // Id 0 means insert. Any other Id is attached with Update, which marks every
                // column as modified, so fields the caller leaves unset are written as their
                // defaults.
                EntityEntry<BankEntity> bankData = (entity.Id == 0) ? db.Bank.Add(entity) : db.Bank.Update(entity);
                // The message is built before SaveChanges, while entity.Id still holds the value
                // the caller sent.
                string message = SaveSuccessMessage(entity.Id, "Bank");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message
                };
            }
            catch (Exception)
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
                // A missing id still gives status true, with an empty object as data and null
                // passed to FetchMessage.
                var getData = db.Bank.Where(x => x.Id == id).FirstOrDefault();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Bank"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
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
                // An empty table gives an empty list as data and still reports status true.
                var getData = db.Bank.ToList();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Bank"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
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
                // Only rows whose Status is exactly Active are returned.
                var getData = db.Bank.Where(x => x.Status == "Active").ToList();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Bank"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        public Ret UpdateStatus(StatusUpdate entity, JWT.JwtStatus jwData)
        {
            try
            {
                // An unknown Id leaves getData null, so setting Status throws and the catch
                // returns the failed-save message.
                var getData = db.Bank.Where(x => x.Id == entity.Id).FirstOrDefault();
                getData.Status = entity.Status;

                string message = UpdateStatusMessage("Bank");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message
                };
            }
            catch (Exception)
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
