namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class loadingtip_table {
        [System.Xml.Serialization.XmlElementAttribute("loadingtip_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public loadingtip_t[] loadingtip_template;
    }
}
