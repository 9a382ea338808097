/*
 * Handles city records with the same save, fetch and status-change flow as the other master-data
 * models, through one database context held by the instance. Save stamps the current user from the
 * JWT data and the current time, then inserts when Id is 0 or updates otherwise. The read methods
 * return rows or an empty result with status true. UpdateStatus edits the Status of a single
 * existing row.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    public class CityModel : MasterModel
    {
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(CityEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // With Update, all properties of the incoming city are written, including any the
                // caller did not fill.
                var data = (entity.Id == 0) ? db.City.Add(entity) : db.City.Update(entity);
                // Computed while a new city's Id is still 0, before SaveChanges runs.
                String message = SaveSuccessMessage(entity.Id, "City");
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
                // A missing city yields null and then an empty object with status true, so status
                // alone does not show whether a row was found.
                object data = db.City.Where(x => x.Id == id).FirstOrDefault();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "City"),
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
                object data = db.City.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "City"),
                    data = data ?? new { }
                };
            }
            catch
            {
                // Any query failure ends here and is reported as no data rather than as an error.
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
                object data = db.City.Where(x => x.Status == "Active").ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "City"),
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
                // Because the loaded row is tracked, only its Status is changed; an unknown Id
                // throws on the next line and the catch returns the failed-save message.
                var data = db.City.Where(x => x.Id == entity.Id).FirstOrDefault();
                data.Status = entity.Status;
                String msg = UpdateStatusMessage("City");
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
