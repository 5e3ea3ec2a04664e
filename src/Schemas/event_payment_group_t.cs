namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class event_payment_group_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_group_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_payment_code1;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool event_payment_code1Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_payment_code2;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool event_payment_code2Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_payment_code3;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool event_payment_code3Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_payment_code4;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool event_payment_code4Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_payment_code5;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool event_payment_code5Specified;
    }
}
