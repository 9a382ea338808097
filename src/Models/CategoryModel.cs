using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    /// <summary>
    /// Maintains vehicle category records through a per-instance database context and reports every
    /// outcome as a Ret with a status and a helper-built message. Save picks insert or update by Id
    /// and stamps the saving user and time. GetById, GetAll and Active read rows, and UpdateStatus
    /// loads one row and changes its Status. Failures are caught in each method and returned with
    /// status false.
    /// </summary>
    public class CategoryModel : MasterModel
    {
        DornevioDbContext db = new DornevioDbContext();

        public Ret Save(CategoryEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // Update attaches the incoming object with all properties marked modified, so an
                // update has to carry every column, not only the changed ones; Add is used only
                // when Id is 0.
                var data = (entity.Id == 0) ? db.Category.Add(entity) : db.Category.Update(entity);
                // Taken before SaveChanges, so an insert is still seen with Id 0.
                String message = SaveSuccessMessage(entity.Id, "Vehicle Category");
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
                object data = db.Category.Where(x => x.Id == id).FirstOrDefault();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Category"),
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
                object data = db.Category.ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Category"),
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
                // Matches only rows whose Status equals "Active" exactly; no match still yields an
                // empty list and status true.
                object data = db.Category.Where(x => x.Status == "Active").ToList();
                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Vehicle Category"),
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
                // The row is tracked once loaded, so setting Status and calling SaveChanges writes
                // just that change; an Id with no row makes the next line throw, and the catch
                // returns the failed-save result.
                var data = db.Category.Where(x => x.Id == entity.Id).FirstOrDefault();
                data.Status = entity.Status;
                String msg = UpdateStatusMessage("Vehicle Category");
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
