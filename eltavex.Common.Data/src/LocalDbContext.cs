/*
 * Maps a set of job, segment, configuration, user, employee, alarm and notification entities to
 * relational tables through Entity Framework Core. Callers build the context from options supplied
 * outside this class, then query and save through the DbSet properties. EF Core calls
 * OnModelCreating to build the model, where each entity gets its key and, for most, an explicit
 * table name, with column lengths, types, names and database defaults on some. The column settings
 * (datetime, bit, char, varchar via IsUnicode(false), getutcdate) follow SQL Server conventions.
 * Two configured entities, MstAlarmCode and eServicePlusAssignmentLog, have no DbSet property and
 * are reached through Set<T>().
 */
using System; 
using eltaVex.Common.Entities;
using eltaVex.Data.Entities;
using Microsoft.EntityFrameworkCore; 
using Microsoft.Extensions.Options; 

namespace eltavex.Common.Data 
{ 
    /// <summary>
    /// One instance tracks the entities it loads until it is disposed; like any DbContext it must
    /// not be used from several threads at once, so each request or job should take its own
    /// instance.
    /// </summary>
    public class LocalDbContext : DbContext
	{ 
        /// <summary>
        /// The property name differs from the entity and table names; the table comes from
        /// ToTable("FileDeletion") in OnModelCreating, so renaming this property leaves the
        /// database mapping unchanged.
        /// </summary>
        public virtual DbSet<FileDeletion> eInspectionFileDeletion { get; set; }
        public virtual DbSet<DeletedFolder> DeletedFolder { get; set; }
        public virtual DbSet<TransactionCount> TransactionCount { get; set; }
        public virtual DbSet<DocumentCount> DocumentCount { get; set; }
        /// <summary>
        /// Maps to table TechnicianState through ToTable, not to a table named after this property.
        /// </summary>
        public virtual DbSet<TechnicianState> eServiceTechTechnicianState { get; set; }
        public virtual DbSet<eServicePlusApplicationConfig> eServicePlusApplicationConfig { get; set; }
        public virtual DbSet<eServicePlusCompanyAndServiceCenterDetail> eServicePlusCompanyAndServiceCenterDetail { get; set; }
        public virtual DbSet<eServicePlusUser> eServicePlusUser { get; set; }
        /// <summary>
        /// MstSegmentData and MstSegmentDataArchive get no ToTable call, so EF Core names their
        /// tables after these DbSet properties; renaming either property changes the table it reads
        /// and writes.
        /// </summary>
        public virtual DbSet<MstSegmentData> MstSegmentData { get; set; }
        public virtual DbSet<MstSegmentDataArchive> MstSegmentDataArchive { get; set; }
        /// <summary>
        /// The property is TrnJob but the entity and table are both trneToolsJob, keyed on
        /// eltaVexJobID.
        /// </summary>
        public virtual DbSet<trneToolsJob> TrnJob { get; set; }
        public virtual DbSet<trnJobInformation> trnJobInformation { get; set; }
        public virtual DbSet<JobStatus> JobStatus { get; set; }
        public virtual DbSet<APIAvailibility> APIAvailibility { get; set; }
        public virtual DbSet<APIAvailibilityArchive> APIAvailibilityArchive { get; set; }
        public virtual DbSet<mstJob> mstJob { get; set; }
        public virtual DbSet<mstProduct> mstProduct { get; set; }
        public virtual DbSet<mstCustomer> mstCustomer { get; set; }
        public virtual DbSet<mstTransactionType> mstTransactionType { get; set; }
        public virtual DbSet<mstEnvironment> mstEnvironment { get; set; }
        public virtual DbSet<mstJobProductMapping> mstJobProductMapping { get; set; }
        /// <summary>
        /// The property starts lower-case while the entity type starts upper-case; the table name
        /// mstSegmentTextAlarms is set explicitly in OnModelCreating.
        /// </summary>
        public virtual DbSet<MstSegmentTextAlarms> mstSegmentTextAlarms { get; set; }
        public virtual DbSet<eServicePlusEmployee> eServicePlusEmployee { get; set; }
        public virtual DbSet<eServicePlusEmployeeCalendar> eServicePlusEmployeeCalendar { get; set; }
        public virtual DbSet<eServicePlusPendingNotifLog> eServicePlusPendingNotifLog { get; set; }
        public virtual DbSet<eServicePlusNotifSetup> eServicePlusNotifSetup { get; set; }
        public virtual DbSet<eServicePlusNotifAdvSetup> eServicePlusNotifAdvSetup { get; set; }
        public virtual DbSet<eServicePlusNotifTemplateSetup> eServicePlusNotifTemplateSetup { get; set; }
        public virtual DbSet<eServicePlusNotifTemplateAttribute> eServicePlusNotifTemplateAttribute { get; set; }
        public virtual DbSet<eServicePlusFileUploadDetails> eServicePlusFileUploadDetails { get; set; }


