namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class iap_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string product_id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IOS_id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AOS_id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte product_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte purchase_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint price;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint price_kr;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        public System.DateTime start_date;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool start_dateSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        public System.DateTime end_date;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool end_dateSpecified;
    }
}
