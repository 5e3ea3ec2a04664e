/*
 * Stores hidden stage templates by code and looks them up by scene code with linear scans that
 * return the first match. getHiddenStageCode builds a code from a scene's nation and region plus
 * an index.
 */
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
	public class HiddenStageTemplate : BaseDataTemplate<hidden_stage_t>
	{
		public HiddenStageTemplate(hidden_stage_t entry) : base(entry)
		{
		}
		
		public BaseStats baseStats { get; private set; }

		public DataCode.Value hiddenStageCode { get { return (DataCode.Value)entry.hidden_stage_code; } }
		public DataCode.Value sceneCode { get { return (DataCode.Value)entry.scene_code; } }
		public uint timeLimit { get { return entry.time_limit; } }
		public ushort dialogID { get { return entry.dialog_id; } }
	}
	
	[Skip]
	public class HiddenStageTable : DataTableByDataCode<HiddenStageTable, HiddenStageTemplate>
	{
		public HiddenStageTable(hidden_stage_table table) : base(table.hidden_stage_template.Length)
		{
			for(int i = 0;i < table.hidden_stage_template.Length;++i)
			{
				hidden_stage_t entry = table.hidden_stage_template[i];
				add(entry.hidden_stage_code, new HiddenStageTemplate(entry));
			}
		}

		/// <summary>
		/// Returns 0 when no template uses the scene.
		/// </summary>
		public int getDialogGroupID(DataCode.Value sceneCode)
		{
			foreach(HiddenStageTemplate template in templates)
			{
				if(template.sceneCode != sceneCode)
					continue;
				
				return template.dialogID;
			}
			return 0;
		}
		/// <summary>
		/// Packs nation from bit 11, region from bit 5 and index in the low bits: nation 2, region
		/// 3 and index 4 give the minimum plus 4196. The fields stay apart only while index is
		/// below 32 and region below 64.
		/// </summary>
		public DataCode.Value getHiddenStageCode(DataCode.Value sceneCode, int index)
		{
			return DataCode.getMinDataCode(CodeType.Value.HiddenStage) + ((byte)SceneCode.getNation(sceneCode)<<11) + 
				(SceneCode.getRegion(sceneCode)<<5) + index;
		}

		public HiddenStageTemplate getTemplateBySceneCode(DataCode.Value sceneCode)
		{
			foreach(HiddenStageTemplate template in templates)
			{
				if(template.sceneCode != sceneCode)
					continue;
				
				return template;
			}
			return null;
		}
	}
}
