namespace Schemas {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class item_myth_option_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("item_myth_option_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public item_myth_option_t[] item_myth_option_template;
    }
}
