using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
#pragma warning disable 1591

namespace Schemas {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class quest_t {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint quest_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte quest_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint quest_level;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short target_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint target_value;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint next_quest;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_item_1;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_amount_1;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_item_2;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reward_item_2Specified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_amount_2;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reward_amount_2Specified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short shortcut;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shortcutSpecified;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class raid_rank_reward_t {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint raid_rank_reward_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint start_rank;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint start_rank_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint end_rank;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint end_rank_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint coin_count;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class raid_t {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint raid_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string button_sprite;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bg_texture;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint level_reommand;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint level_min;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint ticket_count;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string scene_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint point;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint coin_min;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coin_max;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class relationship_t {
        
        private uint relationship_codeField;
        
        private byte npc_countField;
        
        private uint npc_group_1Field;
        
        private byte npc_index_1Field;
        
        private uint npc_group_2Field;
        
        private bool npc_group_2FieldSpecified;
        
        private byte npc_index_2Field;
        
        private bool npc_index_2FieldSpecified;
        
        private uint npc_group_3Field;
        
        private bool npc_group_3FieldSpecified;
        
        private byte npc_index_3Field;
        
        private bool npc_index_3FieldSpecified;
        
        private uint npc_group_4Field;
        
        private bool npc_group_4FieldSpecified;
        
        private byte npc_index_4Field;
        
        private bool npc_index_4FieldSpecified;
        
        private uint npc_group_5Field;
        
        private bool npc_group_5FieldSpecified;
        
        private byte npc_index_5Field;
        
        private bool npc_index_5FieldSpecified;
        
        private byte stat_typeField;
        
