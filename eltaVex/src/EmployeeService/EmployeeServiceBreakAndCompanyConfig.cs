namespace eltaVex.eServiceTech.BusinessLogic.EmployeeService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/eServiceTech.OrganisationManager.DataContrac" +
        "ts")]
    public partial class Break {
        
        private int breakDurationField;
        
        private bool breakDurationFieldSpecified;
        
        private System.DateTime breakEndField;
        
        private bool breakEndFieldSpecified;
        
        private string breakEndTimeField;
        
        private string breakEndTimeStringField;
        
        private int breakIDField;
        
        private bool breakIDFieldSpecified;
        
        private string breakNameField;
        
        private System.DateTime breakStartField;
        
        private bool breakStartFieldSpecified;
        
        private string breakStartTimeField;
        
        private string breakStartTimeStringField;
        
        private int breakTypField;
        
        private bool breakTypFieldSpecified;
        
        private string breakTypestringField;
        
        private int shiftIDField;
        
        private bool shiftIDFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int BreakDuration {
            get {
                return this.breakDurationField;
            }
            set {
                this.breakDurationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BreakDurationSpecified {
            get {
                return this.breakDurationFieldSpecified;
            }
            set {
                this.breakDurationFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime BreakEnd {
            get {
                return this.breakEndField;
            }
            set {
                this.breakEndField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BreakEndSpecified {
            get {
                return this.breakEndFieldSpecified;
            }
            set {
                this.breakEndFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration", Order=2)]
        public string BreakEndTime {
            get {
                return this.breakEndTimeField;
            }
            set {
                this.breakEndTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string BreakEndTimeString {
            get {
                return this.breakEndTimeStringField;
            }
            set {
                this.breakEndTimeStringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int BreakID {
            get {
                return this.breakIDField;
            }
            set {
                this.breakIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BreakIDSpecified {
            get {
                return this.breakIDFieldSpecified;
            }
            set {
                this.breakIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string BreakName {
            get {
                return this.breakNameField;
            }
            set {
                this.breakNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public System.DateTime BreakStart {
            get {
                return this.breakStartField;
            }
            set {
                this.breakStartField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BreakStartSpecified {
            get {
                return this.breakStartFieldSpecified;
            }
            set {
                this.breakStartFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration", Order=7)]
        public string BreakStartTime {
            get {
                return this.breakStartTimeField;
            }
            set {
                this.breakStartTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public string BreakStartTimeString {
            get {
                return this.breakStartTimeStringField;
            }
            set {
                this.breakStartTimeStringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int BreakTyp {
            get {
                return this.breakTypField;
            }
            set {
                this.breakTypField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BreakTypSpecified {
            get {
                return this.breakTypFieldSpecified;
            }
            set {
                this.breakTypFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public string BreakTypestring {
            get {
                return this.breakTypestringField;
            }
            set {
                this.breakTypestringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int ShiftID {
            get {
                return this.shiftIDField;
            }
            set {
                this.shiftIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShiftIDSpecified {
            get {
                return this.shiftIDFieldSpecified;
            }
            set {
                this.shiftIDFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/eServiceTech.OrganisationManager.DataContrac" +
        "ts")]
    public partial class CompanyConfig {
        
        private string clientNameField;
        
        private string companyField;
        
        private int companyIDField;
        
        private bool companyIDFieldSpecified;
        
        private string cultureField;
        
        private string oTCalHoursField;
        
        private string oTCalTypeField;
        
        private int sessionTimeOutField;
        
        private bool sessionTimeOutFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string ClientName {
            get {
                return this.clientNameField;
            }
            set {
                this.clientNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int CompanyID {
            get {
                return this.companyIDField;
            }
            set {
                this.companyIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanyIDSpecified {
            get {
                return this.companyIDFieldSpecified;
            }
            set {
                this.companyIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string Culture {
            get {
                return this.cultureField;
            }
            set {
                this.cultureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string OTCalHours {
            get {
                return this.oTCalHoursField;
            }
            set {
                this.oTCalHoursField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string OTCalType {
            get {
                return this.oTCalTypeField;
            }
            set {
                this.oTCalTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int SessionTimeOut {
            get {
                return this.sessionTimeOutField;
            }
            set {
                this.sessionTimeOutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SessionTimeOutSpecified {
            get {
                return this.sessionTimeOutFieldSpecified;
            }
            set {
                this.sessionTimeOutFieldSpecified = value;
            }
        }
    }
}
