namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class supporter_skill_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint level;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint need_essence;
    }
}
