namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class npc_t {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint supporter_up;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte min_index;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool min_indexSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte monster_grade;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte monster_element_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte size;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint drop_groupID;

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
        public ushort hp;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float hp_rate;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort cp;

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
        public float attack_speed;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string move_speed;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float max_approach_distance;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte encounter_threat;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float max_seek_distance;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool max_seek_distanceSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string max_dash_distance_and_speed;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte role_type;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool role_typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte subrole_type;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool subrole_typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte target_role_type;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool target_role_typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte target_subrole_type;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool target_subrole_typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort target_based_threat_point;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool target_based_threat_pointSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float aggro_reset_duration;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool aggro_reset_durationSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte mainWeapon_useType;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte subWeapon_useType;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint main_weapon_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint sub_weapon_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint combo_skill_group;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte combo_count;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int combo_smooth;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_1;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool active_1Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_2;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool active_2Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_3;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool active_3Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_4;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool active_4Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint active_5;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool active_5Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint passive_1;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passive_1Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint passive_2;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passive_2Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint passive_3;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passive_3Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint passive_4;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passive_4Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint passive_5;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passive_5Specified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string retreat_ai;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string asset_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string texture_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sfx_asset_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float mesh_scale;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float lobby_scale;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float Inventory_start_angle;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Inventory_start_angleSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Inventory_camera_type;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Inventory_camera_typeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string portrait_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dialog_portrait_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dialog_voice_asset_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string boss_portrait_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loopeffect_1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loopeffect_2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loopeffect_3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string spawn_effect;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string spawn_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string despawn_effect;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte despawn_method;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string footstep_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string shout_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string wound_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string knock_up_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string knock_stand_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string die_sound;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float pvp_hp_rate;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pvp_hp_rateSpecified;
    }
}
