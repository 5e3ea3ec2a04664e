namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class pet_skill_combine_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint locked_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte pet_grade;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_cost;
    }
}
