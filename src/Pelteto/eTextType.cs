namespace Pelteto
{
    /// <summary>
    /// Text keys named in code; each name is its key in the l10n table.
    /// </summary>
    public enum eTextType
    {
        txt_msg_tower_floor_can_not_reset_by_min_floor,
        txt_msg_tower_floor_cant_reset,
        txt_msg_tower_floor_reset,
        txt_ui_exp_gain,
        txt_ui_expedition_event_rate,
        txt_ui_expedition_expedition_time,
        txt_ui_expedition_success_rate,
        txt_ui_fish,
        txt_ui_gold_gain,
        txt_ui_introduction_contents,
        txt_ui_notice,
        txt_ui_notice_contents_max,
        txt_ui_open_level_limit,
        txt_ui_time_type_01,
        txt_ui_time_type_02,
        txt_ui_time_type_03,
        txt_ui_top_floor_reward,
        txt_ui_tower_floor_progress
    }
}
