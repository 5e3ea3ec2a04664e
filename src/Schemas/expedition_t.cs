namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class expedition_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint expedition_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string icon;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort level;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float event_ratio;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint cost;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint time;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint clear_exp;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint clear_gold;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float stage_ratio_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float stage_ratio_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float stage_ratio_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float prefix_ratio;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float supporter_ratio;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float gold_box_ratio_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float gold_box_ratio_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float gold_box_ratio_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float temple_ratio_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float temple_ratio_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float element_essence_ratio;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float material_ratio;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint stage_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint stage_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint stage_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint prefix_reward_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint supporter_reward_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_min_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_max_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_min_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_max_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_min_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_box_max_3;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint temple_reward_group_1;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint temple_reward_group_2;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint element_essence_reward_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint material_reward_group;
    }
}
