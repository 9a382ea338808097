/*
 * Checks the catalogue routes: lab tests, portfolios and their sub service levels, services and
 * packages with their prices, clinician cost periods, drivers and supply requests. Most tests save
 * through a route and then find the record again in a list reply by a name made with Api.Unique,
 * so rows left by other tests don't match. A few tests insert users straight through
 * DornevioDbContext. NewPortfolio and NewService wrap this save-then-find step and return the
 * matching JSON element.
 */
using DORNEVIO.Entities;
using System.Text.Json;

namespace DORNEVIO.Tests
{
    /// <summary>Lab tests, portfolios, services and packages, clinician costs, drivers, supply requests.</summary>
    [Collection("api")]
    public class CatalogueTests
    {
        /// <summary>
        /// Injected from the shared "api" collection fixture, so these tests share one API and
        /// database with the other test classes.
        /// </summary>
        private readonly Api api;
        public CatalogueTests(Api api) => this.api = api;

        /// <summary>
        /// A random id from 1,000,000 up, used for labs, clinicians and ambulances that need no row
        /// of their own, so a list filtered by it is unlikely to hold another test's rows.
        /// </summary>
        private static int AnyId() => Random.Shared.Next(1_000_000, int.MaxValue);

        /// <summary>
        /// The save reply is not read for an id; the new portfolio is found in GetAll by its unique
        /// name instead.
        /// </summary>
        private JsonElement NewPortfolio()
        {
            var name = Api.Unique("portfolio");
            Assert.True(api.Post("Portfolio/Save", new { PortfolioName = name }).Ok());
            return api.Post("Portfolio/GetAll").Data().Find("PortfolioName", name);
        }

        /// <summary>
        /// The service name is read off the anonymous body by reflection, so every body passed here
        /// must have a ServiceName property; otherwise GetProperty returns null and the call
        /// throws.
        /// </summary>
        private JsonElement NewService(int portfolioId, object body)
        {
            Assert.True(api.Post("Service/Save", body).Ok());
            var name = (string)body.GetType().GetProperty("ServiceName").GetValue(body);
            return api.Post("Service/GetByPortfolioId", new { Id = portfolioId }).Data().Find("ServiceName", name);
        }

        [Fact]
        public void LabTestsAreSavedFilteredByLabAndFoundByTheirPackage()
        {
            var lab = AnyId();
            var name = Api.Unique("CBC");
            // A save without LabTestId creates the test, which then reads back with Status
            // "Active"; the save at the next step with the id updates it instead.
            Assert.True(api.Post("LabTest/Save", new { LabTestName = name, Cost = 50, LabId = lab }).Ok());
            // token: null shows GetAll answers without a token.
            var saved = api.Post("LabTest/GetAll", token: null).Data().Find("LabTestName", name);
            var id = saved.Get("LabTestId").GetInt32();
            Assert.Equal("Active", saved.Str("Status"));

            Assert.Equal("Lab Test updated successfully", api.Post("LabTest/Save", new { LabTestId = id, LabTestName = name, Cost = 55, LabId = lab }).Str("message"));
            var byId = api.Post("LabTest/GetById", new { Id = id }).Data();
            Assert.Equal(55, byId.Get("Cost").GetDecimal());
            // The update changes the cost from 50 to 55 but keeps the CreatedDate from the first
            // save.
            Assert.Equal(saved.Str("CreatedDate"), byId.Str("CreatedDate"));

            // Filtering by lab lists only active tests: the same lab has one entry before the
            // status change and none after it.
            Assert.Equal(name, api.Post("LabTest/GetAllFilteredLabTests", new { Id = lab }, null).Data().EnumerateArray().Single().Str("LabTestName"));
            Assert.True(api.Post("LabTest/UpdateStatus", new { Id = id, Status = "Inactive" }).Ok());
            Assert.Empty(api.Post("LabTest/GetAllFilteredLabTests", new { Id = lab }, null).Data().EnumerateArray());

            var portfolio = NewPortfolio().Get("PortfolioId").GetInt32();
            // The package line has ServiceId 0 and only the lab test's name, yet
            // GetLabTestsByPackageId then returns that lab test.
            var package = NewService(portfolio, new
            {
                ServiceName = Api.Unique("pack"), PortfolioId = portfolio, Type = "Package",
                PackageServices = new[] { new { ServiceId = 0, ServiceName = name, PackageVisits = 1, NonCorporatePricePerVisit = 55 } }
            }).Get("ServiceId").GetInt32();
            var tests = api.Post("LabTest/GetLabTestsByPackageId", new { Id = package }, null).Data();
            Assert.Equal(id, tests.EnumerateArray().Single().Get("LabTestId").GetInt32());
        }