        private uint stat_valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint relationship_code {
            get {
                return this.relationship_codeField;
            }
            set {
                this.relationship_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_count {
            get {
                return this.npc_countField;
            }
            set {
                this.npc_countField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_group_1 {
            get {
                return this.npc_group_1Field;
            }
            set {
                this.npc_group_1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_index_1 {
            get {
                return this.npc_index_1Field;
            }
            set {
                this.npc_index_1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_group_2 {
            get {
                return this.npc_group_2Field;
            }
            set {
                this.npc_group_2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_group_2Specified {
            get {
                return this.npc_group_2FieldSpecified;
            }
            set {
                this.npc_group_2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_index_2 {
            get {
                return this.npc_index_2Field;
            }
            set {
                this.npc_index_2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_index_2Specified {
            get {
                return this.npc_index_2FieldSpecified;
            }
            set {
                this.npc_index_2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_group_3 {
            get {
                return this.npc_group_3Field;
            }
            set {
                this.npc_group_3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_group_3Specified {
            get {
                return this.npc_group_3FieldSpecified;
            }
            set {
                this.npc_group_3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_index_3 {
            get {
                return this.npc_index_3Field;
            }
            set {
                this.npc_index_3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_index_3Specified {
            get {
                return this.npc_index_3FieldSpecified;
            }
            set {
                this.npc_index_3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_group_4 {
            get {
                return this.npc_group_4Field;
            }
            set {
                this.npc_group_4Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_group_4Specified {
            get {
                return this.npc_group_4FieldSpecified;
            }
            set {
                this.npc_group_4FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_index_4 {
            get {
                return this.npc_index_4Field;
            }
            set {
                this.npc_index_4Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_index_4Specified {
            get {
                return this.npc_index_4FieldSpecified;
            }
            set {
                this.npc_index_4FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint npc_group_5 {
            get {
                return this.npc_group_5Field;
            }
            set {
                this.npc_group_5Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_group_5Specified {
            get {
                return this.npc_group_5FieldSpecified;
            }
            set {
                this.npc_group_5FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte npc_index_5 {
            get {
                return this.npc_index_5Field;
            }
            set {
                this.npc_index_5Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool npc_index_5Specified {
            get {
                return this.npc_index_5FieldSpecified;
            }
            set {
                this.npc_index_5FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte stat_type {
            get {
                return this.stat_typeField;
            }
            set {
                this.stat_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint stat_value {
            get {
                return this.stat_valueField;
            }
            set {
                this.stat_valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class reward_table {
        
        private reward_t[] reward_templateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("reward_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public reward_t[] reward_template {
            get {
                return this.reward_templateField;
            }
            set {
                this.reward_templateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class reward_t {
        
        private uint reward_codeField;
        
        private uint group_indexField;
        
        private uint item_codeField;
        
        private ushort item_countField;
        
        private byte jobField;
        
        private byte rankField;
        
        private ushort ratioField;
        
        private ushort prefix_ratioField;
        
        private uint prefix_group_indexField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_code {
            get {
                return this.reward_codeField;
            }
            set {
                this.reward_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint group_index {
            get {
                return this.group_indexField;
            }
            set {
                this.group_indexField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_code {
            get {
                return this.item_codeField;
            }
            set {
                this.item_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort item_count {
            get {
                return this.item_countField;
            }
            set {
                this.item_countField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte job {
            get {
                return this.jobField;
            }
            set {
                this.jobField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte rank {
            get {
                return this.rankField;
            }
            set {
                this.rankField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ratio {
            get {
                return this.ratioField;
            }
            set {
                this.ratioField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort prefix_ratio {
            get {
                return this.prefix_ratioField;
            }
            set {
                this.prefix_ratioField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint prefix_group_index {
            get {
                return this.prefix_group_indexField;
            }
            set {
                this.prefix_group_indexField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class sales_popup_table {
        
        private sales_popup_t[] sales_popup_templateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("sales_popup_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public sales_popup_t[] sales_popup_template {
            get {
                return this.sales_popup_templateField;
            }
            set {
                this.sales_popup_templateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class sales_popup_t {
        
        private uint shop_item_codeField;
        
        private uint display_weightField;
        
        private string bg_image_nameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint shop_item_code {
            get {
                return this.shop_item_codeField;
            }
            set {
                this.shop_item_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint display_weight {
            get {
                return this.display_weightField;
            }
            set {
                this.display_weightField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bg_image_name {
            get {
                return this.bg_image_nameField;
            }
            set {
                this.bg_image_nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class scene_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("scene_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public scene_t[] scene_template;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class scene_t {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint scene_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bundle_suffix;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string asset_name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string level_config;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bgm_name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte stage_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float difficulty_attack_rate;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool difficulty_attack_rateSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float difficulty_defence_rate;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool difficulty_defence_rateSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float difficulty_hp_rate;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool difficulty_hp_rateSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte open_conditon;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte open_condition_value;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint recommend_combat_power;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte recommend_attribute;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string gainable_equipment;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte enter_point;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint clear_exp;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint clear_gold_min;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint clear_gold_max;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte treasure_box_max;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint treasure_box_gold_min;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint treasure_box_gold_max;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int minionCount;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string attainable_reward_level;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attainable_reward_1;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attainable_reward_2;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attainable_reward_3;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attainable_reward_4;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint attainable_reward_5;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint appearance_moster_1;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint appearance_moster_2;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint appearance_moster_3;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint appearance_moster_4;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint appearance_moster_5;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint monster_lv_normal;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint boss_npc_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint monster_lv_boss;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort encounter_event_group_id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint reward_group;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte has_dialog;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool has_dialogSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort begin_dialog_id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort end_dialog_id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort dialog_reward_group;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_sss;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_ss;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_s;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_a;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_b;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort clear_time_rank_c;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string admission_bg_texture;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint hiddenstage_1_code;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float hiddenstage_1_rate;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint hiddenstage_2_code;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float hiddenstage_2_rate;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class season_bundle_table {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("season_bundle_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public season_bundle_t[] season_bundle_template;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class season_bundle_t {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint season_bundle_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte bundle_type;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bundle_duration;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bundle_item_code;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint bundle_item_count;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint recv_limit_count;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bundle_emblem;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string atlas_name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string icon_name;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class selection_group_table {
        
        private selection_group_t[] selection_group_templateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("selection_group_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public selection_group_t[] selection_group_template {
            get {
                return this.selection_group_templateField;
            }
            set {
                this.selection_group_templateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class selection_group_t {
        
        private uint selection_group_codeField;
        
        private uint group_indexField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint selection_group_code {
            get {
                return this.selection_group_codeField;
            }
            set {
                this.selection_group_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint group_index {
            get {
                return this.group_indexField;
            }
            set {
                this.group_indexField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class selection_table {
        
        private selection_t[] selection_templateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("selection_template", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public selection_t[] selection_template {
            get {
                return this.selection_templateField;
            }
            set {
                this.selection_templateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class selection_t {
        
        private uint selection_codeField;
        
        private uint group_indexField;
        
        private uint item_codeField;
        
        private uint item_countField;
        
        private uint option_group_index_1Field;
        
        private bool option_group_index_1FieldSpecified;
        
        private uint option_group_index_2Field;
        
        private bool option_group_index_2FieldSpecified;
        
        private uint option_group_index_3Field;
        
        private bool option_group_index_3FieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint selection_code {
            get {
                return this.selection_codeField;
            }
            set {
                this.selection_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint group_index {
            get {
                return this.group_indexField;
            }
            set {
                this.group_indexField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_code {
            get {
                return this.item_codeField;
            }
            set {
                this.item_codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint item_count {
            get {
                return this.item_countField;
            }
            set {
                this.item_countField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint option_group_index_1 {
            get {
                return this.option_group_index_1Field;
            }
            set {
                this.option_group_index_1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool option_group_index_1Specified {
            get {
                return this.option_group_index_1FieldSpecified;
            }
            set {
                this.option_group_index_1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint option_group_index_2 {
            get {
                return this.option_group_index_2Field;
            }
            set {
                this.option_group_index_2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool option_group_index_2Specified {
            get {
                return this.option_group_index_2FieldSpecified;
            }
            set {
                this.option_group_index_2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint option_group_index_3 {
            get {
                return this.option_group_index_3Field;
            }
            set {
                this.option_group_index_3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool option_group_index_3Specified {
            get {
                return this.option_group_index_3FieldSpecified;
            }
            set {
                this.option_group_index_3FieldSpecified = value;
            }
        }
    }
}
