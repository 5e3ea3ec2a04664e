namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class hidden_stage_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint hidden_stage_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint scene_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint time_limit;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort dialog_id;
    }
}