        [Fact]
        public void LabTestUpdatesOfUnknownIdsFail()
        {
            // Both a status change and a save naming an id that has no row are refused.
            Assert.False(api.Post("LabTest/UpdateStatus", new { Id = int.MaxValue, Status = "Inactive" }).Ok());
            Assert.False(api.Post("LabTest/Save", new { LabTestId = int.MaxValue, LabTestName = "x" }).Ok());
        }

        [Fact]
        public void PortfoliosAreNumberedInOrderAndPassTheirStatusToTheirSubServiceLevels()
        {
            var first = NewPortfolio();
            var second = NewPortfolio();
            // Codes are "P" and a number; portfolios saved one after the other get consecutive
            // numbers, e.g. P7 then P8, which [1..] strips back to 7 and 8.
            Assert.Equal('P', first.Str("PortfolioCode")[0]);
            Assert.Equal(int.Parse(first.Str("PortfolioCode")[1..]) + 1, int.Parse(second.Str("PortfolioCode")[1..]));
            var id = second.Get("PortfolioId").GetInt32();
            Assert.Equal(second.Str("PortfolioName"), api.Post("Portfolio/GetById", new { Id = id }).Data().Str("PortfolioName"));
            // A code edited out of the P-number form is passed over by the numbering.
            Assert.True(api.Post("Portfolio/Save", new { PortfolioId = id, PortfolioName = second.Str("PortfolioName"), PortfolioCode = "HOME" }).Ok());
            Assert.Matches("^P[0-9]+$", NewPortfolio().Str("PortfolioCode"));

            var level = Api.Unique("level");
            // The sub level save reply is not checked; the status assertions at the end show the
            // row exists.
            api.Post("SubServiceLevel/Save", new { ServiceSubLevelName = level, PortfolioId = id, Status = "Active" });
            // Setting the portfolio to "Inactive" also changes the status of its sub service
            // level, which was saved as "Active".
            Assert.True(api.Post("Portfolio/UpdateStatus", new { Id = id, Status = "Inactive" }).Ok());
            Assert.Equal("Inactive", api.Post("Portfolio/GetById", new { Id = id }).Data().Str("Status"));
            Assert.Equal("Inactive", api.Post("SubServiceLevel/GetAll").Data().Find("ServiceSubLevelName", level).Str("Status"));
        }

        [Theory]
        [InlineData("Portfolio/AddPortfolioImage", "Portfolio/GetById", "Portfolio", "_portfolio")]
        [InlineData("Service/AddServiceImage", "Service/GetById", "Service", "_service")]
        public void AnUploadedImageLandsUnderUploadsAndItsNameIsStored(string route, string getRoute, string folder, string suffix)
        {
            var portfolio = NewPortfolio().Get("PortfolioId").GetInt32();
            // For the portfolio case the image goes on the portfolio itself; for the service case
            // a service is first made inside it.
            var id = folder == "Portfolio" ? portfolio
                : NewService(portfolio, new { ServiceName = Api.Unique("svc"), PortfolioId = portfolio, Type = "Service" }).Get("ServiceId").GetInt32();
            // Sixteen random bytes, so the file read back can only have come from this upload.
            var bytes = Guid.NewGuid().ToByteArray();
            var form = new Dictionary<string, object> { ["Id"] = id, ["Image"] = bytes };
            // The name the route is expected to store: for id 42 in the portfolio case it is
            // "Image_portfolio42.txt".
            var stored = "Image" + suffix + id + ".txt";
            // Without a token the reply reports IstokenExpired as true.
            Assert.True(api.PostForm(route, form, null).Get("IstokenExpired").GetBoolean());
            // While the block is held the upload is refused, and the next line shows the record's
            // Image stays null, so a failed write stores no name.
            using (Api.Block(folder, stored))
                Assert.False(api.PostForm(route, form).Ok());
            Assert.Null(api.Post(getRoute, new { Id = id }).Data().Str("Image"));

            var reply = api.PostForm(route, form);
            Assert.Equal(stored, reply.Str("data"));
            // The file sits under Uploads/<folder> relative to the working directory and holds
            // exactly the uploaded bytes.
            Assert.Equal(bytes, File.ReadAllBytes(Path.GetFullPath("Uploads/" + folder + "/" + stored)));
            Assert.Equal(stored, api.Post(getRoute, new { Id = id }).Data().Str("Image"));
        }

