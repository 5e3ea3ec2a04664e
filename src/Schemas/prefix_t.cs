namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class prefix_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint prefix_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte grade;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort attack_point_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float battlepower_multiplication;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string effect_code_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string effect_code_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string effect_code_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ex_effect_code_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ex_effect_code_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ex_effect_code_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sprite_name;
    }
}
