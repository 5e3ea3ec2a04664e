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

		public	DataCode.Value	sceneCode	{ get { return (DataCode.Value)entry.scene_code;	} }
		public	StageType.Value	stageType	{ get { return (StageType.Value)entry.stage_type;	} }
		}
}