        [Fact]
        public void ServicesGetCodesNumberedWithinTheirPortfolioSubServiceLevelAndType()
        {
            var portfolio = NewPortfolio();
            var pid = portfolio.Get("PortfolioId").GetInt32();
            var level = Api.Unique("level");
            api.Post("SubServiceLevel/Save", new { ServiceSubLevelName = level, PortfolioId = pid });
            var sub = api.Post("SubServiceLevel/GetAll").Data().Find("ServiceSubLevelName", level);
            // The expected code is the portfolio code, the sub level code and HOMEVISIT for type
            // "Home Visit", joined by dashes, with a number after the last dash.
            var prefix = portfolio.Str("PortfolioCode") + "-" + sub.Str("ServiceSubLevelCode") + "-HOMEVISIT-";

            string Code(object body) => NewService(pid, body).Str("ServiceTypeCode");
            var subId = sub.Get("SubServiceLevelId").GetInt32();
            // Numbers have three digits and count up within one portfolio, sub level and type:
            // 001, then 002. A package with no sub level has its own count and starts at
            // PACKAGE-001.
            Assert.Equal(prefix + "001", Code(new { ServiceName = Api.Unique("a"), PortfolioId = pid, SubServiceId = subId, Type = "Home Visit" }));
            Assert.Equal(prefix + "002", Code(new { ServiceName = Api.Unique("b"), PortfolioId = pid, SubServiceId = subId, Type = "Home Visit" }));
            Assert.Equal(portfolio.Str("PortfolioCode") + "-PACKAGE-001", Code(new { ServiceName = Api.Unique("c"), PortfolioId = pid, Type = "Package", PackageServices = Array.Empty<object>() }));
        }

        [Fact]
        public void APackageKeepsItsLinesAndPricesAndASaveReplacesThem()
        {
            var pid = NewPortfolio().Get("PortfolioId").GetInt32();
            var service = NewService(pid, new { ServiceName = Api.Unique("wound"), PortfolioId = pid, Type = "Service", NonCorporatePrice = 100 });
            var sid = service.Get("ServiceId").GetInt32();
            var newLine = Api.Unique("new");
            var name = Api.Unique("pack");
            // The first line points at the existing service; the second has ServiceId 0, so the
            // save creates a new service of type "PackageService" for it.
            var package = NewService(pid, new
            {
                ServiceName = name, PortfolioId = pid, Type = "Package",
                PackageServices = new object[]
                {
                    new { ServiceId = sid, ServiceName = service.Str("ServiceName"), PackageVisits = 2, NonCorporatePricePerVisit = 100, CorporatePricePerVisit = 90, Discount = 10, AdjustmentPrice = 5 },
                    new { ServiceId = 0, ServiceName = newLine, PackageVisits = 1, NonCorporatePricePerVisit = 55, NonCorporatePrice = 55 },
                }
            });
            var id = package.Get("ServiceId").GetInt32();
            // Corporate 2×90 − 10% − 5 + 55, non-corporate 2×100 − 10% − 5 + 55.
            Assert.Equal(212, package.Get("CorporatePrice").GetDecimal());
            Assert.Equal(230, package.Get("NonCorporatePrice").GetDecimal());

            var lines = api.Post("Service/GetById", new { Id = id }).Data().Get("PackageServices");
            var existing = lines.Find("ServiceName", service.Str("ServiceName"));
            // Existing is true for a line that points at a service saved before, and false for a
            // line whose service was created by the package save.
            Assert.True(existing.Get("Existing").GetBoolean());
            // The existing line alone: 2 × 90 = 180, less 10% is 162, less the 5 adjustment is
            // 157.
            Assert.Equal(157, existing.Get("CorFinalPrice").GetInt32());
            var added = lines.Find("ServiceName", newLine);
            Assert.False(added.Get("Existing").GetBoolean());
            Assert.Equal("PackageService", api.Post("Service/GetAll").Data().Find("ServiceId", added.Str("ServiceId")).Str("Type"));

            // Saving again with the package's ServiceId updates it, and the count of 2 afterwards
            // shows the new lines replace the old ones rather than adding to them.
            Assert.Equal("Package updated successfully", api.Post("Service/Save", new
            {
                ServiceId = id, ServiceName = name, PortfolioId = pid, Type = "Package",
                PackageServices = new object[]
                {
                    new { ServiceId = sid, ServiceName = service.Str("ServiceName"), PackageVisits = 1, NonCorporatePricePerVisit = 100, Discount = 10 },
                    new { ServiceId = 0, ServiceName = Api.Unique("unpriced"), PackageVisits = 1 },
                }
            }).Str("message"));
            var after = api.Post("Service/GetById", new { Id = id }).Data();
            Assert.Equal(2, after.Get("PackageServices").GetArrayLength());
            // A discount with no adjustment price still comes off; a line without prices counts 0.
            Assert.Equal(90, after.Get("PackageServices").Find("ServiceId", sid.ToString()).Get("CorFinalPrice").GetInt32());
            // Non-corporate total: 1 × 100 less 10% is 90, plus 0 for the unpriced line.
            Assert.Equal(90, after.Get("NonCorporatePrice").GetDecimal());
        }

