namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class pet_skill_combine_table {
        
        [System.Xml.Serialization.XmlElementAttribute("pet_skill_combine_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public pet_skill_combine_t[] pet_skill_combine_template;
    }
}
