/*
 * Maps game data tables stored as XML onto plain classes for
 * System.Xml.Serialization.XmlSerializer. The four *_table classes are document roots: each reads
 * a root element of the same name, in no namespace, and turns its repeated *_template child
 * elements into an array of row objects. Every *_t row class reads each column from an XML
 * attribute named exactly like its field, converting the text to the field's type. A bool field
 * ending in Specified, marked XmlIgnore, pairs with the field of the same stem. No class has
 * methods; all state is public fields filled by the serializer.
 */
namespace Schemas
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// No column here has a Specified flag except full_inventory_check, so a missing cooldown_time
    /// or max_stack_count reads as 0 and is always written back on serialization.
    /// </summary>
    [Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038")]
    public class consumable_item_t
    {
        [XmlAttribute]
        public string atlas_name;
        /// <summary>
        /// A byte takes only 0 to 255; an attribute such as cooldown_time="300" or "-1" makes
        /// Deserialize throw InvalidOperationException instead of clamping the value.
        /// </summary>
        [XmlAttribute]
        public byte cooldown_time;
        [XmlAttribute]
        public uint consumable_item_code;
        /// <summary>
        /// The three effect codes stay raw text; an absent attribute leaves the field null, not an
        /// empty string, so readers must null-check.
        /// </summary>
        [XmlAttribute]
        public string effect_code_1;
        [XmlAttribute]
        public string effect_code_2;
        [XmlAttribute]
        public string effect_code_3;
        [XmlAttribute]
        public string effect_name;
        [XmlAttribute]
        public byte full_inventory_check;
        /// <summary>
        /// The serializer sets this to true only when full_inventory_check was present. Code that
        /// builds the object itself must set it to true, or the attribute is omitted even when the
        /// byte is nonzero.
        /// </summary>
        [XmlIgnore]
        public bool full_inventory_checkSpecified;
        [XmlAttribute]
        public string icon_name;
        [XmlAttribute]
        public uint max_stack_count;
        [XmlAttribute]
        public string sound_name;
    }

    /// <summary>
    /// No field has a Specified flag, so every numeric column reads as 0 when missing and is always
    /// emitted when serializing.
    /// </summary>
    [Serializable, DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code")]
    public class costume_t
    {
        [XmlAttribute]
        public string atlas_name;
        [XmlAttribute]
        public string asset_name;
        [XmlAttribute]
        public string icon_name;
        [XmlAttribute]
        public string loopeffect_1;
        [XmlAttribute]
        public string loopeffect_2;
        [XmlAttribute]
        public string loopeffect_3;
        /// <summary>
        /// job_type and wear_type are bytes, so XML values above 255 fail deserialization.
        /// </summary>
        [XmlAttribute]
        public byte job_type;
        [XmlAttribute]
        public uint costume_code;
        [XmlAttribute]
        public string option_1;
        [XmlAttribute]
        public string option_2;
        [XmlAttribute]
        public string option_3;
        [XmlAttribute]
        public string texture_name;
        [XmlAttribute]
        public uint upgrade_cost_1;
        [XmlAttribute]
        public uint upgrade_cost_2;
        [XmlAttribute]
        public uint upgrade_payment_method_1;
        [XmlAttribute]
        public uint upgrade_payment_method_2;
        [XmlAttribute]
        public byte wear_type;
    }

    /// <summary>
    /// Both codes are uint, so negative or non-numeric attribute text makes parsing fail rather
    /// than yielding 0.
    /// </summary>
    [Serializable, GeneratedCode("xsd", "2.0.50727.3038"), DebuggerStepThrough, DesignerCategory("code")]
    public class daily_dungeon_t
    {
        [XmlAttribute]
        public uint daily_dungeon_code;
        [XmlAttribute]
        public uint scene_code;
    }

    [Serializable, GeneratedCode("xsd", "2.0.50727.3038"), DebuggerStepThrough, DesignerCategory("code")]
    public class dialog_event_reward_t
    {
        [XmlAttribute]
        public uint dialog_event_reward_code;
        [XmlAttribute]
        public uint group;
        /// <summary>
        /// order is a byte while group is a uint, so an order of 256 fails even though the same
        /// number is a valid group.
        /// </summary>
        [XmlAttribute]
        public byte order;
        [XmlAttribute]
        public byte job_type;
        [XmlAttribute]
        public byte job_sub;
        [XmlAttribute]
        public uint item_code;
        [XmlAttribute]
        public uint item_count;
    }

    /// <summary>
    /// Only display_type has a Specified flag, so it is the one column whose absence can be told
    /// apart from an explicit 0. The other byte columns just read as 0 when missing.
    /// </summary>
    [Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("xsd", "2.0.50727.3038")]
    public class dialog_group_t
    {
        [XmlAttribute]
        public string event_name;
        [XmlAttribute]
        public byte display_type;
        /// <summary>
        /// True after reading only if display_type appeared in the XML; it must be set by hand for
        /// display_type to be written out.
        /// </summary>
        [XmlIgnore]
        public bool display_typeSpecified;
        [XmlAttribute]
        public byte avatar_type;
        [XmlAttribute]
        public byte avatar_position;
        [XmlAttribute]
        public byte monologue;
        [XmlAttribute]
        public uint illust_npc_code;
        [XmlAttribute]
        public byte illust_effect;
        [XmlAttribute]
        public byte front_layer_color;
        [XmlAttribute]
        public byte front_layer_alpha;
        [XmlAttribute]
        public byte bg_layer_effect;
        [XmlAttribute]
        public string bg_image_name;
        [XmlAttribute]
        public string bg_sound_name;
        [XmlAttribute]
        public string sound_effect_name;
        [XmlAttribute]
        public uint event_group_code;
        [XmlAttribute]
        public string voice_name;
    }

    /// <summary>
    /// Root of a drone table document: an element named drone_table in no namespace. Because
    /// IsNullable is false, the root is never written as an xsi:nil element.
    /// </summary>
    [Serializable, DebuggerStepThrough, XmlType(AnonymousType=true), GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code"), XmlRoot(Namespace="", IsNullable=false)]
    public class drone_table
    {
        /// <summary>
        /// Each unqualified drone_template child of the root becomes one drone_t, in document
        /// order; child elements with other names are not mapped into this array.
        /// </summary>
        [XmlElement("drone_template", Form=XmlSchemaForm.Unqualified)]
        public drone_t[] drone_template;
    }

    /// <summary>
    /// Mixes float, byte and string columns. rotation_z_angle, spawn_height and spawn_distance are
    /// strings, so their text is kept as written and any numeric reading is up to the consumer.
    /// </summary>
    [Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038")]
    public class drone_t
    {
        [XmlAttribute]
        public byte drone_type;
        [XmlAttribute]
        public byte drone_loop_type;
        /// <summary>
        /// Five columns carry Specified flags: drone_loop_type, rush_speed, rotation_speed,
        /// rotation_direction_order and rotation_z_angle_order. Unflagged ones such as duaration
        /// read as 0 when absent.
        /// </summary>
        [XmlIgnore]
        public bool drone_loop_typeSpecified;
        [XmlAttribute]
        public byte drone_direction;
        [XmlAttribute]
        public byte drone_lookat_type;
        /// <summary>
        /// Floats are parsed culture-invariantly, so the XML must use a dot as the decimal
        /// separator: "1.5" parses, while "1,5" fails.
        /// </summary>
        [XmlAttribute]
        public float duaration;
        [XmlAttribute]
        public float spawn_delay;
        [XmlAttribute]
        public byte max_count;
        [XmlAttribute]
        public byte waiting_type;
        [XmlAttribute]
        public byte fixed_in_orbit;
        [XmlAttribute]
        public float rush_speed;
        [XmlIgnore]
        public bool rush_speedSpecified;
        [XmlAttribute]
        public float rotation_speed;
        [XmlIgnore]
        public bool rotation_speedSpecified;
        [XmlAttribute]
        public byte rotation_direction_order;
        [XmlIgnore]
        public bool rotation_direction_orderSpecified;
        [XmlAttribute]
        public string rotation_z_angle;
        [XmlAttribute]
        public byte rotation_z_angle_order;
        [XmlIgnore]
        public bool rotation_z_angle_orderSpecified;
        [XmlAttribute]
        public float connection_strength;
        [XmlAttribute]
        public string spawn_height;
        [XmlAttribute]
        public string spawn_distance;
        [XmlAttribute]
        public float spawn_rotation;
        [XmlAttribute]
        public uint npc_code;
        [XmlAttribute]
        public uint drone_code;
    }

    /// <summary>
    /// The three string columns are null when their attributes are absent. Both codes are uint.
    /// </summary>
    [Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("xsd", "2.0.50727.3038")]
    public class drop_item_t
    {
        [XmlAttribute]
        public string asset_name;
        [XmlAttribute]
        public string drop_sound;
        [XmlAttribute]
        public string take_sound;
        [XmlAttribute]
        public uint drop_item_code;
        [XmlAttribute]
        public uint reward_item_code;
    }

    /// <summary>
    /// Root element effect_group_table in no namespace, read the same way as drone_table.
    /// </summary>
    [Serializable, DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038"), XmlType(AnonymousType=true), XmlRoot(Namespace="", IsNullable=false), DesignerCategory("code")]
    public class effect_group_table
    {
        /// <summary>
        /// Each unqualified effect_group_template child becomes one effect_group_t, in document
        /// order.
        /// </summary>
        [XmlElement("effect_group_template", Form=XmlSchemaForm.Unqualified)]
        public effect_group_t[] effect_group_template;
    }

    /// <summary>
    /// Its key, effect_script_code, is a string, unlike the uint code fields of most rows in this
    /// namespace.
    /// </summary>
    [Serializable, GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code"), DebuggerStepThrough]
    public class effect_script_t
    {
        [XmlAttribute]
        public string effect_script_code;
        /// <summary>
        /// A ushort holds 0 to 65535; larger or negative values fail parsing.
        /// </summary>
        [XmlAttribute]
        public ushort effect_type;
        /// <summary>
        /// Each of the four float values has its own flag, so a row may supply, say, only
        /// effect_value_1 and effect_value_3. The other two then read as 0 with their Specified
        /// flags false.
        /// </summary>
        [XmlAttribute]
        public float effect_value_1;
        [XmlIgnore]
        public bool effect_value_1Specified;
        [XmlAttribute]
        public float effect_value_2;
        [XmlIgnore]
        public bool effect_value_2Specified;
        [XmlAttribute]
        public float effect_value_3;
        [XmlIgnore]
        public bool effect_value_3Specified;
        [XmlAttribute]
        public float effect_value_4;
        [XmlIgnore]
        public bool effect_value_4Specified;
        [XmlAttribute]
        public string effect_string_1;
    }

    /// <summary>
    /// No column has a Specified flag, so any attribute missing from a row reads as 0 or 0.0.
    /// </summary>
    [Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038")]
    public class equip_enhance_t
    {
        [XmlAttribute]
        public uint index;
        [XmlAttribute]
        public float addition_rate;
        [XmlAttribute]
        public uint addition_base;
        [XmlAttribute]
        public float shard_base;
        [XmlAttribute]
        public float gold_base_normal;
        [XmlAttribute]
        public float gold_base_masterpiece;
        [XmlAttribute]
        public float gold_base_artifact;
        [XmlAttribute]
        public float gold_base_legend;
        [XmlAttribute]
        public float gold_base_mythic;
    }

    /// <summary>
    /// effect_type is a ushort, as in effect_script_t. Only equip_option_grade records whether it
    /// was present.
    /// </summary>
    [Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038")]
    public class equip_option_t
    {
        [XmlAttribute]
        public uint equip_option_code;
        [XmlAttribute]
        public string buff_code;
        [XmlAttribute]
        public ushort effect_type;
        [XmlAttribute]
        public byte equip_option_grade;
        /// <summary>
        /// This flag must be true for equip_option_grade to be written when serializing; reading
        /// sets it only when the attribute exists.
        /// </summary>
        [XmlIgnore]
        public bool equip_option_gradeSpecified;
        [XmlAttribute]
        public byte attack_point_type;
        [XmlAttribute]
        public float battlepower_multiplication;
    }

    /// <summary>
    /// Root element equip_selection_table in no namespace, read the same way as drone_table.
    /// </summary>
    [Serializable, XmlRoot(Namespace="", IsNullable=false), XmlType(AnonymousType=true), GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code"), DebuggerStepThrough]
    public class equip_selection_table
    {
        /// <summary>
        /// Each unqualified equip_selection_template child becomes one equip_selection_t, in
        /// document order.
        /// </summary>
        [XmlElement("equip_selection_template", Form=XmlSchemaForm.Unqualified)]
        public equip_selection_t[] equip_selection_template;
    }

    [Serializable, DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code")]
    public class equip_selection_t
    {
        [XmlAttribute]
        public uint equip_selection_code;
        [XmlAttribute]
        public uint group_id;
        /// <summary>
        /// Unlike the unsigned columns elsewhere, equip_type is an sbyte covering -128 to 127, so
        /// "-1" parses while "200" fails.
        /// </summary>
        [XmlAttribute]
        public sbyte equip_type;
        [XmlAttribute]
        public uint reward_id;
        [XmlAttribute]
        public string atlas_name;
        [XmlAttribute]
        public string icon_name;
    }

    /// <summary>
    /// The widest row. Its ushort columns (attack_point, defence_point, catalog_reward_value,
    /// class_rectrict) hold 0 to 65535, and its float rates need dot decimals. There are no
    /// Specified flags, so missing columns read as 0.
    /// </summary>
    [Serializable, GeneratedCode("xsd", "2.0.50727.3038"), DebuggerStepThrough, DesignerCategory("code")]
    public class equip_t
    {
        [XmlAttribute]
        public string asset_name;
        [XmlAttribute]
        public string atlas_name;
        [XmlAttribute]
        public string block_sound;
        [XmlAttribute]
        public string icon_name;
        [XmlAttribute]
        public string loopeffect_1;
        [XmlAttribute]
        public string loopeffect_2;
        [XmlAttribute]
        public string loopeffect_3;
        [XmlAttribute]
        public string mytheffect;
        [XmlAttribute]
        public string texture_name;
        [XmlAttribute]
        public ushort attack_point;
        [XmlAttribute]
        public float attack_point_level_rate;
        [XmlAttribute]
        public ushort catalog_reward_value;
        [XmlAttribute]
        public byte equip_type;
        [XmlAttribute]
        public byte item_grade;
        [XmlAttribute]
        public ushort class_rectrict;
        [XmlAttribute]
        public float block_rto;
        [XmlAttribute]
        public float critical_rate;
        [XmlAttribute]
        public ushort defence_point;
        [XmlAttribute]
        public float defence_point_level_rate;
        [XmlAttribute]
        public float freeze_rate;
        [XmlAttribute]
        public uint catalog_reward;
        [XmlAttribute]
        public uint equip_code;
        [XmlAttribute]
        public uint sell_cost;
        [XmlAttribute]
        public float sell_cost_level_rate;
        [XmlAttribute]
        public float stun_rate;
    }

    /// <summary>
    /// Root element equipshop_price_table in no namespace, read the same way as drone_table.
    /// </summary>
    [Serializable, XmlRoot(Namespace="", IsNullable=false), XmlType(AnonymousType=true), GeneratedCode("xsd", "2.0.50727.3038"), DesignerCategory("code"), DebuggerStepThrough]
    public class equipshop_price_table
    {
        /// <summary>
        /// Each unqualified equipshop_price_template child becomes one equipshop_price_t, in
        /// document order.
        /// </summary>
        [XmlElement("equipshop_price_template", Form=XmlSchemaForm.Unqualified)]
        public equipshop_price_t[] equipshop_price_template;
    }

    /// <summary>
    /// All nineteen columns are uint, so any negative or fractional value in a row, such as
    /// gold_gear="-5" or level="1.5", makes deserialization of the whole table fail.
    /// </summary>
    [Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("xsd", "2.0.50727.3038")]
    public class equipshop_price_t
    {
        [XmlAttribute]
        public uint level;
        [XmlAttribute]
        public uint gold_weapon;
        [XmlAttribute]
        public uint gold_subweapon;
        [XmlAttribute]
        public uint gold_gear;
        [XmlAttribute]
        public uint gold_accessary;
        [XmlAttribute]
        public uint shard_weapon;
        [XmlAttribute]
        public uint shard_subweapon;
        [XmlAttribute]
        public uint shard_gear;
        [XmlAttribute]
        public uint shard_accessary;
        [XmlAttribute]
        public uint raidcoin_weapon;
        [XmlAttribute]
        public uint raidcoin_subweapon;
        [XmlAttribute]
        public uint raidcoin_gear;
        [XmlAttribute]
        public uint raidcoin_accessary;
        [XmlAttribute]
        public uint shard_legend_compose;
        [XmlAttribute]
        public uint shard_relic_compose;
        [XmlAttribute]
        public uint shard_master_compose;
        [XmlAttribute]
        public uint price_legend_compose;
        [XmlAttribute]
        public uint price_relic_compose;
        [XmlAttribute]
        public uint price_master_compose;
    }
}
