namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class fish_table {
        
        [System.Xml.Serialization.XmlElementAttribute("fish_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public fish_t[] fish_template;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class fish_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint fish_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint grade;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string asset_mesh_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string icon_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name_small;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string icon_name_small;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sound_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float sound_delay_time;
    }
}
