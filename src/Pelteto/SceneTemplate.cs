/*
 * Wraps one scene row. It casts the row's codes to DataCode.Value, StageType.Value and
 * ElementType, and maps indexes 0 to 4 onto the five appearance monster columns.
 */
namespace Pelteto
{
	/// <summary>
	/// One stage of the scene table.
	/// </summary>
	public class SceneTemplate : BaseDataTemplate<Schemas.scene_t>
		{
		public	SceneTemplate(Schemas.scene_t entry) : base(entry)
			{
			}

		public	DataCode.Value	sceneCode			{ get { return (DataCode.Value)entry.scene_code;	} }
		public	StageType.Value	stageType			{ get { return (StageType.Value)entry.stage_type;	} }
		/// <summary>
		/// This is worked out from stageType through StageType.isMultiPlay on every read.
		/// </summary>
		public	bool			isMultiPlay			{ get { return StageType.isMultiPlay(stageType);	} }
		public	ushort			enterFatigueCost	{ get { return entry.enter_point;					} }
		public	uint			recommendCP			{ get { return entry.recommend_combat_power;		} }
		public	ElementType		recommendAttribute	{ get { return (ElementType)entry.recommend_attribute;	} }
		public	DataCode.Value	bossNpcCode			{ get { return (DataCode.Value)entry.boss_npc_code;	} }
		public	uint			levelBossMonster	{ get { return entry.monster_lv_boss;				} }
		/// <summary>
		/// Any nonzero has_dialog counts as true.
		/// </summary>
		public	bool			hasDialogEvent		{ get { return entry.has_dialog != 0;				} }

		/// <summary>
		/// The five monsters shown on the stage's info; Invalid past the fifth.
		/// </summary>
		public	DataCode.Value	getAppereanceNpcCode(int index)
			{
			// Index 2 returns appearance_moster_3; negative indexes fall through to Invalid as
			// well, so a caller can loop over 0 to 4 and stop at Invalid.
			switch (index)
				{
				case 0: return (DataCode.Value)entry.appearance_moster_1;
				case 1: return (DataCode.Value)entry.appearance_moster_2;
				case 2: return (DataCode.Value)entry.appearance_moster_3;
				case 3: return (DataCode.Value)entry.appearance_moster_4;
				case 4: return (DataCode.Value)entry.appearance_moster_5;
				}
			return DataCode.Value.Invalid;
			}
		}
}
