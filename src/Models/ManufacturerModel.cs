/*
 * Stores and reads manufacturer records through a context kept for the model's lifetime. Save
 * chooses insert or update from the id and stamps the caller's user id and the current time. The
 * reads return either one entity or a projected list, and UpdateStatus loads a row and sets its
 * status. Each method catches exceptions and reports them as a Ret with status false.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models;

public class ManufacturerModel : MasterModel
{
    DornevioDbContext db = new DornevioDbContext();



    public Ret Save(ManufacturerEntity entity, JwtStatus jwtData)
    {
        try
        {
            entity.AddedBy = jwtData.UserId;
            entity.UpdatedDate = DateTime.Now;
            // A zero id adds a row. A nonzero id marks every column of that row as modified, so
            // callers must send the full entity.
            var data = entity.ManufacturerId == 0 ? db.Manufacturer.Add(entity) : db.Manufacturer.Update(entity);
            var msg = SaveSuccessMessage(entity.ManufacturerId, "Manufacturer");
            db.SaveChanges();
            return new Ret { status = true, message = msg };
        }
        catch (Exception)
        {
            return new Ret { status = false, message = FailedSaveMessage() };
        }

    }



    //Get Manufacturer by Id
    public Ret GetById(int id)
    {
        try
        {
            // FirstOrDefault yields null for an unknown id, which the return below swaps for an
            // empty object while keeping status true.
            var data = db.Manufacturer.Where(x => x.ManufacturerId == id).FirstOrDefault();

            return new Ret { status = true, message = FetchMessage(data, "Manufacturer"), data = data == null ? new { } : data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }




    public Ret GetAll(int id)
    {
        try
        {
            // The projection returns six columns, so audit fields such as AddedBy and UpdatedDate
            // are left out of the list.
            var data2 = (from a in db.Manufacturer
                         select new
                         {
                             a.ManufacturerId,
                             a.ManufacturerName,
                             a.Address,
                             a.Mobile,
                             a.Details,
                             a.Status
                         }
                         ).ToList();

            // An empty table still counts as success: status true, NoDataMessage, and an empty
            // object in place of the list.
            if (data2.Count == 0)
                return new Ret { status = true, message = NoDataMessage(), data = new { } };

            return new Ret { status = true, message = FetchMessage(data2, "Manufacturer"), data = data2 };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }





    // Status Change Model : Manufacturer
    public Ret UpdateStatus(StatusUpdate entity)
    {
        try
        {
            // A missing id leaves data null, setting Status then throws, and the catch returns
            // NoDataMessage.
            var data = db.Manufacturer.Where(x => x.ManufacturerId == entity.Id).FirstOrDefault();

            data.Status = entity.Status;
            db.SaveChanges();
            return new Ret { status = true, message = UpdateStatusMessage("Manufacturer") };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



}