        [Fact]
        public void ANewClinicianRateClosesThePreviousRateOfItsCostTypeTheDayBefore()
        {
            // A random clinician id is enough; cost rows need no user row here.
            var clinician = AnyId();
            void Save(object body) => Assert.True(api.Post("ClinicianCost/Save", body).Ok());
            // Two hourly rates and one fixed rate. The hourly rate from 2026-03-10 should close
            // the earlier hourly rate on 2026-03-09 and leave the fixed rate's end date alone.
            Save(new { ClinicianId = clinician, CostType = "Hourly", CostPerHour = 40, FromDate = "2026-01-01", ToDate = "2026-12-31" });
            Save(new { ClinicianId = clinician, CostType = "Fixed", BaseValue = 900, FromDate = "2026-02-01", ToDate = "2026-12-31" });
            Save(new { ClinicianId = clinician, CostType = "Hourly", CostPerHour = 50, FromDate = "2026-03-10", ToDate = "2026-12-31" });

            var rates = api.Post("ClinicianCost/GetAll", new { Id = clinician }).Data().EnumerateArray().ToList();
            // Dates come back as ISO date-times with a midnight time.
            Assert.Equal("2026-03-09T00:00:00", rates.Single(x => x.Str("CostPerHour") == "40").Str("ToDate"));
            Assert.Equal("2026-12-31T00:00:00", rates.Single(x => x.Str("CostType") == "Fixed").Str("ToDate"));

            var latest = rates.Single(x => x.Str("CostPerHour") == "50").Get("Id").GetInt32();
            // Editing the latest rate by its Id with a new FromDate of 2026-05-01 leaves its start
            // at 2026-03-10 and the earlier rate's end at 2026-03-09, as the next assertions show.
            Save(new { Id = latest, ClinicianId = clinician, CostType = "Hourly", CostPerHour = 60, FromDate = "2026-05-01" });
            rates = api.Post("ClinicianCost/GetAll", new { Id = clinician }).Data().EnumerateArray().ToList();
            Assert.Equal("2026-03-09T00:00:00", rates.Single(x => x.Str("CostPerHour") == "40").Str("ToDate"));
            Assert.Equal("2026-03-10T00:00:00", rates.Single(x => x.Get("Id").GetInt32() == latest).Str("FromDate"));
        }

