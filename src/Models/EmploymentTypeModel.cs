/*
 * Saves and reads employment type records through an Entity Framework context, and wraps each
 * outcome in a Ret holding a status flag, a message and optional data. Save inserts or updates a
 * record, the three Get methods read records, and UpdateStatus changes one record's Status. Every
 * method catches exceptions and returns status false with a generic message instead of throwing.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class EmploymentTypeModel :Helpers.MasterModel
    {
        /// <summary>
        /// One context per model instance, shared by all its methods, so entities loaded or
        /// attached by earlier calls stay tracked for later ones.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        public Ret Save(EmploymentTypeEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // An Id of 0 means a new row, so it is added; any other Id is attached with
                // Update, which marks every column modified.
                var reponseMessage = entity.EmploymentTypeId == 0
                    ? db.EmploymentType.Add(entity)
                    : db.EmploymentType.Update(entity);

                // The message is built before SaveChanges, so it sees the Id as passed in, for
                // example 0 for a new record.
                var reponse = SaveSuccessMessage(entity.EmploymentTypeId, "Employment Type");

                db.SaveChanges();


                return new Ret
                {
                    status = true,
                    message = reponse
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
                var entity = db.EmploymentType
                               .Where(x => x.EmploymentTypeId == id).FirstOrDefault();
                // FirstOrDefault yields null when no row matches, so data falls back to an empty
                // object while status stays true.
                return new Ret
                {
                    status = true,
                    message = FetchMessage(entity, "Employment Type"),
                    data = entity ?? new object()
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
                // ToList returns an empty list for an empty table, never null, so data is always
                // this list.
                var entity = db.EmploymentType.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(entity, "Employment Type"),
                    data = entity ?? new object()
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

        public Ret GetAllWithoutToken()
        {
            try
            {
                // Same query as GetAll but takes no JWT data.
                var entity = db.EmploymentType.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(entity, "Employment Type"),
                    data = entity ?? new object()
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

        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                // If no row has this Id, res is null and setting Status throws, which the catch
                // turns into the failed-save message.
                var res = db.EmploymentType.Where(x => x.EmploymentTypeId == entity.Id)
                          .FirstOrDefault();
                res.Status = entity.Status;

                var reponse = UpdateStatusMessage("Employment Type");

                db.SaveChanges();


                return new Ret
                {
                    status = true,
                    message = reponse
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
