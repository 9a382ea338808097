/*
 * Reads and deletes consultation documents tied to appointments through the shared db context.
 * Reads join each document to the user whose UserId matches its AddedBy, so documents without such
 * a user are left out. Deletion removes the database row and then the stored file. Both methods
 * log any exception's message and return a Ret with status false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using RestSharp;
using Serilog;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        #region Consultation

        public Ret GetConsultationDocuments(int Id)
        {
            try
            {
                // Filtered after projection; for example, Id 7 keeps only rows whose AppointmentId
                // is 7.
                var info = db.ConsultationDocuments
                        .Join(db.Users, a => a.AddedBy, b => b.UserId, (a, b) => new
                        {
                            Id = a.Id,
                            AppointmentId = a.AppointmentId,
                            FileName = a.FileName,
                            Description = a.Description,
                            CreatedDate = a.CreatedDate,
                            AddedBy = a.AddedBy,
                            userName = b.UserName
                        }).Where(x=>x.AppointmentId == Id).ToList();

                // The unfiltered list is queried on every call but returned only in the Id 0 case
                // below.
                var info2 = db.ConsultationDocuments
                       .Join(db.Users, a => a.AddedBy, b => b.UserId, (a, b) => new
                       {
                           Id = a.Id,
                           AppointmentId = a.AppointmentId,
                           FileName = a.FileName,
                           Description = a.Description,
                           CreatedDate = a.CreatedDate,
                           AddedBy = a.AddedBy,
                           userName = b.UserName
                       }).ToList();

                // Id 0 returns every document when nothing is stored under appointment 0.
                // Otherwise the filtered list is returned, even if empty.
                if(Id == 0 && info.Count == 0)
                    return new Ret { status = true, data = info2, message = "Data loded successfully." };

                return new Ret { status = true, data = info, message = "Data loded successfully." };
            }
            catch (Exception ex)
            {
                Log.Information($"GetConsultationDocuments at {DateTime.Now.ToString()} message {ex.Message}");
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }
        public Ret DeleteConsultationDocument(int Id)
        {
            try
            {
                var message = "";
                var employee = db.ConsultationDocuments.Where(x => x.Id == Id).FirstOrDefault();
                // GetFullPath resolves the relative folder against the current directory. If no
                // record is found, this is just the folder path, and it goes unused.
                string filePath = Path.GetFullPath("Uploads/ConsultationDocuments/" + employee?.FileName);
                // An unknown Id still returns status true, with an empty message.
                if (employee != null)
                {
                    db.ConsultationDocuments.Remove(employee);
                    // The row is saved before the file is touched, so an exception from
                    // File.Delete leaves the row removed while the catch reports status false.
                    db.SaveChanges();

                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    message = "Record deleted successfully.";
                }

                return new Ret { status = true, message = message };
            }
            catch (Exception ex)
            {
                Log.Information("DeleteConsultationDocument at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        #endregion
    }
}