        /// <summary>
        /// Adds no settings of its own: the provider and connection string must come with the
        /// options, as set where the context is registered, and the column types below expect a SQL
        /// Server database.
        /// </summary>
        public LocalDbContext(DbContextOptions<LocalDbContext> options) : base(options) { }
        /// <summary>
        /// EF Core runs this once per context type and caches the model, so these settings hold for
        /// every instance. Properties not listed keep EF Core conventions: column name equals
        /// property name, string columns are nvarchar(max) on SQL Server, and nullability follows
        /// the CLR type. The order of the Entity blocks does not matter.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder) {

            // Entities configured with only a key and a table name rely on conventions for every
            // column.
            modelBuilder.Entity<FileDeletion>(entity => {
                entity.HasKey(e => e.FileDeletionID);
                entity.ToTable("FileDeletion");
            }); 
 
			modelBuilder.Entity<DeletedFolder>(entity => {
                entity.HasKey(e => e.DeletedFolderID);
                entity.ToTable("DeletedFolder");
            }); 
 
			modelBuilder.Entity<TransactionCount>(entity => {
                entity.HasKey(e => e.TransactionCountID);
                entity.ToTable("TransactionCount");
            }); 
 
			modelBuilder.Entity<DocumentCount>(entity => {
                entity.HasKey(e => e.DocumentCountID);
                entity.ToTable("DocumentCount");
            }); 
 
			modelBuilder.Entity<TechnicianState>(entity => {
                entity.HasKey(e => e.TechnicianStateID);
                entity.ToTable("TechnicianState");
            }); 
 
