namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class passive_skill_table {
        
        [System.Xml.Serialization.XmlElementAttribute("passive_skill_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public passive_skill_t[] passive_skill_template;
    }
}
