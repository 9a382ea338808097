/*
 * Stores offer records and the image file attached to each offer, wrapping every result in a Ret
 * that carries a status flag, a message and optional data. Each model instance creates its own
 * database context, which all its methods share, so entities loaded or added by one call stay
 * tracked for later calls on the same instance. Save inserts or updates a record. GetById and
 * GetAll read records back. AddOfferImage writes an uploaded file to disk and then records its
 * file name on the matching offer row. Exceptions are caught and returned as a failed Ret instead
 * of being thrown.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
namespace DORNEVIO.Models
{
    public class OfferModel : MasterModel
    {
        readonly DornevioDbContext db = new();
        public Ret Save(OfferEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                // An OfferId of 0 marks a new offer and is added; any other value is attached as
                // modified, so every column of the passed entity is written.
                var save = entity.OfferId == 0 ? db.Offer.Add(entity) : db.Offer.Update(entity);
                // The message is built before SaveChanges, so it receives the OfferId as passed
                // in, which is 0 for a new offer.
                var message = SaveSuccessMessage(entity.OfferId, "Offer");
                // Nothing reaches the database until this call; if it throws, the catch returns a
                // failed Ret.
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        public Ret GetById(int id)
        {
            try
            {
                object data = db.Offer.Where(x => x.OfferId == id).FirstOrDefault();
                // When no row matches, FetchMessage still sees null, but callers get an empty
                // object rather than null as data.
                return new Ret { status = true, message = FetchMessage(data, "Offer"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret GetAll()
        {
            try
            {
                // The whole table is loaded into memory with no filtering or paging.
                var data = db.Offer.ToList();
                if (data == null) return new Ret { status = true, message = NoDataMessage(), data = data };
                return new Ret { status = true, message = FetchMessage(data, "Offer"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret AddOfferImage(ProfilePhoto profilephoto)
        {
            try
            {
                var commonLogic = new CommonLogic();

                string Img = "";
                string profilePhotoExtension = "";


                if (profilephoto.Image != null)
                {
                    profilePhotoExtension = Path.GetExtension(profilephoto.Image.FileName.ToString());
                    // The upload folder is resolved against the process's current directory and is
                    // created on first use.
                    if (!Directory.Exists(Path.GetFullPath(@"Uploads/Offer/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath(@"Uploads/Offer/"));
                    }
                    // For an upload named "banner.png" on offer 7, this gives "banner_Offer7", and
                    // the saved path ends in "Uploads/Offer/banner_Offer7.png".
                    Img = Path.GetFileNameWithoutExtension(profilephoto.Image.FileName.ToString()) + "_Offer" + profilephoto.Id.ToString();
                    var profilePhotoPath = Path.GetFullPath(@"Uploads/Offer/" + Img + profilePhotoExtension).Replace("~\\", "");
                    var profilePhotoUploadCompleted = commonLogic.upload(profilephoto.Image, profilePhotoPath, false);
                    // A failed disk write returns before the offer row is touched.
                    if (!profilePhotoUploadCompleted)
                        return new Ret { status = false, message = FailedSaveMessage() };

                }

                var service = db.Offer.Where(x => x.OfferId == profilephoto.Id).FirstOrDefault();
                // With no image supplied, both parts are still empty strings, so the stored Image
                // becomes empty.
                service.Image = Img + profilePhotoExtension.ToString();
                db.SaveChanges();
                return new Ret { status = true, message = SaveSuccessMessage(1, "Service Image"), data = service.Image };

            }
            catch (Exception ex)
            {
                // Only the exception message and a local timestamp are logged, at Information
                // level.
                Log.Information(" Error " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }

        }
    }
}
