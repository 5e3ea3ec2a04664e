namespace Schemas {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class shop_item_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shop_item_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte category;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte display_in_shop;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte item_display_number;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte buylimit;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool buylimitSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort payment_method;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_cost;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort payment_method2;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool payment_method2Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_cost2;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool item_cost2Specified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_item_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string icon_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string product_id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte subscription_type;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool subscription_typeSpecified;
    }
}
