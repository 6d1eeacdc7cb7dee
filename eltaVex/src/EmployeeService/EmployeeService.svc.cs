using System;

namespace eltaVex.eServiceTech.BusinessLogic.EmployeeService
{
    /// <summary>
    /// Client class which calls the service methods of the employee module
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public class EmployeeClient : System.ServiceModel.ClientBase<EmployeeService.IEmployee>, EmployeeService.IEmployee
    {
        public EmployeeClient() :
                base(EmployeeClient.GetDefaultBinding(), EmployeeClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_IEmployee.ToString();
        }

        public EmployeeClient(EndpointConfiguration endpointConfiguration) :
                base(EmployeeClient.GetBindingForEndpoint(endpointConfiguration), EmployeeClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public EmployeeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
                base(EmployeeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public EmployeeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) :
                base(EmployeeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public EmployeeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeeResponse> EmployeeService.IEmployee.GetEmployeeAsync(GetEmployeeRequest request)
        {
            return base.Channel.GetEmployeeAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeeResponse> GetEmployeeAsync(string accesstoken, string employeeid, string company, string apServicecenter, string EmployeeNo)
        {
            GetEmployeeRequest inValue = new GetEmployeeRequest();
            inValue.accesstoken = accesstoken;
            inValue.employeeid = employeeid;
            inValue.company = company;
            inValue.apServicecenter = apServicecenter;
            inValue.EmployeeNo = EmployeeNo;
            return ((EmployeeService.IEmployee)(this)).GetEmployeeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetTechicianResponse> EmployeeService.IEmployee.GetTechicianAsync(GetTechicianRequest request)
        {
            return base.Channel.GetTechicianAsync(request);
        }
        public System.Threading.Tasks.Task<GetTechicianResponse> GetTechicianAsync(string accesstoken, string employeeid, string company, string apServicecenter, string EmployeeNo)
        {
            GetTechicianRequest inValue = new GetTechicianRequest();
            inValue.accesstoken = accesstoken;
            inValue.employeeid = employeeid;
            inValue.company = company;
            inValue.apServicecenter = apServicecenter;
            inValue.EmployeeNo = EmployeeNo;
            return ((EmployeeService.IEmployee)(this)).GetTechicianAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllEmployeesResponse> EmployeeService.IEmployee.GetAllEmployeesAsync(GetAllEmployeesRequest request)
        {
            return base.Channel.GetAllEmployeesAsync(request);
        }
        public System.Threading.Tasks.Task<GetAllEmployeesResponse> GetAllEmployeesAsync(string accesstoken, string company, string appServicecenter, string employeeNo, string activeEmpFilterType, string DataLanguage)
        {
            GetAllEmployeesRequest inValue = new GetAllEmployeesRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.appServicecenter = appServicecenter;
            inValue.employeeNo = employeeNo;
            inValue.activeEmpFilterType = activeEmpFilterType;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetAllEmployeesAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllTechicianResponse> EmployeeService.IEmployee.GetAllTechicianAsync(GetAllTechicianRequest request)
        {
            return base.Channel.GetAllTechicianAsync(request);
        }
        public System.Threading.Tasks.Task<GetAllTechicianResponse> GetAllTechicianAsync(string accesstoken, string company, string serviceCenter, string employeeNo, string Role, string searchText, string DataLanguage)
        {
            GetAllTechicianRequest inValue = new GetAllTechicianRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.serviceCenter = serviceCenter;
            inValue.employeeNo = employeeNo;
            inValue.Role = Role;
            inValue.searchText = searchText;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetAllTechicianAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonImportedEmployeesResponse> EmployeeService.IEmployee.GetNonImportedEmployeesAsync(GetNonImportedEmployeesRequest request)
        {
            return base.Channel.GetNonImportedEmployeesAsync(request);
        }
        public System.Threading.Tasks.Task<GetNonImportedEmployeesResponse> GetNonImportedEmployeesAsync(string accesstoken, string company, string appServicecenter, string searchText, string employeeNo, string activeEmpFilterType, string DataLanguage)
        {
            GetNonImportedEmployeesRequest inValue = new GetNonImportedEmployeesRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.appServicecenter = appServicecenter;
            inValue.searchText = searchText;
            inValue.employeeNo = employeeNo;
            inValue.activeEmpFilterType = activeEmpFilterType;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetNonImportedEmployeesAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetImportedEmployeesResponse> EmployeeService.IEmployee.GetImportedEmployeesAsync(GetImportedEmployeesRequest request)
        {
            return base.Channel.GetImportedEmployeesAsync(request);
        }
        public System.Threading.Tasks.Task<GetImportedEmployeesResponse> GetImportedEmployeesAsync(string accesstoken, string company, string appServicecenter, string searchText, string employeeNo, string activeEmpFilterType, string DataLanguage)
        {
            GetImportedEmployeesRequest inValue = new GetImportedEmployeesRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.appServicecenter = appServicecenter;
            inValue.searchText = searchText;
            inValue.employeeNo = employeeNo;
            inValue.activeEmpFilterType = activeEmpFilterType;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetImportedEmployeesAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActiveImportedEmployeesResponse> EmployeeService.IEmployee.GetActiveImportedEmployeesAsync(GetActiveImportedEmployeesRequest request)
        {
            return base.Channel.GetActiveImportedEmployeesAsync(request);
        }
        public System.Threading.Tasks.Task<GetActiveImportedEmployeesResponse> GetActiveImportedEmployeesAsync(string accesstoken, string company, string appServicecenter, string employeeNo, string DataLanguage)
        {
            GetActiveImportedEmployeesRequest inValue = new GetActiveImportedEmployeesRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.appServicecenter = appServicecenter;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetActiveImportedEmployeesAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportEmployeeResponse> EmployeeService.IEmployee.ImportEmployeeAsync(ImportEmployeeRequest request)
        {
            return base.Channel.ImportEmployeeAsync(request);
        }
        public System.Threading.Tasks.Task<ImportEmployeeResponse> ImportEmployeeAsync(string accesstoken, EmployeeService.Employee importemployee, string pwd, string company, string appServicecenter, string licenseType, EmployeeService.ArrayOfKeyValueOfstringstringKeyValueOfstringstring[] lmsParameters, string EmployeeNo)
        {
            ImportEmployeeRequest inValue = new ImportEmployeeRequest();
            inValue.accesstoken = accesstoken;
            inValue.importemployee = importemployee;
            inValue.pwd = pwd;
            inValue.company = company;
            inValue.appServicecenter = appServicecenter;
            inValue.licenseType = licenseType;
            inValue.lmsParameters = lmsParameters;
            inValue.EmployeeNo = EmployeeNo;
            return ((EmployeeService.IEmployee)(this)).ImportEmployeeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveResponse> EmployeeService.IEmployee.SaveAsync(SaveRequest request)
        {
            return base.Channel.SaveAsync(request);
        }
        public System.Threading.Tasks.Task<SaveResponse> SaveAsync(string accesstoken, EmployeeService.Employee employee, string company, string licenseType, EmployeeService.ArrayOfKeyValueOfstringstringKeyValueOfstringstring[] lmsParameters, string serviceCenter, string EmployeeNo)
        {
            SaveRequest inValue = new SaveRequest();
            inValue.accesstoken = accesstoken;
            inValue.employee = employee;
            inValue.company = company;
            inValue.licenseType = licenseType;
            inValue.lmsParameters = lmsParameters;
            inValue.serviceCenter = serviceCenter;
            inValue.EmployeeNo = EmployeeNo;
            return ((EmployeeService.IEmployee)(this)).SaveAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetTechnicianStatusResponse> EmployeeService.IEmployee.GetTechnicianStatusAsync(GetTechnicianStatusRequest request)
        {
            return base.Channel.GetTechnicianStatusAsync(request);
        }
        public System.Threading.Tasks.Task<GetTechnicianStatusResponse> GetTechnicianStatusAsync(string accesstoken, string company, string servicecenter, string TimeZone, string employeeNo, string DataLanguage)
        {
            GetTechnicianStatusRequest inValue = new GetTechnicianStatusRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.servicecenter = servicecenter;
            inValue.TimeZone = TimeZone;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetTechnicianStatusAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeeDetailsFromExtendResponse> EmployeeService.IEmployee.GetEmployeeDetailsFromExtendAsync(GetEmployeeDetailsFromExtendRequest request)
        {
            return base.Channel.GetEmployeeDetailsFromExtendAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeeDetailsFromExtendResponse> GetEmployeeDetailsFromExtendAsync(string accesstoken, EmployeeService.Employee employee, string company, string serviceCenter)
        {

            GetEmployeeDetailsFromExtendRequest inValue = new GetEmployeeDetailsFromExtendRequest();
            inValue.accesstoken = accesstoken;
            inValue.employee = employee;
            inValue.company = company;
            inValue.serviceCenter = serviceCenter;
            return ((EmployeeService.IEmployee)(this)).GetEmployeeDetailsFromExtendAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetTechniciansBasedOnRoleResponse> EmployeeService.IEmployee.GetTechniciansBasedOnRoleAsync(GetTechniciansBasedOnRoleRequest request)
        {
            return base.Channel.GetTechniciansBasedOnRoleAsync(request);
        }
        public System.Threading.Tasks.Task<GetTechniciansBasedOnRoleResponse> GetTechniciansBasedOnRoleAsync(string accesstoken, EmployeeService.Employee employee)
        {
            GetTechniciansBasedOnRoleRequest inValue = new GetTechniciansBasedOnRoleRequest();
            inValue.accesstoken = accesstoken;
            inValue.employee = employee;
            return ((EmployeeService.IEmployee)(this)).GetTechniciansBasedOnRoleAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAccessRightsByRoleResponse> EmployeeService.IEmployee.GetAccessRightsByRoleAsync(GetAccessRightsByRoleRequest request)
        {
            return base.Channel.GetAccessRightsByRoleAsync(request);
        }
        public System.Threading.Tasks.Task<GetAccessRightsByRoleResponse> GetAccessRightsByRoleAsync(string accesstoken, string role, string employeeNo)
        {
            GetAccessRightsByRoleRequest inValue = new GetAccessRightsByRoleRequest();
            inValue.accesstoken = accesstoken;
            inValue.role = role;
            inValue.employeeNo = employeeNo;
            return ((EmployeeService.IEmployee)(this)).GetAccessRightsByRoleAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveAccessRightsResponse> EmployeeService.IEmployee.SaveAccessRightsAsync(SaveAccessRightsRequest request)
        {
            return base.Channel.SaveAccessRightsAsync(request);
        }
        public System.Threading.Tasks.Task<SaveAccessRightsResponse> SaveAccessRightsAsync(string accesstoken, EmployeeService.AccessRights[] accessRights, string role, string roledesc, EmployeeService.Employee employee)
        {
            SaveAccessRightsRequest inValue = new SaveAccessRightsRequest();
            inValue.accesstoken = accesstoken;
            inValue.accessRights = accessRights;
            inValue.role = role;
            inValue.roledesc = roledesc;
            inValue.employee = employee;
            return ((EmployeeService.IEmployee)(this)).SaveAccessRightsAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveEmployeeInExtendResponse> EmployeeService.IEmployee.SaveEmployeeInExtendAsync(SaveEmployeeInExtendRequest request)
        {
            return base.Channel.SaveEmployeeInExtendAsync(request);
        }
        public System.Threading.Tasks.Task<SaveEmployeeInExtendResponse> SaveEmployeeInExtendAsync(string accesstoken, EmployeeService.Employee employee, string shift, string company, string servicecenter, EmployeeService.ArrayOfKeyValueOfstringstringKeyValueOfstringstring[] lmsParameters, string EmployeeNo)
        {
            SaveEmployeeInExtendRequest inValue = new SaveEmployeeInExtendRequest();
            inValue.accesstoken = accesstoken;
            inValue.employee = employee;
            inValue.shift = shift;
            inValue.company = company;
            inValue.servicecenter = servicecenter;
            inValue.lmsParameters = lmsParameters;
            inValue.EmployeeNo = EmployeeNo;
            return ((EmployeeService.IEmployee)(this)).SaveEmployeeInExtendAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeesForAutoMealBreakResponse> EmployeeService.IEmployee.GetEmployeesForAutoMealBreakAsync(GetEmployeesForAutoMealBreakRequest request)
        {
            return base.Channel.GetEmployeesForAutoMealBreakAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeesForAutoMealBreakResponse> GetEmployeesForAutoMealBreakAsync(string accesstoken, string company, string employeeNo, string DataLanguage)
        {
            GetEmployeesForAutoMealBreakRequest inValue = new GetEmployeesForAutoMealBreakRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetEmployeesForAutoMealBreakAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDefaultServiceCenterForEmployeeFromExtendResponse> EmployeeService.IEmployee.GetDefaultServiceCenterForEmployeeFromExtendAsync(GetDefaultServiceCenterForEmployeeFromExtendRequest request)
        {
            return base.Channel.GetDefaultServiceCenterForEmployeeFromExtendAsync(request);
        }
        public System.Threading.Tasks.Task<GetDefaultServiceCenterForEmployeeFromExtendResponse> GetDefaultServiceCenterForEmployeeFromExtendAsync(string accesstoken, string company, string EmployeeNo, string ADCheck, string DataLanguage)
        {
            GetDefaultServiceCenterForEmployeeFromExtendRequest inValue = new GetDefaultServiceCenterForEmployeeFromExtendRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.EmployeeNo = EmployeeNo;
            inValue.ADCheck = ADCheck;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetDefaultServiceCenterForEmployeeFromExtendAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveEmployeeLocationResponse> EmployeeService.IEmployee.SaveEmployeeLocationAsync(SaveEmployeeLocationRequest request)
        {
            return base.Channel.SaveEmployeeLocationAsync(request);
        }
        public System.Threading.Tasks.Task<SaveEmployeeLocationResponse> SaveEmployeeLocationAsync(string accesstoken, string EmployeeCode, string Company, string Latitude, string Longitude)
        {
            SaveEmployeeLocationRequest inValue = new SaveEmployeeLocationRequest();
            inValue.accesstoken = accesstoken;
            inValue.EmployeeCode = EmployeeCode;
            inValue.Company = Company;
            inValue.Latitude = Latitude;
            inValue.Longitude = Longitude;
            return ((EmployeeService.IEmployee)(this)).SaveEmployeeLocationAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeesForAutoCompleteResponse> EmployeeService.IEmployee.GetEmployeesForAutoCompleteAsync(GetEmployeesForAutoCompleteRequest request)
        {
            return base.Channel.GetEmployeesForAutoCompleteAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeesForAutoCompleteResponse> GetEmployeesForAutoCompleteAsync(string accesstoken, string Company, string SearchText, string employeeNo)
        {
            GetEmployeesForAutoCompleteRequest inValue = new GetEmployeesForAutoCompleteRequest();
            inValue.accesstoken = accesstoken;
            inValue.Company = Company;
            inValue.SearchText = SearchText;
            inValue.employeeNo = employeeNo;
            return ((EmployeeService.IEmployee)(this)).GetEmployeesForAutoCompleteAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeesForAutoSuggestResponse> EmployeeService.IEmployee.GetEmployeesForAutoSuggestAsync(GetEmployeesForAutoSuggestRequest request)
        {
            return base.Channel.GetEmployeesForAutoSuggestAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeesForAutoSuggestResponse> GetEmployeesForAutoSuggestAsync(string accesstoken, string Company, string employeeNo, string SearchText, int noOfRecords, string dataLanguage)
        {
            GetEmployeesForAutoSuggestRequest inValue = new GetEmployeesForAutoSuggestRequest();
            inValue.accesstoken = accesstoken;
            inValue.Company = Company;
            inValue.employeeNo = employeeNo;
            inValue.SearchText = SearchText;
            inValue.noOfRecords = noOfRecords;
            inValue.dataLanguage = dataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetEmployeesForAutoSuggestAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllEmployeesFromServiceTechResponse> EmployeeService.IEmployee.GetAllEmployeesFromServiceTechAsync(GetAllEmployeesFromServiceTechRequest request)
        {
            return base.Channel.GetAllEmployeesFromServiceTechAsync(request);
        }
        public System.Threading.Tasks.Task<GetAllEmployeesFromServiceTechResponse> GetAllEmployeesFromServiceTechAsync(string accesstoken, string Company, string SearchText, string employeeNo)
        {
            GetAllEmployeesFromServiceTechRequest inValue = new GetAllEmployeesFromServiceTechRequest();
            inValue.accesstoken = accesstoken;
            inValue.Company = Company;
            inValue.SearchText = SearchText;
            inValue.employeeNo = employeeNo;
            return ((EmployeeService.IEmployee)(this)).GetAllEmployeesFromServiceTechAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateAccessModeResponse> EmployeeService.IEmployee.UpdateAccessModeAsync(UpdateAccessModeRequest request)
        {
            return base.Channel.UpdateAccessModeAsync(request);
        }
        public System.Threading.Tasks.Task<UpdateAccessModeResponse> UpdateAccessModeAsync(string accesstoken, string EmployeeNo, string Company, bool Technicianaccrosscmpny, bool MobileView, string licenseType)
        {
            UpdateAccessModeRequest inValue = new UpdateAccessModeRequest();
            inValue.accesstoken = accesstoken;
            inValue.EmployeeNo = EmployeeNo;
            inValue.Company = Company;
            inValue.Technicianaccrosscmpny = Technicianaccrosscmpny;
            inValue.MobileView = MobileView;
            inValue.licenseType = licenseType;
            return ((EmployeeService.IEmployee)(this)).UpdateAccessModeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetRightsForEmployeeResponse> EmployeeService.IEmployee.GetRightsForEmployeeAsync(GetRightsForEmployeeRequest request)
        {
            return base.Channel.GetRightsForEmployeeAsync(request);
        }
        public System.Threading.Tasks.Task<GetRightsForEmployeeResponse> GetRightsForEmployeeAsync(string accesstoken, int EmployeeId)
        {
            GetRightsForEmployeeRequest inValue = new GetRightsForEmployeeRequest();
            inValue.accesstoken = accesstoken;
            inValue.EmployeeId = EmployeeId;
            return ((EmployeeService.IEmployee)(this)).GetRightsForEmployeeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeeForADUserResponse> EmployeeService.IEmployee.GetEmployeeForADUserAsync(GetEmployeeForADUserRequest request)
        {
            return base.Channel.GetEmployeeForADUserAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeeForADUserResponse> GetEmployeeForADUserAsync(string accesstoken, string company, string serviceCenter, string ADUserName, string employeeNo, string ADCheck)
        {
            GetEmployeeForADUserRequest inValue = new GetEmployeeForADUserRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.serviceCenter = serviceCenter;
            inValue.ADUserName = ADUserName;
            inValue.employeeNo = employeeNo;
            inValue.ADCheck = ADCheck;
            return ((EmployeeService.IEmployee)(this)).GetEmployeeForADUserAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckRoleofEmployeeResponse> EmployeeService.IEmployee.CheckRoleofEmployeeAsync(CheckRoleofEmployeeRequest request)
        {
            return base.Channel.CheckRoleofEmployeeAsync(request);
        }
        public System.Threading.Tasks.Task<CheckRoleofEmployeeResponse> CheckRoleofEmployeeAsync(string accesstoken, string role, string employeeNo)
        {
            CheckRoleofEmployeeRequest inValue = new CheckRoleofEmployeeRequest();
            inValue.accesstoken = accesstoken;
            inValue.role = role;
            inValue.employeeNo = employeeNo;
            return ((EmployeeService.IEmployee)(this)).CheckRoleofEmployeeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeeDetailsResponse> EmployeeService.IEmployee.GetEmployeeDetailsAsync(GetEmployeeDetailsRequest request)
        {
            return base.Channel.GetEmployeeDetailsAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeeDetailsResponse> GetEmployeeDetailsAsync(string accesstoken, string company, string searchText, string NoofRecords, string employeeNo, string DataLanguage)
        {
            GetEmployeeDetailsRequest inValue = new GetEmployeeDetailsRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.searchText = searchText;
            inValue.NoofRecords = NoofRecords;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetEmployeeDetailsAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeeByEmployeeCodeResponse> EmployeeService.IEmployee.GetEmployeeByEmployeeCodeAsync(GetEmployeeByEmployeeCodeRequest request)
        {
            return base.Channel.GetEmployeeByEmployeeCodeAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeeByEmployeeCodeResponse> GetEmployeeByEmployeeCodeAsync(string accesstoken, string empNo, string company, string apServicecenter, string loggedInEmployeeNo)
        {
            GetEmployeeByEmployeeCodeRequest inValue = new GetEmployeeByEmployeeCodeRequest();
            inValue.accesstoken = accesstoken;
            inValue.empNo = empNo;
            inValue.company = company;
            inValue.apServicecenter = apServicecenter;
            inValue.loggedInEmployeeNo = loggedInEmployeeNo;
            return ((EmployeeService.IEmployee)(this)).GetEmployeeByEmployeeCodeAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteAccessTokenTechStatusClockOutResponse> EmployeeService.IEmployee.DeleteAccessTokenTechStatusClockOutAsync(DeleteAccessTokenTechStatusClockOutRequest request)
        {
            return base.Channel.DeleteAccessTokenTechStatusClockOutAsync(request);
        }
        public System.Threading.Tasks.Task<DeleteAccessTokenTechStatusClockOutResponse> DeleteAccessTokenTechStatusClockOutAsync(string accesstoken, string empNo, string loggedInEmployeeNo)
        {
            DeleteAccessTokenTechStatusClockOutRequest inValue = new DeleteAccessTokenTechStatusClockOutRequest();
            inValue.accesstoken = accesstoken;
            inValue.empNo = empNo;
            inValue.loggedInEmployeeNo = loggedInEmployeeNo;
            return ((EmployeeService.IEmployee)(this)).DeleteAccessTokenTechStatusClockOutAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckLicenseAvailabilityResponse> EmployeeService.IEmployee.CheckLicenseAvailabilityAsync(CheckLicenseAvailabilityRequest request)
        {
            return base.Channel.CheckLicenseAvailabilityAsync(request);
        }
        public System.Threading.Tasks.Task<CheckLicenseAvailabilityResponse> CheckLicenseAvailabilityAsync(string accesstoken, int licenseType, bool isImport, string employeeNo)
        {
            CheckLicenseAvailabilityRequest inValue = new CheckLicenseAvailabilityRequest();
            inValue.accesstoken = accesstoken;
            inValue.licenseType = licenseType;
            inValue.isImport = isImport;
            inValue.employeeNo = employeeNo;
            return ((EmployeeService.IEmployee)(this)).CheckLicenseAvailabilityAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmployeesForLoginResponse> EmployeeService.IEmployee.GetEmployeesForLoginAsync(GetEmployeesForLoginRequest request)
        {
            return base.Channel.GetEmployeesForLoginAsync(request);
        }
        public System.Threading.Tasks.Task<GetEmployeesForLoginResponse> GetEmployeesForLoginAsync(string company, string serviceCenter, string ADCheck, string DataLanguage)
        {
            GetEmployeesForLoginRequest inValue = new GetEmployeesForLoginRequest();
            inValue.company = company;
            inValue.serviceCenter = serviceCenter;
            inValue.ADCheck = ADCheck;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetEmployeesForLoginAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllTechicianTimeZoneResponse> EmployeeService.IEmployee.GetAllTechicianTimeZoneAsync(GetAllTechicianTimeZoneRequest request)
        {
            return base.Channel.GetAllTechicianTimeZoneAsync(request);
        }
        public System.Threading.Tasks.Task<GetAllTechicianTimeZoneResponse> GetAllTechicianTimeZoneAsync(string company)
        {
            GetAllTechicianTimeZoneRequest inValue = new GetAllTechicianTimeZoneRequest();
            inValue.company = company;
            return ((EmployeeService.IEmployee)(this)).GetAllTechicianTimeZoneAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LoadNlogDataResponse> EmployeeService.IEmployee.LoadNlogDataAsync(LoadNlogDataRequest request)
        {
            return base.Channel.LoadNlogDataAsync(request);
        }
        public System.Threading.Tasks.Task<LoadNlogDataResponse> LoadNlogDataAsync(string logType, System.DateTime fromDate, System.DateTime toDate, string technician, int pageSize, int pageIndex, string searchText, int sortCol, string sortOrder, string timeZone, string colFilterTrace, string colFilterException, string tranType)
        {
            LoadNlogDataRequest inValue = new LoadNlogDataRequest();
            inValue.logType = logType;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.technician = technician;
            inValue.pageSize = pageSize;
            inValue.pageIndex = pageIndex;
            inValue.searchText = searchText;
            inValue.sortCol = sortCol;
            inValue.sortOrder = sortOrder;
            inValue.timeZone = timeZone;
            inValue.colFilterTrace = colFilterTrace;
            inValue.colFilterException = colFilterException;
            inValue.tranType = tranType;
            return ((EmployeeService.IEmployee)(this)).LoadNlogDataAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LoadNlogDataByIDResponse> EmployeeService.IEmployee.LoadNlogDataByIDAsync(LoadNlogDataByIDRequest request)
        {
            return base.Channel.LoadNlogDataByIDAsync(request);
        }
        public System.Threading.Tasks.Task<LoadNlogDataByIDResponse> LoadNlogDataByIDAsync(string logID)
        {
            LoadNlogDataByIDRequest inValue = new LoadNlogDataByIDRequest();
            inValue.logID = logID;
            return ((EmployeeService.IEmployee)(this)).LoadNlogDataByIDAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckSecretKeyResponse> EmployeeService.IEmployee.CheckSecretKeyAsync(CheckSecretKeyRequest request)
        {
            return base.Channel.CheckSecretKeyAsync(request);
        }
        public System.Threading.Tasks.Task<CheckSecretKeyResponse> CheckSecretKeyAsync(string inputKey)
        {
            CheckSecretKeyRequest inValue = new CheckSecretKeyRequest();
            inValue.inputKey = inputKey;
            return ((EmployeeService.IEmployee)(this)).CheckSecretKeyAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAutoClockOutEmpListResponse> EmployeeService.IEmployee.GetAutoClockOutEmpListAsync(GetAutoClockOutEmpListRequest request)
        {
            return base.Channel.GetAutoClockOutEmpListAsync(request);
        }
        public System.Threading.Tasks.Task<GetAutoClockOutEmpListResponse> GetAutoClockOutEmpListAsync()
        {
            GetAutoClockOutEmpListRequest inValue = new GetAutoClockOutEmpListRequest();
            return ((EmployeeService.IEmployee)(this)).GetAutoClockOutEmpListAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLMSDetailsResponse> EmployeeService.IEmployee.GetLMSDetailsAsync(GetLMSDetailsRequest request)
        {
            return base.Channel.GetLMSDetailsAsync(request);
        }
        public System.Threading.Tasks.Task<GetLMSDetailsResponse> GetLMSDetailsAsync(ArrayOfKeyValueOfstringstringKeyValueOfstringstring[] inputParameters)
        {
            GetLMSDetailsRequest inValue = new GetLMSDetailsRequest();
            inValue.inputParameters = inputParameters;
            return ((EmployeeService.IEmployee)(this)).GetLMSDetailsAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLicenseTypesResponse> EmployeeService.IEmployee.GetLicenseTypesAsync(GetLicenseTypesRequest request)
        {
            return base.Channel.GetLicenseTypesAsync(request);
        }
        public System.Threading.Tasks.Task<GetLicenseTypesResponse> GetLicenseTypesAsync(string licenseType)
        {
            GetLicenseTypesRequest inValue = new GetLicenseTypesRequest();
            inValue.licenseType = licenseType;
            return ((EmployeeService.IEmployee)(this)).GetLicenseTypesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLicenseTypeForEmpResponse> EmployeeService.IEmployee.GetLicenseTypeForEmpAsync(GetLicenseTypeForEmpRequest request)
        {
            return base.Channel.GetLicenseTypeForEmpAsync(request);
        }
        public System.Threading.Tasks.Task<GetLicenseTypeForEmpResponse> GetLicenseTypeForEmpAsync(string accesstoken, string empNo, string loggedInEmployeeNo)
        {
            GetLicenseTypeForEmpRequest inValue = new GetLicenseTypeForEmpRequest();
            inValue.accesstoken = accesstoken;
            inValue.empNo = empNo;
            inValue.loggedInEmployeeNo = loggedInEmployeeNo;
            return ((EmployeeService.IEmployee)(this)).GetLicenseTypeForEmpAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetCompanyDetailsResponse> EmployeeService.IEmployee.GetCompanyDetailsAsync(GetCompanyDetailsRequest request)
        {
            return base.Channel.GetCompanyDetailsAsync(request);
        }
        public System.Threading.Tasks.Task<GetCompanyDetailsResponse> GetCompanyDetailsAsync()
        {
            GetCompanyDetailsRequest inValue = new GetCompanyDetailsRequest();
            return ((EmployeeService.IEmployee)(this)).GetCompanyDetailsAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SaveCompanyConfigResponse> EmployeeService.IEmployee.SaveCompanyConfigAsync(SaveCompanyConfigRequest request)
        {
            return base.Channel.SaveCompanyConfigAsync(request);
        }
        public System.Threading.Tasks.Task<SaveCompanyConfigResponse> SaveCompanyConfigAsync(string tranType, string OldCompany, string NewCompany, string OTCalType, string OTCalHrs)
        {
            SaveCompanyConfigRequest inValue = new SaveCompanyConfigRequest();
            inValue.tranType = tranType;
            inValue.OldCompany = OldCompany;
            inValue.NewCompany = NewCompany;
            inValue.OTCalType = OTCalType;
            inValue.OTCalHrs = OTCalHrs;
            return ((EmployeeService.IEmployee)(this)).SaveCompanyConfigAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetTechnicianFilterStatusResponse> EmployeeService.IEmployee.GetTechnicianFilterStatusAsync(GetTechnicianFilterStatusRequest request)
        {
            return base.Channel.GetTechnicianFilterStatusAsync(request);
        }
        public System.Threading.Tasks.Task<GetTechnicianFilterStatusResponse> GetTechnicianFilterStatusAsync(string accesstoken, string company, string servicecenter, string TimeZone, string employeeNo, string DataLanguage, string employeeId, string employeeForemen, string serviceorder, string empStatusfilter, int pageIndex, int pageSize, string orderBy)
        {
            GetTechnicianFilterStatusRequest inValue = new GetTechnicianFilterStatusRequest();
            inValue.accesstoken = accesstoken;
            inValue.company = company;
            inValue.servicecenter = servicecenter;
            inValue.TimeZone = TimeZone;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            inValue.employeeId = employeeId;
            inValue.employeeForemen = employeeForemen;
            inValue.serviceorder = serviceorder;
            inValue.empStatusfilter = empStatusfilter;
            inValue.pageIndex = pageIndex;
            inValue.pageSize = pageSize;
            inValue.orderBy = orderBy;
            return ((EmployeeService.IEmployee)(this)).GetTechnicianFilterStatusAsync(inValue);

        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAllForemanResponse> EmployeeService.IEmployee.GetAllForemanAsync(GetAllForemanRequest request)
        {
            return base.Channel.GetAllForemanAsync(request);
        }
        public System.Threading.Tasks.Task<GetAllForemanResponse> GetAllForemanAsync(string company, string employeeNo, string DataLanguage)
        {
            GetAllForemanRequest inValue = new GetAllForemanRequest();
            inValue.company = company;
            inValue.employeeNo = employeeNo;
            inValue.DataLanguage = DataLanguage;
            return ((EmployeeService.IEmployee)(this)).GetAllForemanAsync(inValue);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        public virtual System.Threading.Tasks.Task CloseAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IEmployee))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IEmployee))
            {
                return new System.ServiceModel.EndpointAddress("https://services.example/eServiceTech/5.1/Service/OrganisationManager/EmployeeService.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return EmployeeClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IEmployee);
        }

        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return EmployeeClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IEmployee);
        }

        public enum EndpointConfiguration
        {

            BasicHttpBinding_IEmployee,
        }
    }
}
