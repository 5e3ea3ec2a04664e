namespace Schemas {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class hidden_stage_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("hidden_stage_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public hidden_stage_t[] hidden_stage_template;
    }
}
