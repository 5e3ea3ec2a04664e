/*
 * Drives a popup where the player picks a myth option for an equipment item and pays materials and
 * gold to upgrade it. openMythUpgradePopup stores the item and the tooltip it came from, resets
 * the material display, fills the grid with options matching the item's equip category, and
 * invokes gevClicked on the first row. Selecting an option refreshes the material and cost labels.
 * gevUpgrade checks materials, then gold, and opens either a shortage popup or a confirm popup
 * whose eventUpgrade calls reqMythUpgrade. A successful server reply changes the item locally,
 * deducts currency and waits for the animation before upgradeEnd hides everything.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using static Pelteto.DataCode;
using UnityEngine;

namespace Pelteto
{
	public class DialogMythUpgradePopup : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key whose presence marks the help page as already shown; gevHelpPage writes
		/// it, so the help page opens automatically only while the key is absent.
		/// </summary>
		const string mythUpgradeHelppageKey = "MYTHITEMHELPPAGE";

		#region events
		/// <summary>
		/// Starts with an empty delegate so gevClose can invoke it even when nothing has
		/// subscribed.
		/// </summary>
		public event Action<string> eventClose = delegate {};
		#endregion

		#region fields
		[SerializeField] GridController gridCtrlr = null;
		[SerializeField] UIScrollView scrollView = null;
		[SerializeField] MythMaterialGUI guiLinker = null;
		[SerializeField] GameObject materialTooltip = null;
		[NonSerialized] EquipmentItem _displayItem;
		[NonSerialized] List<MythOptionItem> _optionItemList;
		[NonSerialized] MythOptionTemplate _curOptionTemplate;
		[NonSerialized] GameObject _mythShortageMaterialPopup;
		[NonSerialized] ShortageMaterialPopup _mythShortageMaterial;
		[NonSerialized] GameObject _mythUpgradePopup;
		[NonSerialized] MythUpgradePopup _mythUpgrade;
		[NonSerialized] HelpPage helpPage;
		[NonSerialized] ItemTooltip _curTooltip;
		/// <summary>
		/// Set while the post-upgrade coroutine runs; upgradeEnd stops and clears it, so closing
		/// early does not leave it running.
		/// </summary>
		[NonSerialized] Coroutine _upgradeCoroutine;

		public GameObject mythShortageMaterialObject;
		public GameObject mythUpgradeObject;
		public GameObject mythUpgradeEffect;
		public Animation mythUpgradeAnimation;
		public GUIHelpPage guiHelpPage;
		#endregion

		#region Public
		/// <summary>
		/// A null item returns before any state changes. initialization must run before
		/// updateContents, because setOption clears the list that initialization creates.
		/// </summary>
		public void openMythUpgradePopup(EquipmentItem item, ItemTooltip tooltip)
		{
			if (item == null)
				return;

			_displayItem = item;
			_curTooltip = tooltip;

			initialization();
			updateContents();
			firstHelppageCheck();
		}
		/// <summary>
		/// Subscribed to every option row's eventSelected. _curOptionTemplate is assigned before
		/// setMaterial because the amount and shortage checks read the field, not the parameter.
		/// </summary>
		public void selectedItem(MythOptionTemplate optionTemp)
		{
			if (optionTemp == null)
				return;

			_curOptionTemplate = optionTemp;
			setMaterial(optionTemp);
			setSelectEffect(optionTemp.optionCode);
		}
		public void popupClose()
		{
			upgradeEnd();
		}
		/// <summary>
		/// Reached both from popupClose and from the coroutine once the animation ends. It
		/// refreshes and recentres the source tooltip, then hides the effect and this popup.
		/// </summary>
		public void upgradeEnd()
		{
			if (_upgradeCoroutine != null)
			{
				StopCoroutine(_upgradeCoroutine);
				_upgradeCoroutine = null;
			}

			if (_curTooltip != null)
			{
				_curTooltip.inventorySlotUpdate(true);
				_curTooltip.tooltipCenterPostion(true);
			}

			mythUpgradeAnimation.Stop();
			mythUpgradeEffect.SetActive(false);
			gameObject.SetActive(false);
		}
		#endregion

		#region Private
		/// <summary>
		/// The two child popups are created once under the parent and reused. The upgrade handler
		/// is subscribed only at creation, so reopening adds no duplicate subscription. The option
		/// list and the material labels are reset on every open.
		/// </summary>
		void initialization()
		{
			if (_mythShortageMaterialPopup == null)
			{
				_mythShortageMaterial = GUIObject.activate<ShortageMaterialPopup>(ref _mythShortageMaterialPopup, mythShortageMaterialObject, transform.parent);
				_mythShortageMaterialPopup.SetActive(false);
			}
			if (_mythUpgradePopup == null)
			{
				_mythUpgrade = GUIObject.activate<MythUpgradePopup>(ref _mythUpgradePopup, mythUpgradeObject, transform.parent);
				_mythUpgradePopup.SetActive(false);
				_mythUpgrade.eventUpgrade += reqMythUpgrade;
			}

			_optionItemList = new List<MythOptionItem>();
			_curOptionTemplate = null;
			guiLinker.materialSprite1.spriteName = string.Empty;
			guiLinker.materialSprite2.spriteName = string.Empty;
			guiLinker.materialAmount1.text = string.Empty;
			guiLinker.materialAmount2.text = string.Empty;
			guiLinker.cost.text = string.Empty;
			mythUpgradeEffect.SetActive(false);
		}
		void firstHelppageCheck()
		{
			if (PlayerPrefs.HasKey(mythUpgradeHelppageKey))
				return;

			// 도움말 튜토리얼 실행
			gevHelpPage();
		}
		void updateContents()
		{
			if (_displayItem == null)
				return;

			setOption();
		}

		/// <summary>
		/// Walks every myth option template. A template is kept only if its equipCategory fits the
		/// item and its additionRate is 0. Each kept row is wired to selectedItem before it is
		/// added to the list.
		/// </summary>
		void setOption()
		{
			IEnumerator e;

			e = BaseDataTable<MythOptionTable, MythOptionTemplate, Value>.instance.templates.GetEnumerator();

			gridCtrlr.removeAllItem();
			_optionItemList.Clear();

			while (e.MoveNext())
			{
				MythOptionTemplate template = e.Current as MythOptionTemplate;

				// Category 1 is weapon, 2 is gear and 3 is accessory; compareEquipType rejects any
				// other value.
				if (false == compareEquipType(template.equipCategory))
					continue;

				if (template.additionRate != 0)
					continue;

				GameObject item = gridCtrlr.addItem(false);
				MythOptionItem mythOption = item.GetComponent<MythOptionItem>();
				mythOption.eventSelected += selectedItem;
				mythOption.setItem(template);

				_optionItemList.Add(mythOption);
			}

			if (_optionItemList.Count > 0)
				_optionItemList[0].gevClicked();
			
			scrollView.ResetPosition();
			gridCtrlr.reposition();
		}
		/// <summary>
		/// Required amounts and the gold cost come from the ExpTable row for the item's level, not
		/// from the option template. Example: holding 3 of a required 5 shows "3/5" in red. If no
		/// row exists, the amount and cost labels keep the empty text set by initialization.
		/// </summary>
		void setMaterial(MythOptionTemplate template)
		{
			guiLinker.materialSprite1.spriteName = ContentHelper.Item.getIconName((Value)template.additionMaterial1);
			guiLinker.materialSprite2.spriteName = ContentHelper.Item.getIconName((Value)template.additionMaterial2);

			int amount1 = getManaShard((Value)_curOptionTemplate.additionMaterial1);
			int amount2 = getManaShard((Value)_curOptionTemplate.additionMaterial2);

			Color material1 = isShortageMaterial1() ? Color.red : Color.white;
			Color material2 = isShortageMaterial2() ? Color.red : Color.white;

			ExpTemplate expTemp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByLevel(_displayItem.level);

			if (expTemp == null)
				return;

			guiLinker.materialAmount1.text = ContentHelper.Etc.changeNormalColor(string.Format("{0}/{1}", amount1, expTemp.mythMaterialAmount1.ToString()), material1);
			guiLinker.materialAmount2.text = ContentHelper.Etc.changeNormalColor(string.Format("{0}/{1}", amount2, expTemp.mythMaterialAmount2.ToString()), material2);

			// The cost turns red when the account's gold is below the level's myth gold cost.
			Color gold = Singleton<Account>.instance.gold < expTemp.mythGoldCost ? Color.red : Color.white;

			guiLinker.cost.text = ContentHelper.Etc.changeNormalColor(L10n.toIntString(expTemp.mythGoldCost), gold);
		}
		void setSelectEffect(uint code)
		{
			for (int i = 0; i < _optionItemList.Count; i++)
				_optionItemList[i].enableSelectEffect(code);
		}
		bool compareEquipType(uint type)
		{
			switch (type)
			{
				case 1:
					return EquipSlot.isWeapon(_displayItem.equipType);

				case 2:
					return EquipSlot.isGear(_displayItem.equipType);

				case 3:
					return EquipSlot.isAccessory(_displayItem.equipType);
			}

			return false;
		}
		bool isShortageMaterial()
		{
			if (isShortageMaterial1() || isShortageMaterial2())
				return true;

			return false;
		}
		int getManaShard(Value code)
		{
			return Singleton<Account>.instance.getManaShard(code);
		}
		/// <summary>
		/// Returns true only when the requirement is strictly greater than the held count, so an
		/// equal amount is enough.
		/// </summary>
		bool isShortageMaterial1()
		{
			int amount1 = getManaShard((Value)_curOptionTemplate.additionMaterial1);

			ExpTemplate expTemp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByLevel(_displayItem.level);

			if (expTemp.mythMaterialAmount1 > amount1)
				return true;

			return false;
		}
		bool isShortageMaterial2()
		{
			int amount2 = getManaShard((Value)_curOptionTemplate.additionMaterial2);

			ExpTemplate expTemp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByLevel(_displayItem.level);

			if (expTemp.mythMaterialAmount2 > amount2)
				return true;

			return false;
		}
		/// <summary>
		/// Dims the source tooltip and polls once per frame until the upgrade animation stops, then
		/// closes through upgradeEnd.
		/// </summary>
		IEnumerator mythUpgradeCoroutine()
		{
			_curTooltip.mythEffectDim.SetActive(true);

			while (mythUpgradeAnimation.isPlaying)
				yield return null;

			_curTooltip.mythEffectDim.SetActive(false);

			upgradeEnd();
		}

		/// <summary>
		/// Returns true when gold is insufficient, which is the opposite of what the name suggests.
		/// </summary>
		bool checkGold()
		{
			ExpTemplate expTemp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByLevel(_displayItem.level);

			return Singleton<Account>.instance.gold < expTemp.mythGoldCost;
		}
		#endregion

		#region PacketAssist
		void reqMythUpgrade()
		{
			// Sends the account id, the item id and the chosen option code. On success the item's
			// rarity goes up by one, option slot 3 takes the new option and enchant resets to 0.
			// The effect and the coroutine then start before the currency is updated. A failure
			// goes to the session's error handler with the retry callback.
			MonoSingleton<SessionManager>.instance.myth(Singleton<Account>.instance.id, _displayItem.itemId, (int)_curOptionTemplate.optionCode, (requestResultCode, value, retryCallback) => {
				if (SessionManager.isOK(requestResultCode))
				{
					_displayItem.rarity++;
					_displayItem.options[3] = (Value)_curOptionTemplate.optionCode;
					_displayItem.enchant = 0;

					mythUpgradeEffect.SetActive(true);
					_upgradeCoroutine = StartCoroutine(mythUpgradeCoroutine());

					ExpTemplate expTemp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByLevel(_displayItem.level);
					
					// If no ExpTable row exists, the item has already been changed and the
					// animation is playing, but gold and materials are left as they were.
					if (expTemp == null)
						return;
					
					// Gold is set from the reply's result value. The two materials are deducted
					// locally by the amounts for the item's level.
					MonoSingleton<ContentManager>.instance.setGoldwithUIEffect((uint)value.result);
					Singleton<Account>.instance.decreaseManaShard((Value)_curOptionTemplate.additionMaterial1, (int)expTemp.mythMaterialAmount1);
					Singleton<Account>.instance.decreaseManaShard((Value)_curOptionTemplate.additionMaterial2, (int)expTemp.mythMaterialAmount2);
				}
				else
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback as Action, null);
			});
		}
		#endregion

		#region GUIEvent
		public void gevClose()
		{
			// The close request is ignored while the upgrade animation plays; gevUpgrade has the
			// same guard.
			if (mythUpgradeAnimation.isPlaying)
				return;

			eventClose(null);
		}
		public void gevUpgrade()
		{
			if (mythUpgradeAnimation.isPlaying)
				return;

			if (_curOptionTemplate == null)
				return;

			// Materials are checked before gold. The confirm popup opens only when both are
			// sufficient.
			if (isShortageMaterial())
			{
				_mythShortageMaterialPopup.SetActive(true);
				_mythShortageMaterial.openShortageMaterialPopup(_curOptionTemplate, _displayItem.level);
			}
			else if (checkGold())
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), null);
			else
			{
				_mythUpgradePopup.SetActive(true);
				_mythUpgrade.openMythUpgradePopup(_curOptionTemplate);
			}
		}
		/// <summary>
		/// The help page is instantiated from its prefab on the first call only. Later calls reset
		/// it to page 0 and show it again. The shown-key is saved on both paths.
		/// </summary>
		public void gevHelpPage()
		{
			if (helpPage == null)
			{
				GameObject helpPrefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPage.prefabName);

				GameObject obj = NGUITools.AddChild(guiHelpPage.addRoot, helpPrefab);
				if(null != obj)
				{
					helpPage = obj.GetComponent<HelpPage>();
					helpPage.initialize(TutorialCategory.mythItem, 0);
				}
			}
			else
			{
				helpPage.setStartPage(0);
				helpPage.gameObject.SetActive(true);
			}

			PlayerPrefs.SetString(mythUpgradeHelppageKey, "1");
		}
		/// <summary>
		/// Opens the shared material tooltip for the first material, using a ConsumableItem built
		/// from its code.
		/// </summary>
		public void gevMaterial1()
		{
			if (materialTooltip == null)
				return;

			materialTooltip.SetActive(true);

			Value code = (Value)_curOptionTemplate.additionMaterial1;

			ItemTooltip itemTooltip = materialTooltip.GetComponent<ItemTooltip>();
			itemTooltip.display(new ConsumableItem(code), null, Singleton<Account>.instance.activeAvatar, TooltipSource.CharacterSlot);
		}
		public void gevMaterial2()
		{
			if (materialTooltip == null)
				return;

			materialTooltip.SetActive(true);

			Value code = (Value)_curOptionTemplate.additionMaterial2;

			ItemTooltip itemTooltip = materialTooltip.GetComponent<ItemTooltip>();
			itemTooltip.display(new ConsumableItem(code), null, Singleton<Account>.instance.activeAvatar, TooltipSource.CharacterSlot);
		}
		#endregion
	}
}