			// Stored in mstApplicationConfiguration, keyed on ConfigurationId.
			modelBuilder.Entity<eServicePlusApplicationConfig>(entity => {
                entity.HasKey(e => e.ConfigurationId);
                entity.ToTable("mstApplicationConfiguration");
                // IsUnicode(false) with HasMaxLength(5) gives varchar(5); EF Core does not
                // truncate, so a six-character Company makes SQL Server reject the save.
                entity.Property(e => e.Company).IsRequired().HasMaxLength(5).IsUnicode(false);
                // The database default is 1. When the property still holds its type's default
                // value (0 for a number), EF Core leaves the column out of the INSERT, so the row
                // gets 1 instead.
                entity.Property(e => e.ConfigurationType).HasDefaultValueSql("((1))");
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(50).IsUnicode(false);
                // When CreatedOn is left at the default DateTime, EF Core omits it and SQL Server
                // stores the current UTC time; a value set in code is stored as given. datetime
                // rounds to about 3 ms and cannot store dates before 1753.
                entity.Property(e => e.CreatedOn).HasColumnType("datetime").HasDefaultValueSql("(getutcdate())");
                entity.Property(e => e.DefaultValue).IsRequired().HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.Description).HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.GroupName).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.Key).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedBy).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
                entity.Property(e => e.ServiceCenter).IsRequired().HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.Value).IsRequired().HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.ValueType).HasMaxLength(20).IsUnicode(false);
			}); 
 
			// The listed columns mix varchar fields (IsUnicode(false)) for codes and identifiers
			// with nvarchar fields (no IsUnicode call) for address, name and place text that may
			// hold non-ASCII characters.
			modelBuilder.Entity<MstSegmentData>(entity => {
                entity.HasKey(e => e.SegmentDataId);
                entity.Property(e => e.AddressM).HasMaxLength(50);
                entity.Property(e => e.ApartNo).HasMaxLength(50);
                entity.Property(e => e.Area).HasMaxLength(10);
                entity.Property(e => e.HeaderAddressM).HasMaxLength(50);
                entity.Property(e => e.HeaderApartNo).HasMaxLength(50);
                entity.Property(e => e.HeaderArea).HasMaxLength(10);
                // The three blocking flags are stored as SQL Server bit columns.
                entity.Property(e => e.IsBlockedCredit).HasColumnType("bit");
                entity.Property(e => e.IsBlockedEstHdr).HasColumnType("bit");
                entity.Property(e => e.IsBlockedEstSeg).HasColumnType("bit");
                // HasColumnName only changes the column name: LINQ queries use the property
                // Boparts, while raw SQL must use BOParts.
                entity.Property(e => e.Boparts).HasColumnName("BOParts");
                entity.Property(e => e.City).HasMaxLength(50);
                entity.Property(e => e.HeaderCity).HasMaxLength(50);
                entity.Property(e => e.CompClass).HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.CompDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.Company).IsRequired().HasMaxLength(6).IsUnicode(false);
                entity.Property(e => e.Country).HasMaxLength(50);
                entity.Property(e => e.County).HasMaxLength(10);
                entity.Property(e => e.CountyDesc).HasMaxLength(30);
                entity.Property(e => e.HeaderCountry).HasMaxLength(50);
                entity.Property(e => e.HeaderCounty).HasMaxLength(10);
                entity.Property(e => e.HeaderCountyDesc).HasMaxLength(30);
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CreatedOn).HasColumnType("datetime");
                entity.Property(e => e.CustCode).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CustContact).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CustName).HasMaxLength(35).IsUnicode(false);
                entity.Property(e => e.CustUnit).HasMaxLength(16).IsUnicode(false);
                // Edate and Sdate map to columns EDate and SDate; PrmsDate is named explicitly
                // with its own name, so only its datetime type differs from the default.
                entity.Property(e => e.Edate).HasColumnName("EDate").HasColumnType("datetime");
                entity.Property(e => e.EquipDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ForemanCode).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.ForemanName).HasMaxLength(100);
                entity.Property(e => e.InvToCustCode).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.InvToCustName).HasMaxLength(35).IsUnicode(false);
                entity.Property(e => e.JobCode).HasMaxLength(8).IsUnicode(false);
                entity.Property(e => e.JobDesc).HasMaxLength(50).IsUnicode(false);
                // char(6) is fixed length: SQL Server pads shorter values with spaces, so "AB" is
                // read back as "AB" plus four spaces. SQL equality ignores trailing spaces, but
                // string comparisons in C# after loading do not.
                entity.Property(e => e.Mfg).HasColumnType("char(6)");
                entity.Property(e => e.MfgDesc).HasMaxLength(30).IsUnicode(false);
                entity.Property(e => e.Model).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModelDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedBy).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
                entity.Property(e => e.PrmsDate).HasColumnName("PrmsDate").HasColumnType("datetime");
                entity.Property(e => e.Sdate).HasColumnName("SDate").HasColumnType("datetime");
                entity.Property(e => e.SegDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.SerialNo).HasMaxLength(21).IsUnicode(false);
                // Required and fixed length, so ServCntr values are padded to six characters the
                // same way as Mfg.
                entity.Property(e => e.ServCntr).IsRequired().HasColumnType("char(6)");
                entity.Property(e => e.ServCntrDesc).HasMaxLength(50);
                entity.Property(e => e.ServPlanning).HasMaxLength(20).IsUnicode(false);
                // Sono maps to column SONo and is a required varchar(9); Sosno maps to SOSNo with
                // no length or type set, so its type comes from the CLR property.
                entity.Property(e => e.Sono).IsRequired().HasColumnName("SONo").HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.Sosno).HasColumnName("SOSNo");
                entity.Property(e => e.State).HasMaxLength(10);
                entity.Property(e => e.Status).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.TechCode).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.TechName).HasMaxLength(100);
                entity.Property(e => e.UnitNo).HasMaxLength(16).IsUnicode(false);
                entity.Property(e => e.ZipCode).HasMaxLength(10);
                entity.Property(e => e.HeaderZipCode).HasMaxLength(10);
                entity.Property(e => e.Warranty).HasMaxLength(20);
                entity.Property(e => e.SegCreationDate).HasColumnType("datetime");
                entity.Property(e => e.CreationDate).HasColumnType("datetime");
			}); 
 
			// Mirrors the MstSegmentData mapping with the same key name, adds ArchiveDate, and
			// differs in the lengths of ApartNo, HeaderApartNo, Country and HeaderCountry.
			modelBuilder.Entity<MstSegmentDataArchive>(entity => {
                entity.HasKey(e => e.SegmentDataId);
                entity.Property(e => e.AddressM).HasMaxLength(50);
                // Here ApartNo and HeaderApartNo allow 10 characters where MstSegmentData allows
                // 50, so a 12-character value that saves in the live table will not fit when
                // copied into this one.
                entity.Property(e => e.ApartNo).HasMaxLength(10);
                entity.Property(e => e.HeaderAddressM).HasMaxLength(50);
                entity.Property(e => e.HeaderApartNo).HasMaxLength(10);
                // Only the archive has ArchiveDate, stored as datetime with no database default.
                entity.Property(e => e.ArchiveDate).HasColumnType("datetime");
                entity.Property(e => e.Area).HasMaxLength(10);
                entity.Property(e => e.HeaderArea).HasMaxLength(10);
                entity.Property(e => e.IsBlockedCredit).HasColumnType("bit");
                entity.Property(e => e.IsBlockedEstHdr).HasColumnType("bit");
                entity.Property(e => e.IsBlockedEstSeg).HasColumnType("bit");
                entity.Property(e => e.Boparts).HasColumnName("BOParts");
                entity.Property(e => e.City).HasMaxLength(50);
                entity.Property(e => e.HeaderCity).HasMaxLength(50);
                entity.Property(e => e.CompClass).HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.CompDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.Company).IsRequired().HasMaxLength(6).IsUnicode(false);
                // Country and HeaderCountry allow 10 characters here, against 50 in
                // MstSegmentData.
                entity.Property(e => e.Country).HasMaxLength(10);
                entity.Property(e => e.County).HasMaxLength(10);
                entity.Property(e => e.CountyDesc).HasMaxLength(30);
                entity.Property(e => e.HeaderCountry).HasMaxLength(10);
                entity.Property(e => e.HeaderCounty).HasMaxLength(10);
                entity.Property(e => e.HeaderCountyDesc).HasMaxLength(30);
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CreatedOn).HasColumnType("datetime");
                entity.Property(e => e.CustCode).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CustContact).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.CustName).HasMaxLength(35).IsUnicode(false);
                entity.Property(e => e.CustUnit).HasMaxLength(16).IsUnicode(false);
                entity.Property(e => e.Edate).HasColumnName("EDate").HasColumnType("datetime");
                entity.Property(e => e.EquipDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ForemanCode).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.ForemanName).HasMaxLength(100);
                entity.Property(e => e.InvToCustCode).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.InvToCustName).HasMaxLength(35).IsUnicode(false);
                entity.Property(e => e.JobCode).HasMaxLength(8).IsUnicode(false);
                entity.Property(e => e.JobDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.Mfg).HasColumnType("char(6)");
                entity.Property(e => e.MfgDesc).HasMaxLength(30).IsUnicode(false);
                entity.Property(e => e.Model).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModelDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedBy).HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
                entity.Property(e => e.PrmsDate).HasColumnName("PrmsDate").HasColumnType("datetime");
                entity.Property(e => e.Sdate).HasColumnName("SDate").HasColumnType("datetime");
                entity.Property(e => e.SegDesc).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.SerialNo).HasMaxLength(21).IsUnicode(false);
                entity.Property(e => e.ServCntr).IsRequired().HasColumnType("char(6)");
                entity.Property(e => e.ServCntrDesc).HasMaxLength(50);
                entity.Property(e => e.ServPlanning).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.Sono).IsRequired().HasColumnName("SONo").HasMaxLength(9).IsUnicode(false);
                entity.Property(e => e.Sosno).HasColumnName("SOSNo");
                entity.Property(e => e.State).HasMaxLength(10);
                entity.Property(e => e.Status).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.TechCode).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.TechName).HasMaxLength(100);
                entity.Property(e => e.UnitNo).HasMaxLength(16).IsUnicode(false);
                entity.Property(e => e.ZipCode).HasMaxLength(10);
                entity.Property(e => e.HeaderZipCode).HasMaxLength(10);
                entity.Property(e => e.Warranty).HasMaxLength(20);
                entity.Property(e => e.SegCreationDate).HasColumnType("datetime");
                entity.Property(e => e.CreationDate).HasColumnType("datetime");
			}); 
 
			// Only the key and table name MstCompanyAndServiceCenterDetail are set; every column
			// follows conventions.
			modelBuilder.Entity<eServicePlusCompanyAndServiceCenterDetail>(entity => {
                entity.HasKey(e => e.CompanyAndServiceCenterDetailId);
                entity.ToTable("MstCompanyAndServiceCenterDetail");
			}); 
 
			// APIAvailibility and APIAvailibilityArchive share the key property name
			// APIAvailibilityID but live in separate tables, so the same key value can exist in
			// both.
			modelBuilder.Entity<APIAvailibility>(entity => {
                entity.HasKey(e => e.APIAvailibilityID);
                entity.ToTable("APIAvailibility");
			}); 
 
			modelBuilder.Entity<APIAvailibilityArchive>(entity => {
                entity.HasKey(e => e.APIAvailibilityID);
                entity.ToTable("APIAvailibilityArchive");
			}); 
 
			// The entity behind the TrnJob property; its key is eltaVexJobID.
			modelBuilder.Entity<trneToolsJob>(entity => {
                entity.HasKey(e => e.eltaVexJobID);
                entity.ToTable("trneToolsJob");
			}); 
 
			// The job, status, master and mapping entities from here to mstJobProductMapping set
			// only a key and a table name each.
			modelBuilder.Entity<trnJobInformation>(entity => {
                entity.HasKey(e => e.JobInfoID);
                entity.ToTable("trnJobInformation");
			}); 
 
			modelBuilder.Entity<JobStatus>(entity => {
                entity.HasKey(e => e.JobStatusID);
                entity.ToTable("JobStatus");
			}); 
 
			modelBuilder.Entity<mstJob>(entity => {
                entity.HasKey(e => e.JobID);
                entity.ToTable("mstJob");
			}); 
 
			modelBuilder.Entity<mstProduct>(entity => {
                entity.HasKey(e => e.ProductID);
                entity.ToTable("mstProduct");
			}); 
 
			modelBuilder.Entity<mstCustomer>(entity => {
                entity.HasKey(e => e.CustomerID);
                entity.ToTable("mstCustomer");
			}); 
 
			modelBuilder.Entity<mstTransactionType>(entity => {
                entity.HasKey(e => e.TransactionID);
                entity.ToTable("mstTransactionType");
			}); 
 
			modelBuilder.Entity<mstEnvironment>(entity => {
                entity.HasKey(e => e.EnvironmentID);
                entity.ToTable("mstEnvironment");
			}); 
 
			modelBuilder.Entity<mstJobProductMapping>(entity => {
                entity.HasKey(e => e.JobProductMapID);
                entity.ToTable("mstJobProductMapping");
			}); 
 
			// Stored in mstUser, keyed on UserId.
			modelBuilder.Entity<eServicePlusUser>(entity => {
                entity.HasKey(e => e.UserId);
                entity.ToTable("mstUser");
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(50).IsUnicode(false);
                // CreatedOn and ForgotPwrdLinkDate both take getutcdate() when left at the default
                // DateTime, so a new user row gets the current UTC time in both.
                entity.Property(e => e.CreatedOn).HasColumnType("datetime").HasDefaultValueSql("(getutcdate())");
                entity.Property(e => e.Culture).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.IsActive).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.Email).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.EmployeeCode).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.IxberiaDistributerId).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.IxberiaUserId).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.LastActivityDate).HasColumnType("datetime");
                entity.Property(e => e.MobileDeviceToken).HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.MobileDeviceType).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedBy).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
                entity.Property(e => e.Password).IsRequired().HasMaxLength(100).IsUnicode(false);
                entity.Property(e => e.TechnicianType).HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.TimeZone).IsRequired().HasMaxLength(200).IsUnicode(false);
                entity.Property(e => e.UserName).IsRequired().HasMaxLength(30).IsUnicode(false);
                entity.Property(e => e.InActiveDate).HasColumnType("datetime");
                // IsDelete and IsActive carry the same required, ten-character, non-Unicode
                // settings.
                entity.Property(e => e.IsDelete).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.DeletedDate).HasColumnType("datetime");
                // Non-Unicode with no maximum length, so for a string property Shift becomes
                // varchar(max).
                entity.Property(e => e.Shift).IsUnicode(false);
                entity.Property(e => e.ForgotPwrdLinkDate).HasColumnType("datetime").HasDefaultValueSql("(getutcdate())");
			}); 
 
			// Keyed on three columns with no surrogate id; table mstSegmentTextAlarms.
			modelBuilder.Entity<MstSegmentTextAlarms>(entity => {
                // The key order is Company, SONo, SOSNo, so Find takes values in that order, for
                // example Find("C1", "123", 4). A second row with the same triple cannot be
                // inserted, and tracking two instances with the same triple throws.
                entity.HasKey(e => new { e.Company, e.SONo, e.SOSNo });
                entity.Property(e => e.Company).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.SONo).IsRequired().HasMaxLength(10).IsUnicode(false);
                // SOSNo is part of the key and stored as int.
                entity.Property(e => e.SOSNo).IsRequired().HasColumnType("int").IsUnicode(false);
                // ComplaintText and AlarmJson have no maximum length, so as non-Unicode strings
                // they become varchar(max); both are required.
                entity.Property(e => e.ComplaintText).IsRequired().IsUnicode(false);
                entity.Property(e => e.AlarmJson).IsRequired().IsUnicode(false);
                // The red, yellow and green alarm flags are separate required bit columns.
                entity.Property(e => e.IsRedAlarm).IsRequired().HasColumnType("bit").IsUnicode(false);
                entity.Property(e => e.IsYellowAlarm).IsRequired().HasColumnType("bit").IsUnicode(false);
                entity.Property(e => e.IsGreenAlarm).IsRequired().HasColumnType("bit").IsUnicode(false);
                entity.Property(e => e.ManufCode).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.ToTable("mstSegmentTextAlarms");
			}); 
 
			// There is no DbSet for MstAlarmCode; it is still in the model and is queried through
			// Set<MstAlarmCode>().
			modelBuilder.Entity<MstAlarmCode>(entity => {
                // An anonymous type with one member gives a single-column key on AlarmCode, as
                // HasKey(e => e.AlarmCode) would.
                entity.HasKey(e => new { e.AlarmCode });
                entity.Property(e => e.AlarmCode).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.AlarmColor).IsRequired().HasColumnType("int").IsUnicode(false);
                entity.Property(e => e.AlarmDescription).IsRequired().HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.OperatorAction).IsRequired().HasMaxLength(500).IsUnicode(false);
                entity.Property(e => e.ManufCode).IsRequired().HasMaxLength(10).IsUnicode(false);
                entity.Property(e => e.IsBracket).IsRequired().HasColumnType("bit").IsUnicode(false);
                entity.ToTable("mstAlarmCode");
			}); 
 
			// Stored in MstEmployee, keyed on EmployeeId.
			modelBuilder.Entity<eServicePlusEmployee>(entity => {
                entity.HasKey(e => e.EmployeeId);
                entity.ToTable("MstEmployee");
                // HasColumnType sets the SQL type directly; varchar(5) here has the same column
                // effect as HasMaxLength(5).IsUnicode(false) on the Company column of
                // mstApplicationConfiguration.
                entity.Property(e => e.Company).HasColumnType("varchar(5)").IsRequired();
                entity.Property(e => e.EmployeeName).HasColumnType("varchar(200)");
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(200).IsUnicode(false);
                // Required, yet filled by the database with the current UTC time when left at the
                // default DateTime.
                entity.Property(e => e.CreatedOn).HasColumnType("datetime").HasDefaultValueSql("(getutcdate())").IsRequired();
                entity.Property(e => e.ModifiedBy).HasMaxLength(200).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
			}); 
 
			// Stored in mstEmployeeCalendar, keyed on EmployeeCalendarId.
			modelBuilder.Entity<eServicePlusEmployeeCalendar>(entity => {
                entity.HasKey(e => e.EmployeeCalendarId);
                entity.ToTable("mstEmployeeCalendar");
                entity.Property(e => e.Company).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.CreatedBy).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.CreatedOn).HasColumnType("datetime").HasDefaultValueSql("(getutcdate())");
                entity.Property(e => e.EmployeeCode).IsRequired().HasMaxLength(50).IsUnicode(false);
                // The four half-day columns are named after their properties, so these
                // HasColumnName calls leave the names as they are.
                entity.Property(e => e.FDFirstHalf).HasColumnName("FDFirstHalf");
                entity.Property(e => e.FDSecHalf).HasColumnName("FDSecHalf");
                entity.Property(e => e.FromDate).HasColumnType("datetime");
                entity.Property(e => e.ModifiedBy).HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.ModifiedOn).HasColumnType("datetime");
                entity.Property(e => e.ServiceCenter).IsRequired().HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.TDFirstHalf).HasColumnName("TDFirstHalf");
                entity.Property(e => e.TDSecHalf).HasColumnName("TDSecHalf");
                entity.Property(e => e.ToDate).HasColumnType("datetime");
                // Type has no IsUnicode(false), so unlike the other text columns in this table it
                // is nvarchar(30).
                entity.Property(e => e.Type).IsRequired().HasMaxLength(30);
			}); 
 
			// The notification, log and upload entities from here to the end set only a table name
			// and a key; the order of ToTable and HasKey inside a block does not matter.
			modelBuilder.Entity<eServicePlusPendingNotifLog>(entity => {
                entity.ToTable("trnPendingNotificationLog");
              entity.HasKey(e => e.LogId);
			}); 
 
			// No DbSet exists for eServicePlusAssignmentLog; it is stored in trnAssignmentLog and
			// reached through Set<eServicePlusAssignmentLog>().
			modelBuilder.Entity<eServicePlusAssignmentLog>(entity => {
                entity.ToTable("trnAssignmentLog");
              entity.HasKey(e => e.AssignmentLogId);
			}); 
 
			modelBuilder.Entity<eServicePlusNotifSetup>(entity => {
                entity.ToTable("trnNotifSetup");
              entity.HasKey(e => e.NotifSetupId);
			}); 
 
			modelBuilder.Entity<eServicePlusNotifAdvSetup>(entity => {
                entity.ToTable("trnNotifSetupAdvanced");
              entity.HasKey(e => e.NotifSetupAdvId);
			}); 
 
			modelBuilder.Entity<eServicePlusNotifTemplateSetup>(entity => {
                entity.ToTable("trnNotifTemplateSetup");
              entity.HasKey(e => e.TemplateSetupId);
			}); 
 
			modelBuilder.Entity<eServicePlusNotifTemplateAttribute>(entity => {
                entity.ToTable("mstNotifTemplateAttribute");
              entity.HasKey(e => e.TemplateAttributeId);
			}); 
 
			// File upload records are stored in trnFileUploadDetails, keyed on FileId.
			modelBuilder.Entity<eServicePlusFileUploadDetails>(entity => {
                entity.ToTable("trnFileUploadDetails");
              entity.HasKey(e => e.FileId);
			}); 
     } 
}
}
