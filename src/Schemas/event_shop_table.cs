namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class event_shop_table {
        
        [System.Xml.Serialization.XmlElementAttribute("event_shop_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public event_shop_t[] event_shop_template;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class event_shop_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_shopitem_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint event_shop_group_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_slot;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_target_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_amount;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint payment_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_price;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint buy_count;
    }
}
