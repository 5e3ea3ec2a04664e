namespace Schemas {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Xml;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class skill_group_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint skill_group_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string skill_icon;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte skill_jobstep;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skill_jobstepSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte auto_priority;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float auto_own_hp_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float auto_ally_hp_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float auto_cast_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort idle_cooldown_time;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idle_cooldown_timeSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float voice_mute_rate;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool voice_mute_rateSpecified;
    }
}
