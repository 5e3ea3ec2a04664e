namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class asset_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte asset_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort preload_amount;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort chunk_size;
    }
}
