/*
 * Drives the save, list, lookup and status routes of each master-data controller, then the token
 * and user checks that guard them. Property names are passed in per controller because replies
 * name their fields differently. Each name comes from Api.Unique, so a test finds only its own row
 * among rows left by earlier runs. The inactive-user test writes its user directly through
 * DornevioDbContext and then calls the API with a token for that user's id.
 */
using DORNEVIO.Entities;

namespace DORNEVIO.Tests
{
    /// <summary>The master data and the token and access gates in front of them.</summary>
    [Collection("api")]
    public class MasterDataTests
    {
        private readonly Api api;
        public MasterDataTests(Api api) => this.api = api;

        /// <summary>
        /// Each row gives the controller, its name property, its id property and its route for
        /// active rows. Rows with "Active" are also checked to leave that list once deactivated.
        /// Rows with GetAllWithoutToken are only checked to be listed. A null route skips both
        /// checks.
        /// </summary>
        [Theory]
        [InlineData("Brand", "Brand", "Id", "Active")]
        [InlineData("CancelReason", "Reason", "Id", "Active")]
        [InlineData("Category", "Category", "Id", "Active")]
        [InlineData("City", "CityName", "Id", "Active")]
        [InlineData("Company", "CompanyName", "Id", "Active")]
        [InlineData("OwnerType", "OwnerType", "Id", "Active")]
        [InlineData("Relation", "RelationName", "Id", "Active")]
        [InlineData("RescheduleReason", "Reason", "Id", "Active")]
        [InlineData("SourceofReferral", "SourceofReferral", "Id", "Active")]
        [InlineData("VehicleType", "VehicleType", "Id", "Active")]
        [InlineData("EmploymentType", "EmploymentType", "EmploymentTypeId", "GetAllWithoutToken")]
        [InlineData("Location", "LocationName", "LocationId", "GetAllWithoutToken")]
        [InlineData("Speciality", "SpecialityName", "SpecialityId", "GetAllWithoutToken")]
        [InlineData("SubSpeciality", "SubSpecialityName", "SubSpecialityId", "GetAllWithoutToken")]
        [InlineData("SubServiceLevel", "ServiceSubLevelName", "SubServiceLevelId", "GetAllWithoutToken")]
        [InlineData("Manufacturer", "ManufacturerName", "ManufacturerId", null)]
        [InlineData("MedicineCategory", "CategoryName", "MedicineCategoryId", null)]
        public void SaveReadBackAndChangeStatus(string controller, string nameField, string idField, string activeRoute)
        {
            var name = Api.Unique(controller);
            Assert.True(api.Post(controller + "/Save", new Dictionary<string, object> { [nameField] = name, ["Status"] = "Active" }).Ok());

            var saved = api.Post(controller + "/GetAll", new { Id = 0 }).Data().Find(nameField, name);
            var id = saved.Get(idField).GetInt32();
            if (activeRoute != null)
                Assert.Contains(api.Post(controller + "/" + activeRoute, new { Id = 0 }).Data().EnumerateArray(), x => x.Str(nameField) == name);
            // For SubServiceLevel the GetById check is skipped, so its row is checked through
            // GetAll only.
            if (controller != "SubServiceLevel")
                Assert.Equal(name, api.Post(controller + "/GetById", new { Id = id }).Data().Str(nameField));

            Assert.True(api.Post(controller + "/UpdateStatus", new { Id = id, Status = "Inactive" }).Ok());
            // The row is found again by name in GetAll, because an inactive row still appears
            // there with its new status.
            Assert.Equal("Inactive", api.Post(controller + "/GetAll", new { Id = 0 }).Data().Find(nameField, name).Str("Status"));
            if (activeRoute == "Active")
                Assert.DoesNotContain(api.Post(controller + "/Active", new { Id = 0 }).Data().EnumerateArray(), x => x.Str(nameField) == name);
        }

        [Fact]
        public void SavingAnExistingIdUpdatesIt()
        {
            var name = Api.Unique("city");
            api.Post("City/Save", new { CityName = name });
            var id = api.Post("City/GetAll").Data().Find("CityName", name).Get("Id").GetInt32();
            // The first save had no Id and created the row. Passing the Id found in GetAll makes
            // the same route update it, which the reply message and GetById confirm.
            var reply = api.Post("City/Save", new { Id = id, CityName = name + "-renamed" });
            Assert.Equal("City updated successfully", reply.Str("Message"));
            Assert.Equal(name + "-renamed", api.Post("City/GetById", new { Id = id }).Data().Str("CityName"));
        }

        [Fact]
        public void NewSubServiceLevelsAreNumberedInOrder()
        {
            api.Post("SubServiceLevel/Save", new { ServiceSubLevelName = Api.Unique("a") });
            api.Post("SubServiceLevel/Save", new { ServiceSubLevelName = Api.Unique("b") });
            // Sorting by id puts the two rows just saved last, as the tests of this collection do
            // not run in parallel.
            var codes = api.Post("SubServiceLevel/GetAll").Data().EnumerateArray()
                .OrderBy(x => x.Get("SubServiceLevelId").GetInt32()).Select(x => x.Str("ServiceSubLevelCode")).ToList();
            Assert.Equal('S', codes[^2][0]);
            // Codes are the letter S followed by a number, and each new row gets the next number:
            // if the earlier code is S12, the later one must be S13.
            Assert.Equal(int.Parse(codes[^2][1..]) + 1, int.Parse(codes[^1][1..]));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("wrong")]
        [InlineData("expired")]
        [InlineData("garbage")]
        public void BadTokensAreRefused(string kind)
        {
            // The four cases are: no token, a token signed with a different key, a token that
            // expired ten seconds ago, and a string that is not a JWT.
            string token = kind switch
            {
                null => null,
                "wrong" => Api.Token(1, key: "another-key-of-the-same-length-0123456789abcdef"),
                "expired" => Api.Token(1, seconds: -10),
                _ => "not-a-jwt",
            };
            var name = Api.Unique("city");
            var reply = api.Post("City/Save", new { CityName = name }, token);
            Assert.False(reply.Ok());
            // Every case sets TokenExpired, so the flag marks any token failure and not only
            // expiry.
            Assert.True(reply.Get("TokenExpired").GetBoolean());
            // GetAll runs with the default token to confirm the refused save wrote nothing.
            Assert.DoesNotContain(api.Post("City/GetAll").Data().EnumerateArray(), x => x.Str("CityName") == name);
        }

        [Fact]
        public void AUserWhoIsNotActiveIsRefusedByTheAccessCheck()
        {
            using var db = new DornevioDbContext();
            // The user is created inactive straight in the database, so the API's own save routes
            // are not needed to reach that state.
            var user = new UserEntity { UserName = Api.Unique("gone"), RoleId = 1, Status = "Inactive", CreatedDate = DateTime.Now };
            db.Users.Add(user);
            db.SaveChanges();

            var reply = api.Post("City/Save", new { CityName = Api.Unique("city") }, Api.Token(user.UserId));
            Assert.False(reply.Ok());
            // TokenExpired false separates a valid token whose user is refused from a token that
            // failed to validate.
            Assert.False(reply.Get("TokenExpired").GetBoolean());
            Assert.Equal("Unauthorized access!", reply.Str("Message"));
        }
    }
}
