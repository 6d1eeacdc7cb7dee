namespace eltaVex.eServiceTech.BusinessLogic.EmployeeService {
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ServiceModel;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Employee.licenseType", Namespace="http://schemas.datacontract.org/2004/07/eServiceTech.OrganisationManager.DataC" +
        "ontracts")]
    [System.FlagsAttribute()]
    public enum EmployeelicenseType {
        
        Inactive = 1,
        
        Web = 2,
        
        Mobile = 4,
        
        Both = 8,
        
        Standard = 16,
        
        Lite = 32,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EmployeeService.IEmployee")]
    public interface IEmployee {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployee", ReplyAction="http://tempuri.org/IEmployee/GetEmployeeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeeResponse> GetEmployeeAsync(EmployeeService.GetEmployeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetTechician", ReplyAction="http://tempuri.org/IEmployee/GetTechicianResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetTechicianResponse> GetTechicianAsync(EmployeeService.GetTechicianRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAllEmployees", ReplyAction="http://tempuri.org/IEmployee/GetAllEmployeesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAllEmployeesResponse> GetAllEmployeesAsync(EmployeeService.GetAllEmployeesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAllTechician", ReplyAction="http://tempuri.org/IEmployee/GetAllTechicianResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAllTechicianResponse> GetAllTechicianAsync(EmployeeService.GetAllTechicianRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetNonImportedEmployees", ReplyAction="http://tempuri.org/IEmployee/GetNonImportedEmployeesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetNonImportedEmployeesResponse> GetNonImportedEmployeesAsync(EmployeeService.GetNonImportedEmployeesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetImportedEmployees", ReplyAction="http://tempuri.org/IEmployee/GetImportedEmployeesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetImportedEmployeesResponse> GetImportedEmployeesAsync(EmployeeService.GetImportedEmployeesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetActiveImportedEmployees", ReplyAction="http://tempuri.org/IEmployee/GetActiveImportedEmployeesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetActiveImportedEmployeesResponse> GetActiveImportedEmployeesAsync(EmployeeService.GetActiveImportedEmployeesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/ImportEmployee", ReplyAction="http://tempuri.org/IEmployee/ImportEmployeeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.ImportEmployeeResponse> ImportEmployeeAsync(EmployeeService.ImportEmployeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/Save", ReplyAction="http://tempuri.org/IEmployee/SaveResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.SaveResponse> SaveAsync(EmployeeService.SaveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetTechnicianStatus", ReplyAction="http://tempuri.org/IEmployee/GetTechnicianStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetTechnicianStatusResponse> GetTechnicianStatusAsync(EmployeeService.GetTechnicianStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeeDetailsFromExtend", ReplyAction="http://tempuri.org/IEmployee/GetEmployeeDetailsFromExtendResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeeDetailsFromExtendResponse> GetEmployeeDetailsFromExtendAsync(EmployeeService.GetEmployeeDetailsFromExtendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetTechniciansBasedOnRole", ReplyAction="http://tempuri.org/IEmployee/GetTechniciansBasedOnRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetTechniciansBasedOnRoleResponse> GetTechniciansBasedOnRoleAsync(EmployeeService.GetTechniciansBasedOnRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAccessRightsByRole", ReplyAction="http://tempuri.org/IEmployee/GetAccessRightsByRoleResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAccessRightsByRoleResponse> GetAccessRightsByRoleAsync(EmployeeService.GetAccessRightsByRoleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/SaveAccessRights", ReplyAction="http://tempuri.org/IEmployee/SaveAccessRightsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.SaveAccessRightsResponse> SaveAccessRightsAsync(EmployeeService.SaveAccessRightsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/SaveEmployeeInExtend", ReplyAction="http://tempuri.org/IEmployee/SaveEmployeeInExtendResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.SaveEmployeeInExtendResponse> SaveEmployeeInExtendAsync(EmployeeService.SaveEmployeeInExtendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeesForAutoMealBreak", ReplyAction="http://tempuri.org/IEmployee/GetEmployeesForAutoMealBreakResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeesForAutoMealBreakResponse> GetEmployeesForAutoMealBreakAsync(EmployeeService.GetEmployeesForAutoMealBreakRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetDefaultServiceCenterForEmployeeFromExtend", ReplyAction="http://tempuri.org/IEmployee/GetDefaultServiceCenterForEmployeeFromExtendResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetDefaultServiceCenterForEmployeeFromExtendResponse> GetDefaultServiceCenterForEmployeeFromExtendAsync(EmployeeService.GetDefaultServiceCenterForEmployeeFromExtendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/SaveEmployeeLocation", ReplyAction="http://tempuri.org/IEmployee/SaveEmployeeLocationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.SaveEmployeeLocationResponse> SaveEmployeeLocationAsync(EmployeeService.SaveEmployeeLocationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeesForAutoComplete", ReplyAction="http://tempuri.org/IEmployee/GetEmployeesForAutoCompleteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeesForAutoCompleteResponse> GetEmployeesForAutoCompleteAsync(EmployeeService.GetEmployeesForAutoCompleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeesForAutoSuggest", ReplyAction="http://tempuri.org/IEmployee/GetEmployeesForAutoSuggestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeesForAutoSuggestResponse> GetEmployeesForAutoSuggestAsync(EmployeeService.GetEmployeesForAutoSuggestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAllEmployeesFromServiceTech", ReplyAction="http://tempuri.org/IEmployee/GetAllEmployeesFromServiceTechResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAllEmployeesFromServiceTechResponse> GetAllEmployeesFromServiceTechAsync(EmployeeService.GetAllEmployeesFromServiceTechRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/UpdateAccessMode", ReplyAction="http://tempuri.org/IEmployee/UpdateAccessModeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.UpdateAccessModeResponse> UpdateAccessModeAsync(EmployeeService.UpdateAccessModeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetRightsForEmployee", ReplyAction="http://tempuri.org/IEmployee/GetRightsForEmployeeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetRightsForEmployeeResponse> GetRightsForEmployeeAsync(EmployeeService.GetRightsForEmployeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeeForADUser", ReplyAction="http://tempuri.org/IEmployee/GetEmployeeForADUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeeForADUserResponse> GetEmployeeForADUserAsync(EmployeeService.GetEmployeeForADUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/CheckRoleofEmployee", ReplyAction="http://tempuri.org/IEmployee/CheckRoleofEmployeeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.CheckRoleofEmployeeResponse> CheckRoleofEmployeeAsync(EmployeeService.CheckRoleofEmployeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeeDetails", ReplyAction="http://tempuri.org/IEmployee/GetEmployeeDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeeDetailsResponse> GetEmployeeDetailsAsync(EmployeeService.GetEmployeeDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeeByEmployeeCode", ReplyAction="http://tempuri.org/IEmployee/GetEmployeeByEmployeeCodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeeByEmployeeCodeResponse> GetEmployeeByEmployeeCodeAsync(EmployeeService.GetEmployeeByEmployeeCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/DeleteAccessTokenTechStatusClockOut", ReplyAction="http://tempuri.org/IEmployee/DeleteAccessTokenTechStatusClockOutResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.DeleteAccessTokenTechStatusClockOutResponse> DeleteAccessTokenTechStatusClockOutAsync(EmployeeService.DeleteAccessTokenTechStatusClockOutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/CheckLicenseAvailability", ReplyAction="http://tempuri.org/IEmployee/CheckLicenseAvailabilityResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.CheckLicenseAvailabilityResponse> CheckLicenseAvailabilityAsync(EmployeeService.CheckLicenseAvailabilityRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetEmployeesForLogin", ReplyAction="http://tempuri.org/IEmployee/GetEmployeesForLoginResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetEmployeesForLoginResponse> GetEmployeesForLoginAsync(EmployeeService.GetEmployeesForLoginRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAllTechicianTimeZone", ReplyAction="http://tempuri.org/IEmployee/GetAllTechicianTimeZoneResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAllTechicianTimeZoneResponse> GetAllTechicianTimeZoneAsync(EmployeeService.GetAllTechicianTimeZoneRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/LoadNlogData", ReplyAction="http://tempuri.org/IEmployee/LoadNlogDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.LoadNlogDataResponse> LoadNlogDataAsync(EmployeeService.LoadNlogDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/LoadNlogDataByID", ReplyAction="http://tempuri.org/IEmployee/LoadNlogDataByIDResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.LoadNlogDataByIDResponse> LoadNlogDataByIDAsync(EmployeeService.LoadNlogDataByIDRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/CheckSecretKey", ReplyAction="http://tempuri.org/IEmployee/CheckSecretKeyResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.CheckSecretKeyResponse> CheckSecretKeyAsync(EmployeeService.CheckSecretKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAutoClockOutEmpList", ReplyAction="http://tempuri.org/IEmployee/GetAutoClockOutEmpListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAutoClockOutEmpListResponse> GetAutoClockOutEmpListAsync(EmployeeService.GetAutoClockOutEmpListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetLMSDetails", ReplyAction="http://tempuri.org/IEmployee/GetLMSDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetLMSDetailsResponse> GetLMSDetailsAsync(EmployeeService.GetLMSDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetLicenseTypes", ReplyAction="http://tempuri.org/IEmployee/GetLicenseTypesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetLicenseTypesResponse> GetLicenseTypesAsync(EmployeeService.GetLicenseTypesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetLicenseTypeForEmp", ReplyAction="http://tempuri.org/IEmployee/GetLicenseTypeForEmpResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetLicenseTypeForEmpResponse> GetLicenseTypeForEmpAsync(EmployeeService.GetLicenseTypeForEmpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetCompanyDetails", ReplyAction="http://tempuri.org/IEmployee/GetCompanyDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetCompanyDetailsResponse> GetCompanyDetailsAsync(EmployeeService.GetCompanyDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/SaveCompanyConfig", ReplyAction="http://tempuri.org/IEmployee/SaveCompanyConfigResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.SaveCompanyConfigResponse> SaveCompanyConfigAsync(EmployeeService.SaveCompanyConfigRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetTechnicianFilterStatus", ReplyAction="http://tempuri.org/IEmployee/GetTechnicianFilterStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetTechnicianFilterStatusResponse> GetTechnicianFilterStatusAsync(EmployeeService.GetTechnicianFilterStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployee/GetAllForeman", ReplyAction="http://tempuri.org/IEmployee/GetAllForemanResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<EmployeeService.GetAllForemanResponse> GetAllForemanAsync(EmployeeService.GetAllForemanRequest request);
    }
}
