namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class achievement_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint achievement_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte target_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_value;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte bonus_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort bonus_value;
    }
}
