namespace eltaVex.eServiceTech.BusinessLogic.EmployeeService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/eServiceTech.OrganisationManager.DataContrac" +
        "ts")]
    public partial class Employee {
        
        private string aDCheckField;
        
        private string aDUserField;
        
        private string accessModeField;
        
        private string accessTokenField;
        
        private bool autoMealBreakEnabledField;
        
        private bool autoMealBreakEnabledFieldSpecified;
        
        private System.DateTime autoMealBreakEndTimeField;
        
        private bool autoMealBreakEndTimeFieldSpecified;
        
        private System.DateTime autoMealBreakStartTimeField;
        
        private bool autoMealBreakStartTimeFieldSpecified;
        
        private string azureADUserField;
        
        private string clockInCompanyField;
        
        private string clockInServiceCenterField;
        
        private System.DateTime clockInTimeField;
        
        private bool clockInTimeFieldSpecified;
        
        private string companyField;
        
        private string createdByField;
        
        private System.DateTime createdDateField;
        
        private bool createdDateFieldSpecified;
        
        private int cultureIDField;
        
        private bool cultureIDFieldSpecified;
        
        private Shift currentShiftField;
        
        private string eRPDataLangField;
        
        private string employeeForemanField;
        
        private string employeeForemanNameField;
        
        private int employeeIDField;
        
        private bool employeeIDFieldSpecified;
        
        private byte[] employeeImageField;
        
        private string employeeNameField;
        
        private string employeeNameWithNoField;
        
        private string employeeNoField;
        
        private string employeeShiftField;
        
        private int employeeShiftIDField;
        
        private bool employeeShiftIDFieldSpecified;
        
        private string employeeTimeZoneField;
        
        private bool enableIDMField;
        
        private bool enableIDMFieldSpecified;
        
        private string errorMessageField;
        
        private string extendServiceCenterField;
        
        private string extendServiceCenterNameField;
        
        private bool extendStatusField;
        
        private bool extendStatusFieldSpecified;
        
        private string foremanEmailField;
        
        private string foremanStatusField;
        
        private bool isActiveField;
        
        private bool isActiveFieldSpecified;
        
        private bool isAdministratorField;
        
        private bool isAdministratorFieldSpecified;
        
        private bool isClockedInField;
        
        private bool isClockedInFieldSpecified;
        
        private bool isForeManField;
        
        private bool isForeManFieldSpecified;
        
        private bool isImportedField;
        
        private bool isImportedFieldSpecified;
        
        private bool isNonServiceField;
        
        private bool isNonServiceFieldSpecified;
        
        private string ixberiaDistributeridField;
        
        private string ixberiaUserIdField;
        
        private bool licenseActiveStatusField;
        
        private bool licenseActiveStatusFieldSpecified;
        
        private EmployeelicenseType licenseTypeField;
        
        private bool licenseTypeFieldSpecified;
        
        private CompanyServiceCenterPair[] mappedCompaniesServiceCentersField;
        
        private bool mobileViewField;
        
        private bool mobileViewFieldSpecified;
        
        private string premiumCode1Field;
        
        private string premiumCode2Field;
        
        private string premiumCode3Field;
        
        private string premiumCode4Field;
        
        private string premiumCode5Field;
        
        private string roleField;
        
        private string roleNameField;
        
        private string selectedThemeField;
        
        private string serviceCenterField;
        
        private string serviceCenterNameField;
        
        private int timeZoneOffsetField;
        
        private bool timeZoneOffsetFieldSpecified;
        
        private int totalRecordsField;
        
        private bool totalRecordsFieldSpecified;
        
        private string traceModuleField;
        
        private string eXtendServiceCenterNotMappedField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string ADCheck {
            get {
                return this.aDCheckField;
            }
            set {
                this.aDCheckField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string ADUser {
            get {
                return this.aDUserField;
            }
            set {
                this.aDUserField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string AccessMode {
            get {
                return this.accessModeField;
            }
            set {
                this.accessModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string AccessToken {
            get {
                return this.accessTokenField;
            }
            set {
                this.accessTokenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool AutoMealBreakEnabled {
            get {
                return this.autoMealBreakEnabledField;
            }
            set {
                this.autoMealBreakEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoMealBreakEnabledSpecified {
            get {
                return this.autoMealBreakEnabledFieldSpecified;
            }
            set {
                this.autoMealBreakEnabledFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.DateTime AutoMealBreakEndTime {
            get {
                return this.autoMealBreakEndTimeField;
            }
            set {
                this.autoMealBreakEndTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoMealBreakEndTimeSpecified {
            get {
                return this.autoMealBreakEndTimeFieldSpecified;
            }
            set {
                this.autoMealBreakEndTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public System.DateTime AutoMealBreakStartTime {
            get {
                return this.autoMealBreakStartTimeField;
            }
            set {
                this.autoMealBreakStartTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoMealBreakStartTimeSpecified {
            get {
                return this.autoMealBreakStartTimeFieldSpecified;
            }
            set {
                this.autoMealBreakStartTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public string AzureADUser {
            get {
                return this.azureADUserField;
            }
            set {
                this.azureADUserField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public string ClockInCompany {
            get {
                return this.clockInCompanyField;
            }
            set {
                this.clockInCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public string ClockInServiceCenter {
            get {
                return this.clockInServiceCenterField;
            }
            set {
                this.clockInServiceCenterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public System.DateTime ClockInTime {
            get {
                return this.clockInTimeField;
            }
            set {
                this.clockInTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClockInTimeSpecified {
            get {
                return this.clockInTimeFieldSpecified;
            }
            set {
                this.clockInTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreatedDateSpecified {
            get {
                return this.createdDateFieldSpecified;
            }
            set {
                this.createdDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int CultureID {
            get {
                return this.cultureIDField;
            }
            set {
                this.cultureIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CultureIDSpecified {
            get {
                return this.cultureIDFieldSpecified;
            }
            set {
                this.cultureIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public Shift CurrentShift {
            get {
                return this.currentShiftField;
            }
            set {
                this.currentShiftField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public string ERPDataLang {
            get {
                return this.eRPDataLangField;
            }
            set {
                this.eRPDataLangField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public string EmployeeForeman {
            get {
                return this.employeeForemanField;
            }
            set {
                this.employeeForemanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
        public string EmployeeForemanName {
            get {
                return this.employeeForemanNameField;
            }
            set {
                this.employeeForemanNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int EmployeeID {
            get {
                return this.employeeIDField;
            }
            set {
                this.employeeIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmployeeIDSpecified {
            get {
                return this.employeeIDFieldSpecified;
            }
            set {
                this.employeeIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=20)]
        public byte[] EmployeeImage {
            get {
                return this.employeeImageField;
            }
            set {
                this.employeeImageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=21)]
        public string EmployeeName {
            get {
                return this.employeeNameField;
            }
            set {
                this.employeeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=22)]
        public string EmployeeNameWithNo {
            get {
                return this.employeeNameWithNoField;
            }
            set {
                this.employeeNameWithNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=23)]
        public string EmployeeNo {
            get {
                return this.employeeNoField;
            }
            set {
                this.employeeNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=24)]
        public string EmployeeShift {
            get {
                return this.employeeShiftField;
            }
            set {
                this.employeeShiftField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public int EmployeeShiftID {
            get {
                return this.employeeShiftIDField;
            }
            set {
                this.employeeShiftIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmployeeShiftIDSpecified {
            get {
                return this.employeeShiftIDFieldSpecified;
            }
            set {
                this.employeeShiftIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public string EmployeeTimeZone {
            get {
                return this.employeeTimeZoneField;
            }
            set {
                this.employeeTimeZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public bool EnableIDM {
            get {
                return this.enableIDMField;
            }
            set {
                this.enableIDMField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableIDMSpecified {
            get {
                return this.enableIDMFieldSpecified;
            }
            set {
                this.enableIDMFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=28)]
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public string ExtendServiceCenter {
            get {
                return this.extendServiceCenterField;
            }
            set {
                this.extendServiceCenterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=30)]
        public string ExtendServiceCenterName {
            get {
                return this.extendServiceCenterNameField;
            }
            set {
                this.extendServiceCenterNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public bool ExtendStatus {
            get {
                return this.extendStatusField;
            }
            set {
                this.extendStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtendStatusSpecified {
            get {
                return this.extendStatusFieldSpecified;
            }
            set {
                this.extendStatusFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=32)]
        public string ForemanEmail {
            get {
                return this.foremanEmailField;
            }
            set {
                this.foremanEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=33)]
        public string ForemanStatus {
            get {
                return this.foremanStatusField;
            }
            set {
                this.foremanStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsActiveSpecified {
            get {
                return this.isActiveFieldSpecified;
            }
            set {
                this.isActiveFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public bool IsAdministrator {
            get {
                return this.isAdministratorField;
            }
            set {
                this.isAdministratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsAdministratorSpecified {
            get {
                return this.isAdministratorFieldSpecified;
            }
            set {
                this.isAdministratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public bool IsClockedIn {
            get {
                return this.isClockedInField;
            }
            set {
                this.isClockedInField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsClockedInSpecified {
            get {
                return this.isClockedInFieldSpecified;
            }
            set {
                this.isClockedInFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public bool IsForeMan {
            get {
                return this.isForeManField;
            }
            set {
                this.isForeManField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsForeManSpecified {
            get {
                return this.isForeManFieldSpecified;
            }
            set {
                this.isForeManFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public bool IsImported {
            get {
                return this.isImportedField;
            }
            set {
                this.isImportedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsImportedSpecified {
            get {
                return this.isImportedFieldSpecified;
            }
            set {
                this.isImportedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public bool IsNonService {
            get {
                return this.isNonServiceField;
            }
            set {
                this.isNonServiceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsNonServiceSpecified {
            get {
                return this.isNonServiceFieldSpecified;
            }
            set {
                this.isNonServiceFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=40)]
        public string IxberiaDistributerid {
            get {
                return this.ixberiaDistributeridField;
            }
            set {
                this.ixberiaDistributeridField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=41)]
        public string IxberiaUserId {
            get {
                return this.ixberiaUserIdField;
            }
            set {
                this.ixberiaUserIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public bool LicenseActiveStatus {
            get {
                return this.licenseActiveStatusField;
            }
            set {
                this.licenseActiveStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LicenseActiveStatusSpecified {
            get {
                return this.licenseActiveStatusFieldSpecified;
            }
            set {
                this.licenseActiveStatusFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public EmployeelicenseType LicenseType {
            get {
                return this.licenseTypeField;
            }
            set {
                this.licenseTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LicenseTypeSpecified {
            get {
                return this.licenseTypeFieldSpecified;
            }
            set {
                this.licenseTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=44)]
        public CompanyServiceCenterPair[] MappedCompaniesServiceCenters {
            get {
                return this.mappedCompaniesServiceCentersField;
            }
            set {
                this.mappedCompaniesServiceCentersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=45)]
        public bool MobileView {
            get {
                return this.mobileViewField;
            }
            set {
                this.mobileViewField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MobileViewSpecified {
            get {
                return this.mobileViewFieldSpecified;
            }
            set {
                this.mobileViewFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=46)]
        public string PremiumCode1 {
            get {
                return this.premiumCode1Field;
            }
            set {
                this.premiumCode1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=47)]
        public string PremiumCode2 {
            get {
                return this.premiumCode2Field;
            }
            set {
                this.premiumCode2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=48)]
        public string PremiumCode3 {
            get {
                return this.premiumCode3Field;
            }
            set {
                this.premiumCode3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=49)]
        public string PremiumCode4 {
            get {
                return this.premiumCode4Field;
            }
            set {
                this.premiumCode4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=50)]
        public string PremiumCode5 {
            get {
                return this.premiumCode5Field;
            }
            set {
                this.premiumCode5Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=51)]
        public string Role {
            get {
                return this.roleField;
            }
            set {
                this.roleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=52)]
        public string RoleName {
            get {
                return this.roleNameField;
            }
            set {
                this.roleNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=53)]
        public string SelectedTheme {
            get {
                return this.selectedThemeField;
            }
            set {
                this.selectedThemeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=54)]
        public string ServiceCenter {
            get {
                return this.serviceCenterField;
            }
            set {
                this.serviceCenterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=55)]
        public string ServiceCenterName {
            get {
                return this.serviceCenterNameField;
            }
            set {
                this.serviceCenterNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=56)]
        public int TimeZoneOffset {
            get {
                return this.timeZoneOffsetField;
            }
            set {
                this.timeZoneOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeZoneOffsetSpecified {
            get {
                return this.timeZoneOffsetFieldSpecified;
            }
            set {
                this.timeZoneOffsetFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=57)]
        public int TotalRecords {
            get {
                return this.totalRecordsField;
            }
            set {
                this.totalRecordsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalRecordsSpecified {
            get {
                return this.totalRecordsFieldSpecified;
            }
            set {
                this.totalRecordsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=58)]
        public string TraceModule {
            get {
                return this.traceModuleField;
            }
            set {
                this.traceModuleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=59)]
        public string eXtendServiceCenterNotMapped {
            get {
                return this.eXtendServiceCenterNotMappedField;
            }
            set {
                this.eXtendServiceCenterNotMappedField = value;
            }
        }
    }
}
