/*
 * An EF Core context on PostgreSQL through Npgsql that exposes its entity types as DbSet
 * properties and reads its own connection string from appsettings.json. The class declares no
 * constructor that takes options, so each instance configures itself in OnConfiguring. Types with
 * a key are tracked and saved by SaveChanges, while [Keyless] types such as AuditLogInfo can only
 * be queried. GetConnectionString returns the resolved string to callers.
 */
using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace DORNEVIO.Entities
{
    public class DornevioDbContext : DbContext
    {
        // The code writes DateTime.Now (Kind Local): map DateTime to timestamp without time zone.
        static DornevioDbContext() => AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

        /// <summary>
        /// The class has no OnModelCreating override, so unless an entity class carries a [Table]
        /// attribute, EF Core names its table after the DbSet property. For example,
        /// UserAccessLevelEntitycs maps to UserAccessLevel and LabEntity maps to Loborations, and
        /// renaming a property changes the table name that EF Core expects.
        /// </summary>
        public virtual DbSet<UserEntity> Users { get; set; }
        public virtual DbSet<ClinicianPortfolioEntity> ClinicianPortfolio { get; set; }
        public virtual DbSet<UserSpecialityEntity> UserSpeciality { get; set; }
        /// <summary>
        /// Virtual DbSet properties let a subclass or a mocking library replace a set without
        /// touching this class.
        /// </summary>
        public virtual DbSet<UserAccessLevelEntitycs> UserAccessLevel { get; set; }
        public virtual DbSet<SpecialityEntity> Speciality { get; set; }
        public virtual DbSet<LocationEntity> Location { get; set; }
        public virtual DbSet<EmploymentTypeEntity> EmploymentType { get; set; }
        public virtual DbSet<ClinicianDetails> ClinicianDetails { get; set; }
        public virtual DbSet<ClinicianVacation> ClinicianVacation { get; set; }
        public virtual DbSet<SubSpecialityEntity> SubSpeciality { get; set; }
        public virtual DbSet<SubServiceLevelEntity> SubServiceLevel { get; set; }
        public virtual DbSet<ClinicianCostEntity> ClinicianCostDetails { get; set; }
        public virtual DbSet<ClinicianAuditLog> ClinicianAuditLog { get; set; }
        public virtual DbSet<AppointmentEntity> Appointments { get; set; }
        public virtual DbSet<AppointmentResourcesEntity> AppointmentResources { get; set; }
        public virtual DbSet<NotificationsEntity> Notifications { get; set; }
        public virtual DbSet<CountryEntity> Country { get; set; }
        public virtual DbSet<LanguageEntity> Language { get; set; }
        /// <summary>
        /// The hth_ and PKG_ properties follow the same naming rule, so each one reads a relation
        /// with exactly that name. Rows whose type is [Keyless] come back untracked.
        /// </summary>
        public virtual DbSet<TodayAppointmentEntity> hth_GetAllTodayAppointments { get; set; }
        public virtual DbSet<PhysicianSlots> hth_GetPhysicianSlots { get; set; }
        public virtual DbSet<AvlPhysiciansBetweenGivenSlots> hth_GetAvlPhysiciansBetweenGivenSlots { get; set; }
        public virtual DbSet<AvlPhysiciansBetweenGivenSlots> hth_GetAvlPhysiciansBetweenGivenSlotsNew { get; set; }
        public virtual DbSet<AvlDriversBetweenGivenSlots> hth_GetAvlDriversBetweenGivenSlots { get; set; }
        public virtual DbSet<AvlDriversBetweenGivenSlots> hth_GetAvlDriversBetweenGivenSlotsNew { get; set; }
        public virtual DbSet<LabEntity> Loborations { get; set; }
        public virtual DbSet<LabTestEntity> LabTest { get; set; }
        public virtual DbSet<LabDepartmentEntity> LabDepartment { get; set; }
        public virtual DbSet<AuditLogEntity> AuditLog { get; set; }
        /// <summary>
        /// Audit rows are written through AuditLog with AuditLogEntity. This keyless set only reads
        /// audit rows joined with names.
        /// </summary>
        public virtual DbSet<AuditLogInfo> hth_GetAuditLog { get; set; }
        public virtual DbSet<AppointmentPrescriptionEntity> AppointmentPrescription { get; set; }
        public virtual DbSet<MedicineCategoryEntity> MedicineCategory { get; set; }
        public virtual DbSet<ManufacturerEntity> Manufacturer { get; set; }
        public virtual DbSet<AllMedicine> hth_GetAllMedicine { get; set; }
        public virtual DbSet<MedicineEntity> Medicine { get; set; }
        public virtual DbSet<AppointmentTranEntity> AppointmentTran { get; set; }
        /// <summary>
        /// Configs declares a [Key], so rows read here are tracked by ConfigId, unlike the keyless
        /// sets.
        /// </summary>
        public virtual DbSet<Configs> hth_GetConfigValues { get; set; }
        public virtual DbSet<AllAppointmentInfo> hth_GetAllAppointmentsByRole { get; set; }
        public virtual DbSet<AllAppointmentInfo> hth_GetAllAppointmentsByRoleNew { get; set; }
        public virtual DbSet<SupplyRequestEntity> SupplyRequest { get; set; }
        public virtual DbSet<MedicineStock> hth_GetMedicineStockDetails { get; set; }
        public virtual DbSet<AvailableMedicine> hth_GetAllAvailableMedicine { get; set; }
        public virtual DbSet<LabTestDropDown> hth_GetFilteredLabTests { get; set; }
        public virtual DbSet<LabTestDropDown> hth_GetLabTestsByPackageId { get; set; }
        public virtual DbSet<PatientDetails> PatientDetails { get; set; }
        public virtual DbSet<PatientDetailsInfo> PKG_GetPatientDetailsInfo { get; set; }
        public virtual DbSet<AppointmentVitalsEntity> AppointmentVitals { get; set; }
        public virtual DbSet<AppointmentAllergiesEntity> AppointmentAllergies { get; set; }
        public virtual DbSet<AmbulanceEntity> Ambulance { get; set; }
        public virtual DbSet<DriverEntity> Driver { get; set; }
        public virtual DbSet<ServiceEntity> Service { get; set; }
        public virtual DbSet<PackageServices> PackageServices { get; set; }
        public virtual DbSet<PortfolioEntity> Portfolio { get; set; }
        public virtual DbSet<AppointmentDashboard> hth_AppointmentDashboard { get; set; }
        public virtual DbSet<PatientVitalsEntity> PatientVitals { get; set; }
        public virtual DbSet<PatientEducationEntity> PatientEducation { get; set; }
        public virtual DbSet<AppointmentCarePlanEntity> AppointmentCarePlan { get; set; }
        public virtual DbSet<ClinicalPhotographyEntity> ClinicalPhotography { get; set; }
        public virtual DbSet<AppointmentDocumentsEntity> AppointmentDocuments { get; set; }
        public virtual DbSet<EndorsementFileEntity> EndorsementFile { get; set; }
        public virtual DbSet<OfferEntity> Offer { get; set; }
        public virtual DbSet<FavouriteMedicineEntity> FavouriteMedicine { get; set; }
        public virtual DbSet<ChatEntity> Chat { get; set; }
        public virtual DbSet<PatientAddressEntity> PatientAddress { get; set; }
        public virtual DbSet<AppointmentPaymentEntity> AppointmentPayment { get; set; }
        public virtual DbSet<PatientNoteEntity> PatientNote { get; set; }
        public virtual DbSet<CommoneRes> hth_CancelAppointments { get; set; }
        public virtual DbSet<AppointmentOptionalEntity> AppointmentOptional { get; set; }
        public virtual DbSet<AppointmentAuditEntity> AppointmentAudit { get; set; }
        public virtual DbSet<PackageAppointment> PKG_CREATE_APPOINTMENTS_FOR_PACKAGE { get; set; }
        public virtual DbSet<GetFamilyMembersEntity> PKG_Get_Patient_Family_Members { get; set; }
        public virtual DbSet<ConsultationDocuments> ConsultationDocuments { get; set; }
        public virtual DbSet<UserFamilyMembersEntity> UserFamilyMembers { get; set; }
        public virtual DbSet<SourceofReferralEntity> SourceofReferral { get; set; }
        public virtual DbSet<CityEntity> City { get; set; }
        public virtual DbSet<CancelReasonEntity> CancelReason { get; set; }
        public virtual DbSet<RescheduleReasonEntity> RescheduleReason { get; set; }
        public virtual DbSet<BankEntity> Bank { get; set; }
        public virtual DbSet<OwnerTypeEntity> OwnerType { get; set; }
        public virtual DbSet<VehicleTypeEntity> VehicleType { get; set; }
        public virtual DbSet<CompanyEntity> Company { get; set; }
        public virtual DbSet<BrandEntity> Brand { get; set; }
        public virtual DbSet<CategoryEntity> Category { get; set; }
        public virtual DbSet<RelationEntity> Relation { get; set; }
        public virtual DbSet<UserGroup> UserGroups { get; set; }
		public virtual DbSet<ClinicianQualification> ClinicianQualification { get; set; }

		/// <summary>
		/// EF Core calls this when an instance first needs its options, so every context reads
		/// appsettings.json again. The file is not marked optional, so a missing file throws
		/// FileNotFoundException.
		/// </summary>
		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // SetBasePath uses the application's base directory rather than the working directory,
            // so the JSON file must sit beside the built assemblies.
            var configuration = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
             .AddJsonFile("appsettings.json")
             .Build();
            // If the IdentityConnection entry is absent, GetConnectionString returns null and
            // UseNpgsql throws. EnableRetryOnFailure retries transient database errors. While
            // it is on, a transaction begun by hand must run inside
            // Database.CreateExecutionStrategy().Execute, or EF Core throws.
            optionsBuilder.UseNpgsql(configuration.GetConnectionString("IdentityConnection"),
                      options => options.EnableRetryOnFailure());
        }

        /// <summary>
        /// This returns the string that UseNpgsql received in OnConfiguring, which was read from
        /// the IdentityConnection entry.
        /// </summary>
        public string GetConnectionString()
        {
            return Database.GetConnectionString();
        }
    }
}
