/*
 * Spawns the bonfire objects described by a configured table one at a time, 0.2 seconds apart, and
 * lights them from server campfire lists by 1-based slot. setFire chooses the path: with no
 * bonfires yet it starts the spawn coroutine, which clears the list, instantiates each table entry
 * under its position object, gives it slot i+1, and then applies the campfire list through
 * setFireList; otherwise it applies the list at once. setFireList puts out every fire before
 * lighting the listed slots, while addFire lights a single slot. The handle of the running spawn
 * coroutine is shared state, stopped on disable and destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	[System.Serializable]
	public class SquareBonfireGenInfo
	{
		public string     prefabName;		// 프리팹 이름
		public Vector3    scale;			// 크기
		public GameObject generatePos;		// 생성될 위치
		public AreaTrigger areaTrigger;		// 불꽃이 있으면 체크 되도록
	}

	public class SquareBonfireController : MonoBehaviour 
	{
		public List<SquareBonfire> squareBonfires								{ get { return _squareBonfires; } }

		[SerializeField] private SquareBonfireGenInfo[] bonfireGenInfos;				// 생성 정보 테이블(셋팅 사용)
		[SerializeField] private GameObject bonfireHeadMessagePrefab;					// 불꽃 머리 위 메시지 프리팹
																						
		private List<SquareBonfire> _squareBonfires = new List<SquareBonfire>();		// 생성된 불 오브젝트들(코드 제어용)
		/// <summary>
		/// Holds the running spawn coroutine so it can be stopped by a newer setFire call, by
		/// OnDisable and OnDestroy, or when the square is being left.
		/// </summary>
		private Coroutine _doSpawnSquareEventBonfiresCoroutine = null;					// 코루틴

		void OnDisable()
		{
			if (_doSpawnSquareEventBonfiresCoroutine != null) {
				StopCoroutine(_doSpawnSquareEventBonfiresCoroutine);
				_doSpawnSquareEventBonfiresCoroutine = null;
			}
		}
		private void OnDestroy()
		{
			if (_doSpawnSquareEventBonfiresCoroutine != null) {
				StopCoroutine(_doSpawnSquareEventBonfiresCoroutine);
				_doSpawnSquareEventBonfiresCoroutine = null;
			}
		}
		public void setFire(CampfireList campfireList)
		{
			// The count stays zero until the coroutine adds its first bonfire, so a call arriving
			// after that applies the list directly to the bonfires spawned so far.
			if (_squareBonfires.Count <= 0) {
				// 생성된 게 없다면 코루틴을 걸어서 시간차 생성
				// A spawn still waiting for its first fire (two lists close together) gives way to this one: one fire a slot.
				if (_doSpawnSquareEventBonfiresCoroutine != null) {
					StopCoroutine(_doSpawnSquareEventBonfiresCoroutine);
				}
				_doSpawnSquareEventBonfiresCoroutine = StartCoroutine(doSpawnSquareEventBonfires(campfireList));
			} else {
				// 생성된 게 이미 있다면 바로 생성
				setFireList(campfireList);
			}
		}

		public void deactiveFires()
		{
			for (int i = 0, max = _squareBonfires.Count; i < max; ++i) {
				_squareBonfires[i].extinguishFire(true);
			}
		}

		public void removeFires()
		{
			for (int i = 0, max = _squareBonfires.Count; i < max; ++i) {
				_squareBonfires[i].extinguishFire(false);
			}
		}

		public void addFire(CampfireInfo campfireInfo)
		{
			if( campfireInfo == null )
			{
				return;
			}

			int slot = campfireInfo.slot;
			// Slots are 1-based: slot 1 maps to index 0, and with 3 bonfires, slot 0 or slot 4 is
			// ignored.
			if( slot <= 0 ||  slot > _squareBonfires.Count )
			{
				return;
			}
			_squareBonfires[slot - 1].makeFire(campfireInfo);
		}

		public void setFireList(CampfireList campfireList)
		{
			if( campfireList == null || campfireList.list == null )
			{
				return;
			}

			// Every fire is put out first, so slots absent from the list end up unlit.
			removeFires();

			for (int i = 0, max = campfireList.list.Count; i < max; ++i) {
				if (campfireList.list[i].slot > _squareBonfires.Count) {
					continue;
				}
				_squareBonfires[campfireList.list[i].slot - 1].makeFire(campfireList.list[i]);
			}
		}
		
		private IEnumerator doSpawnSquareEventBonfires(CampfireList campfireList)
		{
			_squareBonfires.Clear();

			// One wait object is reused for every step, and the wait comes before each spawn, so a
			// table of 5 entries takes 1.0 second.
			WaitForSeconds waiting = new WaitForSeconds(0.2f);
			int i = 0;
			int count = bonfireGenInfos.Length;
			while (i < count) {
				yield return waiting;

				// 광장를 떠나는 도중이면 작업 취소
				if( !MonoSingleton<SquareManager>.hasInstance() )
				{
					StopCoroutine(_doSpawnSquareEventBonfiresCoroutine);
					_doSpawnSquareEventBonfiresCoroutine = null;
					yield break;
				}

				var info = bonfireGenInfos[i];

				var genTS = info.generatePos.transform;

				var prefab = MonoSingleton<ResourceManager>.instance.loadSquareNpcPrefab(info.prefabName);
				var bonfireObj = Unity.instantiate(prefab, genTS);

				// Gives names bonfireObj_1, bonfireObj_2 and so on, matching the slot numbers.
				bonfireObj.name = "bonfireObj_" + (i + 1).ToString();

				bonfireObj.transform.localScale = info.scale;

				var bonfire = bonfireObj.GetComponent<SquareBonfire>();
				// An object without a SquareBonfire component stays in the scene but is not
				// tracked.
				if (null != bonfire) {
					bonfire.initialize((byte)(i + 1), info.areaTrigger, bonfireHeadMessagePrefab);
					_squareBonfires.Add(bonfire);
				}

				i++;
			}

			// Fires are lit only after the whole table has been spawned.
			setFireList(campfireList);
		}
	}
}
