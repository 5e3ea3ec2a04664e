namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class player_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint player_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte role_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte subrole_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte trans_role_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte trans_subrole_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte weapon_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte subweapon_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint main_weapon_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint sub_weapon_code;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort attack_point_type;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort strength;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float strength_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort dexterity;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float dexterity_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort condition;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float condition_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort intelligence;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float intelligence_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort wisdom;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float wisdom_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort charisma;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float charisma_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort lucky;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float lucky_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort hp_base;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float hp_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort cp_base;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float cp_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort attack;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float attack_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort defense;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float defense_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float block_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float block_absorb_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float dodge_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float critical_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float blow_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float critical_resist_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float mez_resist_rate;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint combo_skill_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint transform_combo_skill_group;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte combo_count;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string avatar_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string transform_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_emotion_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_victory_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_ui_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_job_asset_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string portrait_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dialog_portrait_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string emblem_name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float inventory_start_angle;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float lobby_scale;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float transform_lobby_scale;
    }
}
