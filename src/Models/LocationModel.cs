/*
 * Keeps location records in the database through one Entity Framework context. Save inserts or
 * updates depending on the id, GetById and the two list methods read rows, and UpdateStatus
 * changes only the status of an existing row. Each method wraps its work in a try block and turns
 * any exception into a Ret with status false and a message from the MasterModel helpers, so
 * callers check the status flag instead of catching.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Convert = System.Convert;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models;

public class LocationModel : MasterModel
{
    /// <summary>
    /// Created once per model instance, so all methods called on the same instance share one change
    /// tracker.
    /// </summary>
    DornevioDbContext db = new DornevioDbContext();


    public Ret Save(LocationEntity entity, JwtStatus jwtData)
    {
        try
        {
            // AddedBy is overwritten with the caller's user id on updates as well as inserts.
            entity.AddedBy = jwtData.UserId;
            entity.UpdatedDate = DateTime.Now;
            // A zero id is treated as a new row and added; any other id is attached as modified,
            // so every column is written from the incoming entity.
            var data = entity.LocationId == 0 ? db.Location.Add(entity) : db.Location.Update(entity);
            // The message is built before SaveChanges runs, from the id as it stands at that
            // point.
            var msg = SaveSuccessMessage(entity.LocationId, "Location");
            db.SaveChanges();
            return new Ret { status = true, message = msg };
        }
        catch (Exception)
        {
            return new Ret { status = false, message = FailedSaveMessage() };
        }

    }



    //Get Location by Id
    public Ret GetById(int id)
    {
        try
        {
            var data = db.Location.Where(x => x.LocationId == id).FirstOrDefault();
            // When no row matches, status stays true and data is an empty object; for example, id
            // 999 with no row still reports success with FetchMessage's text for null.
            return new Ret { status = true, message = FetchMessage(data, "Location"), data = data == null ? new { } : data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



    // Get All Location Mode : JWT
    public Ret GetAll()
    {
        try
        {
            // The group join followed by DefaultIfEmpty is a left join, so a location whose City
            // value matches no city still appears. City holds an id, so it goes through
            // Convert.ToInt32 to compare with city.Id, and results come newest id first.
            var data = (from a in db.Location
                        join city in db.City.AsEnumerable() on Convert.ToInt32(a.City) equals city.Id into cityGroup
                        from c in cityGroup.DefaultIfEmpty()
                        select new
                        {
                            a.LocationId,
                            a.LocationName,
                            a.AddedBy,
                            a.CreatedDate,
                            a.UpdatedDate,
                            City = c.CityName,
                            a.Status,
                            CityId = a.City
                        })
                       .OrderByDescending(x => x.LocationId).ToList();
            return new Ret { status = true, message = FetchMessage(data, "Location"), data = data == null ? new { } : data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }


    // Get All Location Mode : Without Token
    public Ret GetAllWithoutToken()
    {
        try
        {
            var data = db.Location.ToList();
            return new Ret { status = true, message = FetchMessage(data, "Location"), data = data == null ? new { } : data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



    // Status Change Model : Location
    public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
    {
        try
        {


            // If no row has this id, data is null, the next line throws, and the catch returns
            // FailedSaveMessage.
            var data = db.Location.Where(x => x.LocationId == entity.Id).FirstOrDefault();

            data.Status = entity.Status;
            var msg = UpdateStatusMessage("Location");
            db.SaveChanges();
            return new Ret { status = true, message = msg };
        }
        catch (Exception)
        {
            return new Ret { status = false, message = FailedSaveMessage() };
        }
    }
}
