namespace Schemas {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class world_reward_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("world_reward_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public world_reward_t[] world_reward_template;
    }
}
