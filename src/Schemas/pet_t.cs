namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class pet_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint pet_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_skill_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort max_active_point;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string grade_effect;
    }
}
