/*
 * Stores and reads services and packages through one Entity Framework context, returning each
 * result wrapped in a Ret with a status and a message. Save either inserts a new service with a
 * generated code or copies form values onto an existing one. For type "Package" it then rebuilds
 * the package's lines through InsertPackageServices, which may create hidden "PackageService" rows
 * and rewrites the package's corporate and non-corporate prices from its lines. GetById returns
 * one service with its lines, GetByPortfolioId and GetAll return lists, and AddServiceImage stores
 * an uploaded file and records its name. Each public method catches exceptions and reports a
 * failed Ret or, for the code generator, "0".
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DORNEVIO.Models
{
    public class ServiceModel : MasterModel
    {
        /// <summary>
        /// One context serves every method of an instance. InsertPackageServices relies on it
        /// returning the same tracked ServiceEntity that Save has just added or changed, so the
        /// prices it sets land on that object before Save's final SaveChanges.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        /// <summary>
        /// Returns status true with a save message, or status false after logging the exception. On
        /// update, an unknown ServiceId leaves model null, so its first assignment throws and the
        /// catch reports failure.
        /// </summary>
        public Ret Save(PackageServiceEntity entityForm, JwtStatus jwData)
        {
            string saveMessage = string.Empty;
            try
            {
                // ServiceId 0 means a new row; any other value updates the row with that id.
                if (entityForm.ServiceId == 0)
                {
                    // SubServiceId and PortfolioId go through Convert.ToInt32, which turns a null
                    // into 0. A missing sub-service is therefore looked up and counted as level 0
                    // by GenerateServiceTypeCode.
                    var model = new ServiceEntity
                    {
                        ServiceId = entityForm.ServiceId,
                        ServiceName = entityForm.ServiceName,
                        Description = entityForm.Description,
                        Charge = entityForm.Charge,
                        AddedBy = jwData.UserId,
                        CreatedDate = DateTime.Now,
                        VAT = entityForm.VAT,
                        ConsultationType  = entityForm.ConsultationType,
                        Total = entityForm.Total,
                        ServiceTime = entityForm.ServiceTime,
                        PortfolioId = entityForm.PortfolioId,
                        ArabicServiceName= entityForm.ArabicServiceName,
                        OrderBy = entityForm.OrderBy,
                        IsPackage =  entityForm.IsPackage,
                        Visits  = entityForm.Visits,
                        Type = entityForm.Type,
                        UOM = entityForm.UOM,
                        UnifiedCode = entityForm.UnifiedCode,
                        ServiceTypeCode = GenerateServiceTypeCode(entityForm.Type, Convert.ToInt32(entityForm.SubServiceId), Convert.ToInt32(entityForm.PortfolioId)),
                        SubServiceId = entityForm.SubServiceId,
                        SubSpecialityId = entityForm.SubSpecialityId ?? 0,
                        ProviderId = entityForm.ProviderId ?? 0,
                        CorporatePrice = entityForm.CorporatePrice,
                        NonCorporatePrice = entityForm.NonCorporatePrice,
                        CorporatePricePerVisit = entityForm.CorporatePricePerVisit,
                        NonCorporatePricePerVisit = entityForm.NonCorporatePricePerVisit,
                        Insurance = entityForm.Insurance,
                        IntervalVisit = entityForm.IntervalVisit,
                        FinanceLevelRevenue = entityForm.FinanceLevelRevenue,
                        Status = entityForm.Status,
                    };
                    db.Service.Add(model);
                    // Saved here first so the database assigns model.ServiceId, which the package
                    // lines need as their PackageId.
                    db.SaveChanges();

                    // Type must equal "Package" exactly, case included. For any other type, stored
                    // package lines are left untouched.
                    if(entityForm.Type == "Package")
                    {
                        InsertPackageServices(entityForm.PackageServices, model.ServiceId, model.Type);
                        db.SaveChanges();
                    }
                    
                    // entityForm.ServiceId is still 0 here, since only model received the
                    // generated id, so the message is built from 0 rather than from the new id.
                    saveMessage = SaveSuccessMessage(entityForm.ServiceId, entityForm.Type);
                }
                else
                {
                    // Fields not copied below, such as AddedBy, CreatedDate, Image and Status,
                    // keep their stored values. ServiceTypeCode is taken from the form, not
                    // regenerated.
                    var model = db.Service.Where(x => x.ServiceId == entityForm.ServiceId).FirstOrDefault();
                    model.ServiceName = entityForm.ServiceName;
                    model.Description = entityForm.Description;
                    model.ServiceTime = entityForm.ServiceTime;
                    model.ArabicServiceName = entityForm.ArabicServiceName;
                    model.Charge = entityForm.Charge;
                    model.ConsultationType = entityForm.ConsultationType;
                    model.VAT = entityForm.VAT;
                    model.Total = entityForm.Total;
                    model.PortfolioId = entityForm.PortfolioId;
                    model.OrderBy = entityForm.OrderBy;
                    model.UpdatedDate = DateTime.Now;
                    model.IsPackage = entityForm.IsPackage;
                    model.Visits = entityForm.Visits;
                    model.Type = entityForm.Type;
                    model.UOM = entityForm.UOM;
                    model.UnifiedCode = entityForm.UnifiedCode;
                    model.ServiceTypeCode = entityForm.ServiceTypeCode;
                    model.SubServiceId = entityForm.SubServiceId;
                    model.SubSpecialityId = entityForm.SubSpecialityId ?? 0;
                    model.ProviderId = entityForm.ProviderId ?? 0;
                    model.CorporatePrice = entityForm.CorporatePrice;
                    model.NonCorporatePrice = entityForm.NonCorporatePrice;
                    model.CorporatePricePerVisit = entityForm.CorporatePricePerVisit;
                    model.NonCorporatePricePerVisit = entityForm.NonCorporatePricePerVisit;
                    model.Insurance = entityForm.Insurance;
                    model.IntervalVisit = entityForm.IntervalVisit;
                    model.FinanceLevelRevenue = entityForm.FinanceLevelRevenue;

                    if (entityForm.Type == "Package")
                    {
                        // InsertPackageServices saves several times, which also writes the field
                        // changes above. It then replaces the CorporatePrice and NonCorporatePrice
                        // copied from the form with totals computed from the lines.
                        InsertPackageServices(entityForm.PackageServices, model.ServiceId, model.Type);
                        db.SaveChanges();
                    }

                    saveMessage = SaveSuccessMessage(entityForm.ServiceId, entityForm.Type);
                }
                // Writes whatever is still pending, including the package prices that
                // InsertPackageServices sets without saving.
                db.SaveChanges();

                Ret ret = new Ret
                {
                    status = true,
                    message = saveMessage,
                };
                return ret;
            }
            catch (Exception e)
            {
                // Only the exception message is logged; the caller gets a generic failure message.
                Log.Information("Save Service at " + DateTime.Now.ToString() + " message " + e.Message);
                Ret ret = new Ret
                {
                    status = false,
                    message = FailedSaveMessage(),
                };
                return ret;
            }
        }

        /// <summary>
        /// Replaces every line of a package with the given list and recomputes the package's prices
        /// from them. The removal is saved before any new line is built, so an exception while
        /// building leaves the package without lines. An empty list removes all lines and sets both
        /// prices to 0.
        /// </summary>
        private void InsertPackageServices(List<PackageServices> packageService, int packageId, string type)
        {
            List<PackageServices> existingPS = db.PackageServices.Where(x => x.PackageId == packageId).ToList();
            if (existingPS.Count > 0)
            {
                db.PackageServices.RemoveRange(existingPS);
                db.SaveChanges();
            }

            List<PackageServices> packageServices = new List<PackageServices>();
            // Read from the shared context, this is the same tracked object Save is working with,
            // so the prices set at the end appear on it.
            ServiceEntity packageServiceEntity = db.Service.Where(x => x.ServiceId == packageId).FirstOrDefault();
            decimal corPrice = 0;
            decimal nonCorPrice = 0;
            decimal discount = 0;
            decimal adjustmentaPrice = 0;
            decimal corPricePerVisit = 0;
            decimal nonCorPricePerVisit = 0;
            foreach (var packageServiceItem in packageService)
            {
                // A line with ServiceId 0 names a service not yet stored; InsertNewPackageService
                // creates it and its new id is used. A zero or null corporate per-visit price
                // falls back to the non-corporate one. CorFinalPrice is visits times that price,
                // less the discount percent of it and the adjustment. For 3 visits at 100, 10
                // percent and 5 adjustment: 300 - (3000/100 + 5) = 265. A null discount counts as
                // none, while a null price or visit count leaves CorFinalPrice null.
                packageServices.Add(new PackageServices()
                {
                    ServiceId = packageServiceItem.ServiceId == 0 ? InsertNewPackageService(packageServiceItem) : packageServiceItem.ServiceId,
                    VisitDay = packageServiceItem.VisitDay,
                    TeleConsultation = packageServiceItem.TeleConsultation,
                    PackageId = packageId,
                    CorporatePricePerVisit = packageServiceItem.CorporatePricePerVisit == 0 || packageServiceItem.CorporatePricePerVisit == null ? packageServiceItem.NonCorporatePricePerVisit : packageServiceItem.CorporatePricePerVisit,
                    NonCorporatePricePerVisit = packageServiceItem.NonCorporatePricePerVisit,
                    PackageVisits = packageServiceItem.PackageVisits,
                    ServiceName = packageServiceItem.ServiceName,
                    NonCorporatePrice = packageServiceItem.NonCorporatePrice,
                    NewTotal = packageServiceItem.NewTotal,
                    FinalPrice = packageServiceItem.FinalPrice,
                    Discount = packageServiceItem.Discount,
                    AdjustmentPrice = packageServiceItem.AdjustmentPrice ?? 0,
                    CorFinalPrice = (packageServiceItem.CorporatePricePerVisit == 0 || packageServiceItem.CorporatePricePerVisit == null ? packageServiceItem.NonCorporatePricePerVisit * packageServiceItem.PackageVisits : packageServiceItem.CorporatePricePerVisit * packageServiceItem.PackageVisits) - ((((packageServiceItem.CorporatePricePerVisit == 0 || packageServiceItem.CorporatePricePerVisit == null ? packageServiceItem.NonCorporatePricePerVisit * packageServiceItem.PackageVisits : packageServiceItem.CorporatePricePerVisit * packageServiceItem.PackageVisits) * packageServiceItem.Discount) ?? 0) / 100 + (packageServiceItem.AdjustmentPrice ?? 0)),
                });

                discount = packageServiceItem.Discount ?? 0;
                adjustmentaPrice = packageServiceItem.AdjustmentPrice ?? 0;
                corPricePerVisit = (packageServiceItem.CorporatePricePerVisit == 0 || packageServiceItem.CorporatePricePerVisit == null ? packageServiceItem.NonCorporatePricePerVisit : packageServiceItem.CorporatePricePerVisit) ?? 0;
                nonCorPricePerVisit = packageServiceItem.NonCorporatePricePerVisit ?? 0;
                // The running totals repeat CorFinalPrice's formula with nulls read as 0 and sum
                // it over all lines. With the example above, both totals grow by 265 because the
                // corporate price fell back to the non-corporate one. The (decimal) cast throws on
                // a null PackageVisits, and Save's catch turns that into a failure.
                corPrice = corPrice + ((decimal)packageServiceItem.PackageVisits * corPricePerVisit - (((decimal)packageServiceItem.PackageVisits * corPricePerVisit * discount / 100) + adjustmentaPrice));
                nonCorPrice = nonCorPrice + ((decimal)packageServiceItem.PackageVisits * nonCorPricePerVisit - (((decimal)packageServiceItem.PackageVisits * nonCorPricePerVisit * discount / 100) + adjustmentaPrice));


            }
            // Lines are added in one batch after the loop. The hidden services made by
            // InsertNewPackageService were already saved one at a time.
            db.PackageServices.AddRange(packageServices);
            db.SaveChanges();
            packageServiceEntity.CorporatePrice = corPrice;
            packageServiceEntity.NonCorporatePrice = nonCorPrice;
            // Only marks the package for update; the caller's next SaveChanges writes the prices.
            db.Service.Update(packageServiceEntity);
        }

        /// <summary>
        /// Creates a minimal service row of type "PackageService" for a package line that has none.
        /// It saves at once so the generated ServiceId can be stored on the line. GetById marks
        /// lines pointing at such rows with Existing false.
        /// </summary>
        private int InsertNewPackageService(PackageServices packageServices)
        {
            var servicesEntity = new ServiceEntity()
            {
                ServiceName = packageServices.ServiceName,
                Type = "PackageService",
                NonCorporatePrice = packageServices.NonCorporatePrice,
                NonCorporatePricePerVisit = packageServices.NonCorporatePricePerVisit,
                Visits = packageServices.PackageVisits
            };
            db.Service.Add(servicesEntity);
            db.SaveChanges();

            return servicesEntity.ServiceId;
        }

        /// <summary>
        /// Returns one service with its package lines. The join with Portfolio is an inner join, so
        /// a service whose PortfolioId matches no portfolio yields data null.
        /// </summary>
        public Ret GetById(int id)
        {
            try
            {


                var Object = (from a in db.Service
                              join b in db.Portfolio on a.PortfolioId equals b.PortfolioId
                              select new
                              {
                                  a.PortfolioId,
                                  a.ServiceId,
                                  a.ServiceName,
                                  a.ServiceTime,
                                  a.Description,
                                  a.VAT,
                                  a.Charge,
                                  a.Total,
                                  a.AddedBy,
                                  b.PortfolioName,
                                  a.ArabicServiceName,
                                  a.Image,
                                  b.ArabicPortfolioName,
                                  a.OrderBy,
                                  a.IsPackage,
                                  a.Visits,
                                  a.Type,
                                  a.UOM,
                                  a.UnifiedCode,
                                  a.ServiceTypeCode,
                                  a.SubServiceId,
                                  a.SubSpecialityId,
                                  a.ProviderId,
                                  a.CorporatePrice,
                                  a.NonCorporatePrice,
                                  a.CorporatePricePerVisit,
                                  a.NonCorporatePricePerVisit,
                                  a.Insurance,
                                  a.IntervalVisit,
                                  a.FinanceLevelRevenue,
                                  a.Status,
                                  a.ConsultationType,
                                  PackageServices = (from aa in db.PackageServices.AsEnumerable()
                                                     join bb in db.Service on aa.ServiceId equals bb.ServiceId into packageServices
                                                     from cc in packageServices.DefaultIfEmpty()
                                                     select new
                                                     {
                                                         // Lines are selected by PackageId equal to the
                                                         // requested id. Existing is true for any line whose
                                                         // service has a type other than "PackageService".
                                                         // Nullable amounts are read as 0 and a missing name
                                                         // as empty.
                                                         aa.PackageId,
                                                         aa.id,
                                                         aa.ServiceId,
                                                         aa.TeleConsultation,
                                                         aa.VisitDay,
                                                         cc.PortfolioId,
                                                         CorporatePricePerVisit = aa.CorporatePricePerVisit ?? 0,
                                                         NonCorporatePricePerVisit = aa.NonCorporatePricePerVisit ?? 0,
                                                         PackageVisits = aa.PackageVisits ?? 0,
                                                         ServiceName = aa.ServiceName ?? "",
                                                         NonCorporatePrice = aa.NonCorporatePrice ?? 0,
                                                         NewTotal = aa.NewTotal ?? 0,
                                                         FinalPrice = aa.FinalPrice ?? 0,
                                                         Discount = aa.Discount ?? 0,
                                                         AdjustmentPrice = aa.AdjustmentPrice ?? 0,
                                                         Existing = cc.Type == "PackageService" ? false : true,
                                                         CorFinalPrice = aa.CorFinalPrice ?? 0
                                                     }).Where(x => x.PackageId == id).ToList()
                              }).FirstOrDefault(x => x.ServiceId == id);

                var list = new Ret
                {
                    status = true,
                    message = FetchMessage(Object, "Service"),
                    data = Object,
                };
                return list;
            }
            catch (Exception e)
            {
                // Failures are reported as no data and, unlike Save, are not logged.
                Ret ret = new Ret
                {
                    status = false,
                    message = NoDataMessage(),
                };
                return ret;
            }
        }

        public Ret GetByPortfolioId(int id)
        {
            try
            {


                // Returns full stored rows, not a projection, for services whose PortfolioId
                // equals id. An empty list comes back when none match.
                object Object = (from a in db.Service where a.PortfolioId == id select a).ToList();
                var list = new Ret
                {
                    status = true,
                    message = FetchMessage(Object, "Service"),
                    data = Object ?? new{},

                };
                return list;
            }
            catch (Exception e)
            {
                Ret ret = new Ret
                {
                    status = false,
                    message = NoDataMessage(),
                };
                return ret;
            }
        }

        /// <summary>
        /// Every service, package and package line, with its portfolio's name (empty when it has
        /// none), ordered as Portfolio/GetAll orders: by OrderBy, nulls last.
        /// </summary>
        public Ret GetAll(JwtStatus jwData)
        {
            try
            {
                // The left join keeps services with no portfolio. Sorting on OrderBy == null puts
                // false before true, which is how nulls end up last. ServiceId as the last key
                // fixes the order among equal OrderBy values.
                var data = (from a in db.Service
                            join b in db.Portfolio on a.PortfolioId equals b.PortfolioId into portfolios
                            from b in portfolios.DefaultIfEmpty()
                            orderby a.OrderBy == null, a.OrderBy, a.ServiceId
                            select new
                            {
                                a.PortfolioId,
                                a.ServiceId,
                                a.ServiceName,
                                a.ServiceTime,
                                a.Description,
                                a.VAT,
                                a.Charge,
                                a.Total,
                                a.AddedBy,
                                PortfolioName = b.PortfolioName ?? "",
                                a.ArabicServiceName,
                                a.Image,
                                ArabicPortfolioName = b.ArabicPortfolioName ?? "",
                                a.OrderBy,
                                a.IsPackage,
                                a.Visits,
                                a.Type,
                                a.UOM,
                                a.UnifiedCode,
                                a.ServiceTypeCode,
                                a.SubServiceId,
                                a.SubSpecialityId,
                                a.ProviderId,
                                a.CorporatePrice,
                                a.NonCorporatePrice,
                                a.CorporatePricePerVisit,
                                a.NonCorporatePricePerVisit,
                                a.Insurance,
                                a.IntervalVisit,
                                a.FinanceLevelRevenue,
                                a.Status,
                                a.ConsultationType,
                            }).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Service"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("GetAll Service at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// The code of a new service: its portfolio's code, its sub-service level's code and its
        /// type, then its number among the services of that type in that portfolio and sub-service
        /// level, e.g. "P3-S007-PACKAGE-002". Parts that are missing are left out; on any failure
        /// the code is "0", as the other code generators give.
        /// </summary>
        public string GenerateServiceTypeCode(string type, int subServiceId, int portfolioId)
        {
            try
            {
                var portfolioCode = db.Portfolio.Where(x => x.PortfolioId == portfolioId).Select(x => x.PortfolioCode).FirstOrDefault();
                var subServiceCode = db.SubServiceLevel.Where(x => x.SubServiceLevelId == subServiceId).Select(x => x.ServiceSubLevelCode).FirstOrDefault();
                // The count is taken before the new row is saved, so the first service of a kind
                // gets 001. A null SubServiceId counts as 0, matching the 0 that Save passes for a
                // missing one.
                int count = db.Service.Count(x => x.Type == type && x.PortfolioId == portfolioId && (x.SubServiceId ?? 0) == subServiceId);
                // Spaces are removed and letters upper-cased, so type "Home Visit" gives
                // "HOMEVISIT"; a null type yields a null part that is dropped. D3 pads to three
                // digits without capping, so a count of 999 gives "1000".
                var parts = new[] { portfolioCode, subServiceCode, type?.Replace(" ", "").ToUpper(), (count + 1).ToString("D3") };
                return string.Join("-", parts.Where(x => !string.IsNullOrEmpty(x)));
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Stores an optional uploaded image under Uploads/Service, resolved against the process's
        /// current directory. It records the file name on the service whose ServiceId equals
        /// profilephoto.Id and returns that name as data. Without an image, PhotoPath and extension
        /// stay empty, so the stored name becomes empty.
        /// </summary>
        public Ret AddServiceImage(ProfilePhoto profilephoto)
        {
            try
            {
                CommonLogic ts = new CommonLogic();
                string PhotoPath = "";
                string extension = "";
                if (profilephoto.Image != null)
                {
                    extension = Path.GetExtension(profilephoto.Image.FileName.ToString());
                    if (!Directory.Exists(Path.GetFullPath("Uploads/Service/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/Service/"));
                    }
                    // The stored name is the upload's own base name plus "_service" and the id.
                    // For example, "scan.png" for service 12 becomes "scan_service12.png".
                    PhotoPath = Path.GetFileNameWithoutExtension(profilephoto.Image.FileName.ToString()) + "_service" + profilephoto.Id.ToString();
                    string imagepath = Path.GetFullPath("Uploads/Service/" + PhotoPath + extension).Replace("~\\", "");
                    var status = ts.upload(profilephoto.Image, imagepath, false);
                    // A failed upload returns before the database is touched.
                    if (!status)
                        return new Ret { status = false, message = FailedSaveMessage() };
                }
               
                // An unknown id leaves model null, so the next line throws and the catch reports
                // failure.
                var model = db.Service.Where(x => x.ServiceId == profilephoto.Id).FirstOrDefault();
                model.Image = PhotoPath + extension.ToString();

                db.SaveChanges();

                Ret ret = new Ret
                {
                    status = true,
                    message = SaveSuccessMessage(1, "Service Image"),
                    data = model.Image,
                };

                return ret;
            }
            catch (Exception e)
            {
                Log.Information(" Error " + DateTime.Now.ToString() + " message " + e.Message);
                Ret ret = new Ret
                {
                    status = false,
                    message = FailedSaveMessage(),
                };
                return ret;
            }
        }
    }
}
