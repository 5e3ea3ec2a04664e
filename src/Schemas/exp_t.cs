namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class exp_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort level;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong min_exp;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong max_exp;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort max_fatigue;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort equipment_levelup_cost;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort gear_myth_material1_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort gear_myth_material2_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gear_myth_gold;
    }
}
