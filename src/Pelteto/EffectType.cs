namespace Pelteto
{
    public partial class EffectType
    {
        /// <summary>
        /// Numbers are grouped by range: 1 to 999 are stat and damage effects, 1001 and up are
        /// control effects, 2001 and up are special actions, and 3001 and up are server-only.
        /// </summary>
        public enum Value : int
        {
            Invalid = 0,

            /// effect ///////////////////////////////

            // damage
            PhysicalDamage_By_Percent = 11,   // 물리 피해(%)
            PhysicalDamage_By_N = 12,   // 물리 피해(N)
            MagicDamage_By_Percent = 13,   // 마법 피해(%)
            MagicDamage_By_N = 14,   // 마법 피해(N)
            ExtraPhysicalDamage_By_Percent = 15,   // 추가 물리 피해(%)
            ExtraMagicDamage_By_Percent = 16,   // 추가 마법 피해(%)
            BonusMagicDamage = 17,   // Bonus Magic Damagew
            ReflectDamage_By_Percent = 21,   // 반사 피해(%)
            PhysicalDamageDown_By_Percent = 22,   // 물리 피해감소(%)
            MagicDamageDown_By_Percent = 23,   // 마법 피해감소(%)

            // rate
            CriticalRateUpDown_By_Percent = 41, // 크리티컬 확률(%)
            BlowRateUpDown_By_Percent = 43, // 블로우 확률(%)

            // value
            Hp_UpDown_By_Percent = 101,  // HP 회복(U/D%)
            Hp_UpDown_By_N = 102,  // HP 회복(U/DN)
            Cp_UpDown_By_Percent = 103,  // CP 회복(U/D%)
            Max_Hp_UpDown_By_Percent = 111,  // 최대 HP(U/D%)
            Max_Hp_UpDown_By_N = 112,  // 최대 HP(U/DN)
            Max_Cp_UpDown_By_Percent = 113,  // 최대 CP(U/D%)
            Max_Cp_UpDown_By_N = 114,  // 최대 CP(U/DN)
            Heal_By_Percent = 121,  // HP 회복(U/D%)

            //
            Pap_UpDown_By_Percent = 201,  // 물리 공격력(U/D%)
            Pap_UpDown_By_N = 202,  // 물리 공격력(U/DN)
            Map_UpDown_By_Percent = 203,  // 마법 공격력(U/D%)
            Map_UpDown_By_N = 204,  // 마법 공격력(U/DN)
            Def_UpDown_By_Percent = 205,  // 방어(U/D%)
            Def_UpDown_By_N = 206,  // 방어(U/DN)
            Dodge_UpDown_By_Percent = 207,  // 회피(U/D%)
            MezResist_UpDown_By_Percent = 208,  // 상태이상저항(U/D%)
            CriticalResist_UpDown_By_Percent = 209, // 크리티컬저항(U/D%)
            Block_UpDown_By_Percent = 210, // 방패막기(U/D%)
            Block_Absorb_UpDown_By_Percent = 211, // 방패막기(흡수량 U/D%)

            Stats_All_UpDown_By_Percent = 501,  // 스탯:모두(U/D)%
            Stats_All_UpDown_By_N = 502,  // 스탯:모두(U/DN)
            Stats_Str_UpDown_By_Percent = 503,  // 스탯:힘(U/D)%
            Stats_Str_UpDown_By_N = 504,  // 스탯:힘(U/DN)
            Stats_Dex_UpDown_By_Percent = 505,  // 스탯:민첩(U/D)%
            Stats_Dex_UpDown_By_N = 506,  // 스탯:민첩(U/DN)
            Stats_Con_UpDown_By_Percent = 507,  // 스탯:체력(U/D)%
            Stats_Con_UpDown_By_N = 508,  // 스탯:체력(U/DN)
            Stats_Int_UpDown_By_Percent = 509,  // 스탯:지혜(U/D)%
            Stats_Int_UpDown_By_N = 510,  // 스탯:지혜(U/DN)
            Stats_Wis_UpDown_By_Percent = 511,  // 스탯:정신력(U/D)%
            Stats_Wis_UpDown_By_N = 512,  // 스탯:정신력(U/DN)
            Stats_Cha_UpDown_By_Percent = 513,  // 스탯:매력(U/D)%
            Stats_Cha_UpDown_By_N = 514,  // 스탯:매력(U/DN)
            Stats_Luc_UpDown_By_Percent = 515,  // 스탯:운(U/D)%
            Stats_Luc_UpDown_By_N = 516,  // 스탯:운(U/DN)

            Cp_Use_UpDown_By_Percent = 551,  // 보너스:CP(U/D)%
            Cp_Get_UpDown_By_Percent = 552,  // 보너스:Cp Tick(U/D)%
            Hp_Rate_UpDown_By_Percent = 553,  // 보너스:Hp Tick(U/D)%
            Heal_Rate_UpDown_By_Percent = 554,  // 보너스:회복력(U/D)%
            CooldownTime_UpDown_By_Percent = 555,  // 보너스:Cool Down(U/D)%
            TransformingTime_Up_By_N = 556,  // 보너스:변신시간연장(U/DN)
            Heal_Rate_To_Target_UpDown_By_Percent = 557, // 보너스:상대회복력(U/D)%

            ///////////////////////////////////////////
            /// etc 
            Knockback = 1001, // 날려보내기 (#value 값은 0) 
            Knockdown = 1002, // 낙마하기 (#value 값은 0) 
            Pause  = 1003, // 상태이상:마비  (#value 값은 0)
            NoSkill = 1004, // 스킬 사용 불가능

            // pro
            Invincible = 1011, // 무적
            SuperArmor  = 1012, // 슈퍼아머

            ////////////////////////////////////////
            /// special
            ReleaseDebuff = 2001, //  Skill Effect Reset
            ReleaseBuff = 2002, //  Buff Effect Reset
            Revive  = 2011, // 부활:팀 전체, %회복
            PullEntity = 2401,  // 당기기
            AOEAggro = 2402, // 상대를 나에게 어그로유발
            SummonEntity  = 2501, // MOB 소환
            SummonDrone = 2502, // 드론 소환미션 수행
            
            
            ////////////////////////////////////////
            /// (client는 이 아래것들은 참조하지 말아라)            
            ServerOnly = 3001,
            /// <summary>
            /// The expedition entries must stay contiguous for isExpeditionEffect.
            /// </summary>
            Expedition_Time   = 3001, // 탐험:시간
            Expedition_Event_Percent   = 3002, // 탐험:돌발상황(%)
            Expedition_Success_Percent     = 3003, // 탐험:성공한대(%)
            Expedition_Reward_Masterpiece_Percent  = 3004,
            Expedition_Reward_Artifact_Percent     = 3005,
            Expedition_Reward_Legend_Percent       = 3006,
            Expedition_Exp_Percent        = 3007,    // 탐험:경험치 획득(%)
            Expedition_Gold_Percent       = 3008,    // 탐험:골드 획득(%)

            Stage_Exp_Percent  = 3101, // 배경:경험치 획득(%)
            Stage_Gold_Percent  = 3102, // 배경:골드 획득(%)
            
            Stage_Reward_Masterpiece_Percent  = 3104,
            Stage_Reward_Artifact_Percent     = 3105,
            Stage_Reward_Legend_Percent       = 3106,
                        
            Raid_Exp_Percent    = 3500, // 레이드: 경험치 획득(경험치 증가량)
            Raid_Reward_Legend_Percent = 3550, // 레이드: 전설 획득률

            Shop_item_reward_2 = 4001,      // 시즌번들 버프
            Shop_item_reward_3 = 4002,
            Shop_item_reward_4 = 4003,
            Shop_supporter_reward_2 = 4004,
            Shop_supporter_reward_3 = 4005,
            Shop_supporter_reward_4 = 4006,

            Exp_up = 5001
        }
    }
}
