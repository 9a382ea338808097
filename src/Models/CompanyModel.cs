/*
 * Manages vehicle company records with one database context kept for the life of the instance.
 * Save records the saving user and time, then adds or updates by Id. GetById, GetAll and Active
 * read back rows. UpdateStatus loads a row and switches its Status. Each method returns a Ret,
 * with helper messages on success and status false after any caught exception.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    public class CompanyModel : MasterModel
    {
        /// <summary>
        /// One context per model instance, so tracked entities from earlier calls remain attached
        /// for later ones.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(CompanyEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // Id 0 queues an insert; otherwise Update marks every property modified, so the
                // incoming object overwrites the whole stored row.
                var data = (entity.Id == 0) ? db.Company.Add(entity) : db.Company.Update(entity);
                // Evaluated before the save, while a new company's Id is still 0.
                String message = SaveSuccessMessage(entity.Id, "Vehicle Company");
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
                // When no company has this id, data is null and the result carries an empty object
                // with status true.
                object data = db.Company.Where(x => x.Id == id).FirstOrDefault();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Company"),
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
                object data = db.Company.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Company"),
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
                // Only rows whose Status string equals "Active" are returned; an empty list still
                // counts as success.
                object data = db.Company.Where(x => x.Status == "Active").ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Company"),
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
                // An unknown Id makes data null, so the Status assignment throws and the catch
                // returns the failed-save result.
                var data = db.Company.Where(x => x.Id == entity.Id).FirstOrDefault();
                data.Status = entity.Status;
                String msg = UpdateStatusMessage("Vehicle Company");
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
