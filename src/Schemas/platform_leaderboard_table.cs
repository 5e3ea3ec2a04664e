namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class platform_leaderboard_table {
        
        [System.Xml.Serialization.XmlElementAttribute("platform_leaderboard_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public platform_leaderboard_t[] platform_leaderboard_template;
    }
}
