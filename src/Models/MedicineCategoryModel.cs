/*
 * Manages medicine categories through one context per model instance. Save inserts when the id is
 * zero and otherwise updates, stamping the current user and time. GetById returns a single entity,
 * GetAll returns the id, name and status of every category, and UpdateStatus changes only the
 * status column. Exceptions are caught in each method and reported as a failed Ret.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models;

public class MedicineCategoryModel : MasterModel
{
    DornevioDbContext db = new DornevioDbContext();



    public Ret Save(MedicineCategoryEntity entity, JwtStatus jwtData)
    {
        try
        {
            entity.AddedBy = jwtData.UserId;
            entity.UpdatedDate = DateTime.Now;
            // The id decides the path: zero adds a new category, anything else overwrites all
            // columns of the existing one.
            var data = entity.MedicineCategoryId == 0 ? db.MedicineCategory.Add(entity) : db.MedicineCategory.Update(entity);
            // SaveSuccessMessage is given the id before the database assigns one to a new row.
            var msg = SaveSuccessMessage(entity.MedicineCategoryId, "Medicine Category");
            db.SaveChanges();
            return new Ret { status = true, message = msg };
        }
        catch (Exception)
        {
            return new Ret { status = false, message = FailedSaveMessage() };
        }

    }



    //Get Medicine Category by Id
    public Ret GetById(int id)
    {
        try
        {
            var data = db.MedicineCategory.Where(x => x.MedicineCategoryId == id).FirstOrDefault();

            // A null lookup becomes an empty object, so data is never null in the response.
            return new Ret { status = true, message = FetchMessage(data, "Medicine Category"), data = data == null ? new { } : data };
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
            // Only id, name and status are projected, so the list does not expose the audit
            // columns.
            var data2 = (from a in db.MedicineCategory
                         select new
                         {
                             a.MedicineCategoryId,
                             a.CategoryName,
                             a.Status
                         }
                         ).ToList();

            // No categories returns status true with NoDataMessage rather than an empty list.
            if (data2.Count == 0)
                return new Ret { status = true, message = NoDataMessage(), data = new { } };

            return new Ret { status = true, message = FetchMessage(data2, "Medicine Category"), data = data2 };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }





    // Status Change Model : Medicine Category
    public Ret UpdateStatus(StatusUpdate entity)
    {
        try
        {
            // An unknown id makes data null, so the assignment below throws and the catch reports
            // NoDataMessage.
            var data = db.MedicineCategory.Where(x => x.MedicineCategoryId == entity.Id).FirstOrDefault();

            data.Status = entity.Status;
            db.SaveChanges();
            return new Ret { status = true, message = UpdateStatusMessage("Medicine Category") };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



}
