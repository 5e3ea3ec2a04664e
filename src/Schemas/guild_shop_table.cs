namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class guild_shop_table {
        
        [System.Xml.Serialization.XmlElementAttribute("guild_shop_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public guild_shop_t[] guild_shop_template;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class guild_shop_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint guild_shopitem_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_slot;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_probability;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_target_index;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_amount;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_price;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_sell_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shopitem_guild_level;
    }
}
