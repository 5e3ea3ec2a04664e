namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class attendance_reward_group_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attendance_reward_group_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte total_days;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bg_image_name;
    }
}
