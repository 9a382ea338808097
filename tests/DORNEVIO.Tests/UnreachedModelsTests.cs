/*
 * Calls the model classes for ambulances, banks, medicines and offers directly instead of through
 * routes, and checks their failure answers. Each call builds a fresh model. Saves and status
 * changes that take an acting user get a JwtStatus with UserId 1. Rows are found again by their
 * unique names. Medicine stock rows are added with raw SQL before the stock and availability lists
 * are read.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Tests
{
    /// <summary>The models no route reaches, through their public calls.</summary>
    [Collection("api")]
    public class UnreachedModelsTests
    {
        /// <summary>
        /// The shared acting user, passed to every Save and to the bank's UpdateStatus.
        /// </summary>
        private static readonly JwtStatus admin = new JwtStatus { UserId = 1 };

        /// <summary>
        /// The collection fixture is taken but nothing from it is kept; the tests use only static
        /// helpers on Api.
        /// </summary>
        public UnreachedModelsTests(Api api) { }

        [Fact]
        public void AmbulanceIsSavedUpdatedAndReadBack()
        {
            var name = Api.Unique("ambulance");
            // Save returns the saved entity as its data, so the generated AmbulanceId can be used
            // for the lookups that follow.
            var saved = (AmbulanceEntity)new AmbulanceModel().Save(new AmbulanceEntity { Name = name, Year = 2020 }, admin).data;
            var created = (AmbulanceEntity)new AmbulanceModel().GetById(saved.AmbulanceId).data;
            Assert.Equal(name, created.Name);

            // Passing the existing id makes Save update that row instead of adding one.
            var updated = new AmbulanceModel().Save(new AmbulanceEntity { AmbulanceId = saved.AmbulanceId, Name = name + "-2", Year = 2021 }, admin);
            Assert.Equal("Ambulance updated successfully", updated.message);
            var read = (AmbulanceEntity)new AmbulanceModel().GetById(saved.AmbulanceId).data;
            // The update changes the name but keeps the CreatedDate set on creation.
            Assert.Equal((name + "-2", created.CreatedDate), (read.Name, read.CreatedDate));
        }

        [Fact]
        public void BankIsSavedListedAndDeactivated()
        {
            var name = Api.Unique("bank");
            Assert.True(new BankModel().Save(new BankEntity { BankName = name }, admin).status);
            // The bank is found again in GetAll by its unique name before its id is used.
            var bank = ((List<BankEntity>)new BankModel().GetAll().data).Single(x => x.BankName == name);
            Assert.Equal(name, ((BankEntity)new BankModel().GetById(bank.Id).data).BankName);
            Assert.Contains((List<BankEntity>)new BankModel().Active().data, x => x.Id == bank.Id);

            // Marking the bank Inactive takes it out of the Active list while GetById can still
            // read it.
            Assert.True(new BankModel().UpdateStatus(new StatusUpdate { Id = bank.Id, Status = "Inactive" }, admin).status);
            Assert.DoesNotContain((List<BankEntity>)new BankModel().Active().data, x => x.Id == bank.Id);
        }

        [Fact]
        public void MedicineListsShowCategoryManufacturerAndStock()
        {
            // The category and manufacturer are inserted first, so the medicine can point at them
            // and the lists can show their names.
            var category = Api.Insert(new MedicineCategoryEntity { CategoryName = Api.Unique("category"), AddedBy = 1 });
            var maker = Api.Insert(new ManufacturerEntity { ManufacturerName = Api.Unique("maker"), AddedBy = 1 });
            var name = Api.Unique("medicine");
            Assert.True(new MedicineModel().Save(new MedicineEntity
            {
                MedicineName = name, MedicineCategoryId = category.MedicineCategoryId, ManufacturerId = maker.ManufacturerId, ReOrderLevel = 10
            }, admin).status);

            var listed = ((List<AllMedicine>)new MedicineModel().GetAll().data).Single(x => x.MedicineName == name);
            // GetAll joins in the category and manufacturer names.
            Assert.Equal((category.CategoryName, maker.ManufacturerName), (listed.CategoryName, listed.ManufacturerName));
            Assert.Equal(name, ((MedicineEntity)new MedicineModel().GetById(listed.MedicineId).data).MedicineName);
            // Without stock it is not available.
            Assert.DoesNotContain((List<AvailableMedicine>)new MedicineModel().GetAllAvailableMedicine().data, x => x.MedicineId == listed.MedicineId);

            using (var db = new DornevioDbContext())
            {
                // ExecuteSql turns the interpolated values into parameters. The first purchase has
                // 20 bought and 12 sold, and expires in a year. The second has 5 bought and none
                // sold, and expired yesterday.
                db.Database.ExecuteSql($@"INSERT INTO ""MedicinePurchase"" (""PurchaseNumber"", ""MedicineId"", ""PurchaseQty"", ""SaleQty"", ""ExpiryDate"")
                    VALUES ('P-1', {listed.MedicineId}, 20, 12, {DateTime.Today.AddYears(1)}), ('P-0', {listed.MedicineId}, 5, 0, {DateTime.Today.AddDays(-1)})");
            }
            var stock = ((List<MedicineStock>)new MedicineModel().GetMedicineStock().data).Where(x => x.MedicineName == name).ToList();
            var live = stock.Single(x => x.PurchaseNumber == "P-1");
            // The balance is 20 minus 12, so 8. With 8 against the reorder level of 10, the row is
            // flagged, and it is not expired.
            Assert.Equal((20, 12, 8, "No", "Yes"), (live.PurchaseQty, live.SaleQty, live.BalanceQty, live.IsExpired, live.IsReorderLevel));
            Assert.Equal("Yes", stock.Single(x => x.PurchaseNumber == "P-0").IsExpired);

            // Expired stock does not count; an inactive medicine is not available.
            var available = ((List<AvailableMedicine>)new MedicineModel().GetAllAvailableMedicine().data).Single(x => x.MedicineId == listed.MedicineId);
            // The quantity is 8 from the live purchase alone, not 13 with the expired 5 added.
            Assert.Equal((8, category.CategoryName, maker.ManufacturerName), (available.Quantity, available.CategoryName, available.ManufacturerName));
            // Unlike the bank's, the medicine's UpdateStatus takes no acting user.
            Assert.True(new MedicineModel().UpdateStatus(new StatusUpdate { Id = listed.MedicineId, Status = "Inactive" }).status);
            Assert.DoesNotContain((List<AvailableMedicine>)new MedicineModel().GetAllAvailableMedicine().data, x => x.MedicineId == listed.MedicineId);
        }

        [Fact]
        public void OfferIsSavedAndGetsItsImage()
        {
            var name = Api.Unique("offer");
            Assert.True(new OfferModel().Save(new OfferEntity { OfferName = name }, admin).status);
            var offer = ((List<OfferEntity>)new OfferModel().GetAll().data).Single(x => x.OfferName == name);

            using var bytes = new MemoryStream(new byte[] { 1, 2, 3 });
            // A three-byte upload named flyer.png under the form field Image.
            var image = new FormFile(bytes, 0, bytes.Length, "Image", "flyer.png");
            var reply = new OfferModel().AddOfferImage(new ProfilePhoto { Id = offer.OfferId, Image = image });
            string file = reply.data;
            // The stored name is the upload's base name, then _Offer and the offer id, then its
            // extension.
            Assert.Equal("flyer_Offer" + offer.OfferId + ".png", file);
            var path = Path.GetFullPath("Uploads/Offer/" + file);
            // The file is written under Uploads/Offer relative to the working directory and holds
            // the uploaded bytes. The test deletes it before checking the entity.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
            File.Delete(path);
            // The file name is also recorded as the offer's Image.
            Assert.Equal(file, ((OfferEntity)new OfferModel().GetById(offer.OfferId).data).Image);
        }

        [Fact]
        public void UnknownIdsAreRefused()
        {
            Assert.Equal("No data found", new AmbulanceModel().GetById(-1).message);
            // An id that matches no ambulance makes Save fail instead of inserting a row.
            Assert.False(new AmbulanceModel().Save(new AmbulanceEntity { AmbulanceId = int.MaxValue }, admin).status);
            Assert.False(new BankModel().UpdateStatus(new StatusUpdate { Id = -1, Status = "Inactive" }, admin).status);
            Assert.False(new MedicineModel().UpdateStatus(new StatusUpdate { Id = -1, Status = "Inactive" }).status);
            // An unknown offer with no image is refused.
            Assert.False(new OfferModel().AddOfferImage(new ProfilePhoto { Id = -1 }).status);
        }
    }
}
