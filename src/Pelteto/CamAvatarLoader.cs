using UnityEngine;

namespace Pelteto
{
/// <summary>
/// 캡쳐 카메라 계산에 해당 GameObject 정보가 필요해서 스크립트에서 Instantiate를 해줘야 함.
/// 연출 카메라 등 다른 처리가 많이 들어가서 로비처럼 처리할 수 없음
/// </summary>
public class CamAvatarLoader : MonoBehaviour
{
	[SerializeField] ShowWindowAvatar showWindowAvatar;
    
	Transform _transform;
	BaseCharacter _loadedEntity = null;
	
	void Awake()
	{
		_transform = transform;
		// The preview sits far from the scene so the capture camera sees only it.
		_transform.parent.position = new Vector3(0f, 1000f, 0f); // ExpGainWindow( UI_DungeonStageReward.prefab ) 에 이미 위치를 지정해 놨지만 혹시 몰라 한번 더 설정.
	}

	/// <summary>
	/// Disabling unloads the preview so the entity is not left behind when the window closes.
	/// </summary>
	void OnDisable()
	{
		unLoad();
	}

	public void unLoad()
    {
		if (_loadedEntity != null)
		{
			MonoSingleton<ResourceManager>.instance.unloadEntity(_loadedEntity, true);
			_loadedEntity = null;
		}
    }

	public void loadNpc(DataCode.Value npcCode, bool inLobby = false)
	{
		// Any previous preview is released first, so at most one entity is loaded at a time.
		unLoad();

		if (!DataCode.compareType(npcCode, CodeType.Value.Npc))
		{
			return;
		}

		GameObject caseGameObject = MonoSingleton<ResourceManager>.instance.loadNpcPrefab(npcCode, false);

		if (caseGameObject == null)
		{
			return;
		}
	
		GameObject go = Instantiate(caseGameObject) as GameObject;
		Npc npc = go.GetComponent<Npc>();
		npc.initializeForGui(npcCode, _transform, 1);
		_loadedEntity = npc;

		// Layer 30 is the layer the capture camera renders; the equipment effects are moved to
		// match.
		NGUITools.SetLayer(npc.gameObject, 30);
        npc.cachedCharacterEquipment.syncEffectLayerCharacter();

		float angle = npc.cachedTransform.localRotation.eulerAngles.y;
		npc.setLocalRotation(Quaternion.Euler(new Vector3(0, angle + npc.npcTemplate.inventoryStandAngle, 0)));

		// Dividing by the window's offset ratio cancels the scale applied by the show window.
		npc.cachedTransform.localScale /= showWindowAvatar.offsetRatio;
	}
}
}
