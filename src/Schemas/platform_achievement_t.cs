namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class platform_achievement_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string platform_achievement_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte target_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint check_value;
    }
}
