namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class pvp_reward_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint pvp_reward_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte grade;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte reward_type;
    }
}