        [Fact]
        public void DriversAreTheUsersOfSpeciality8AndAnAmbulanceAnswersWithItsNewestDriver()
        {
            using var db = new DornevioDbContext();
            // The driver has role 5 and the nurse role 3, but the test expects the driver list to
            // be decided by speciality 8 on the clinician details, not by role.
            var driver = new UserEntity { UserName = Api.Unique("driver"), RoleId = 5, Status = "Active", CreatedDate = DateTime.Now };
            var nurse = new UserEntity { UserName = Api.Unique("nurse"), RoleId = 3, Status = "Active", CreatedDate = DateTime.Now };
            db.Users.AddRange(driver, nurse);
            db.SaveChanges();
            db.ClinicianDetails.AddRange(new ClinicianDetails { UserId = driver.UserId, ClinicianId = "DRV", SpecialityId = 8 },
                                         new ClinicianDetails { UserId = nurse.UserId, SpecialityId = 2 });
            db.SaveChanges();

            var all = api.Post("Driver/GetAll").Data();
            // ProviderId in the driver list is the ClinicianId from the details row.
            Assert.Equal("DRV", all.Find("UserName", driver.UserName).Str("ProviderId"));
            Assert.DoesNotContain(all.EnumerateArray(), x => x.Str("UserName") == nurse.UserName);

            var ambulance = AnyId();
            // Two Driver rows for the same ambulance and user: GetById with the ambulance id
            // answers with the newer one, and GetAllDrivers lists them newest first.
            Assert.True(api.Post("Driver/Save", new { Name = "first", AmbulanceId = ambulance, UserId = driver.UserId }).Ok());
            Assert.True(api.Post("Driver/Save", new { Name = "second", AmbulanceId = ambulance, UserId = driver.UserId }).Ok());
            var newest = api.Post("Driver/GetById", new { Id = ambulance }).Data();
            Assert.Equal("second", newest.Str("Name"));
            Assert.Equal(driver.UserName, newest.Str("UserName"));
            Assert.Equal(new[] { "second", "first" }, api.Post("Driver/GetAllDrivers", new { Id = ambulance }).Data().EnumerateArray().Select(x => x.Str("Name")));
        }

        [Fact]
        public void SavingSupplyRequestsReplacesOnlyTheCallersPendingOnes()
        {
            using var db = new DornevioDbContext();
            // A real user is inserted so Api.Token can issue a token for it, and the supply
            // requests saved with that token carry its id in AddedBy.
            var user = new UserEntity { UserName = Api.Unique("staff"), RoleId = 2, Status = "Active", CreatedDate = DateTime.Now };
            db.Users.Add(user);
            db.SaveChanges();
            var token = Api.Token(user.UserId);
            object List(params string[] codes) => new { supplyRequestEntities = codes.Select(c => new { ItemCode = c, Quantity = 2 }) };
            // Only this user's rows are kept, found by AddedBy, so requests from other tests don't
            // count.
            List<JsonElement> Mine() => api.Post("SupplyRequest/GetAll").Data().EnumerateArray().Where(x => x.Get("AddedBy").GetInt32() == user.UserId).ToList();

            // The second Save replaces A and B with C, while AddSupplyRequest adds D without
            // removing anything; the list comes back newest first, D before C.
            Assert.True(api.Post("SupplyRequest/Save", List("A", "B"), token).Ok());
            Assert.True(api.Post("SupplyRequest/Save", List("C"), token).Ok());
            Assert.True(api.Post("SupplyRequest/AddSupplyRequest", List("D"), token).Ok());
            Assert.Equal(new[] { "D", "C" }, Mine().Select(x => x.Str("ItemCode")));

            var c = Mine().Single(x => x.Str("ItemCode") == "C").Get("SupplyRequestId").GetInt32();
            // Once C is rejected it is no longer pending, so the next Save replaces nothing but
            // itself and C survives next to the new E.
            Assert.True(api.Post("SupplyRequest/UpdateStatus", new { Id = c, Status = "Rejected" }).Ok());
            Assert.True(api.Post("SupplyRequest/Save", List("E"), token).Ok());
            var mine = Mine();
            Assert.Equal(new[] { "E", "C" }, mine.Select(x => x.Str("ItemCode")));
            var rejected = mine.Single(x => x.Str("ItemCode") == "C");
            Assert.Equal("Rejected", rejected.Str("Status"));
            // ApprovedBy is 1, the same user id that other routes record when api.Post is called
            // without a token.
            Assert.Equal(1, rejected.Get("ApprovedBy").GetInt32());

            // Newest first, so the first of this user's rows is E.
            var e = mine[0].Get("SupplyRequestId").GetInt32();
            Assert.True(api.Post("SupplyRequest/UpdateSupplyRequest", new { SupplyRequestId = e, ItemCode = "E", Quantity = 9 }, token).Ok());
            // GetById answers with an array of one row, whose RequestedBy holds the user's name.
            var byId = api.Post("SupplyRequest/GetById", new { Id = e }).Data().EnumerateArray().Single();
            Assert.Equal(9, byId.Get("Quantity").GetInt32());
            Assert.Equal(user.UserName, byId.Str("RequestedBy"));
        }
    }
}
