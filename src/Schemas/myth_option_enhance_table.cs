namespace Schemas {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class myth_option_enhance_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("myth_option_enhance_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public myth_option_enhance_t[] myth_option_enhance_template;
    }
}
