/*
 * Holds the state every avatar shares: skill slots, per-job skill index lists, ten equipment
 * slots, experience, costume and one stats object. From that state it derives level, experience
 * ratios, stats and a battle-power score. Equipment arrives either from protocol ItemInfo lists
 * (setEquipmentList, addEquipment) or by swapping against an Inventory (equip, unequip), and both
 * paths end in doEquip/doUnEquip, which keep the main and sub weapon codes in step with the slot
 * array. updateStats feeds getEquipments, which adds default weapons for empty weapon slots, into
 * avatarStats and can then fold in passive buffs from skills, prefixes, options, costume and extra
 * buffs. Battle-power comparisons put an item in a slot, rebuild stats, score, and then restore
 * the slot. Costume state keeps a backup pair so a shop preview can be undone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// 모든 캐릭터가 공유하는 정보만을 관리하며
	/// 전투,이벤트정보,렌더정보등은 모두 BaseCharacter의 몫
	/// </summary>
	public abstract class AvatarBase
	{
		/// <summary>
		/// Raw storage behind the id property, which casts to and from AvatarId instead of keeping
		/// its own copy.
		/// </summary>
		public ulong avatarId;
		
		/// <summary>
		/// Six fixed slots; a null entry is an empty slot and is skipped by isActiveSkillLearnable.
		/// </summary>
		public Skill[] activeSkills = new Skill[6];//매크로에 등록된 액티브 스킬
		/// <summary>
		/// Sixteen fixed slots; null entries are skipped both by isPassiveSkillLearnable and when
		/// passive buffs are folded into stats.
		/// </summary>
		public Skill[] passiveSkills = new Skill[16];
		public Skill transformSkill;
		/// <summary>
		/// Six slots checked by isTransformActiveSkillLearnable against the same level cap of 20 as
		/// the normal active slots.
		/// </summary>
		public Skill[] transformActiveSkills = new Skill[6];
		
		/// <summary>
		/// Per-job index lists that are filled elsewhere; clearActiveSkillIndices empties all four
		/// together.
		/// </summary>
		public List<int> baseJobActiveSkillsIndices = new List<int>();
		public List<int> firstJobActiveSkillsIndices = new List<int>();
		public List<int> secondJobActiveSkillsIndices = new List<int>();
		public List<int> thirdJobActiveSkillsIndices = new List<int>();
		
		/// <summary>
		/// Passive counterparts of the lists above, emptied together by clearPassiveSkillIndices.
		/// </summary>
		public List<int> baseJobPassiveSkillsIndices = new List<int>();
		public List<int> firstJobPassiveSkillsIndices = new List<int>();
		public List<int> secondJobPassiveSkillsIndices = new List<int>();
		public List<int> thirdJobPassiveSkillsIndices = new List<int>();
		
		/// <summary>
		/// Indexed by (int)EquipSlot.Value; getEquipments treats index 0 as the main weapon slot
		/// and index 1 as the sub weapon slot when deciding whether to add default weapons.
		/// </summary>
		protected EquipmentItem[] _equippedItems = new EquipmentItem[10];
		/// <summary>
		/// Scratch list that getEquipments clears and refills on every call, so a list returned
		/// earlier changes contents the next time getEquipments runs.
		/// </summary>
		private List<EquipmentItem> _equipItems;
		
		/// <summary>
		/// Set by doEquip when a main weapon goes in, reset to Invalid by doUnEquip and at the
		/// start of setEquipmentList.
		/// </summary>
		private DataCode.Value _mainWeaponCode;
		public DataCode.Value mainWeaponCode
		{
			get { return _mainWeaponCode; }
		}
		
		private DataCode.Value _subWeaponCode;
		public DataCode.Value subWeaponCode
		{
			get { return _subWeaponCode; }
		}
		
		
		public bool isInExpedition = false;
		/// <summary>
		/// Backup pair written by backUpCurrentCostumeItem; unwearShopCostume restores from the
		/// item, and isCostumeWornByShop compares against the group.
		/// </summary>
		private CostumeItem _currentCostumeItemBackup = null;
		private int _currentCostumeGroupBackup = 0;
		
		public AvatarBase()
			:base()
		{
			// The setter is private, so this is the single AvatarStats instance that updateStats
			// reinitializes in place.
			avatarStats = new AvatarStats();
		}
		
		public void clearActiveSkillIndices()
		{
			baseJobActiveSkillsIndices.Clear();
			firstJobActiveSkillsIndices.Clear();
			secondJobActiveSkillsIndices.Clear();
			thirdJobActiveSkillsIndices.Clear();
		}
		
		public void clearPassiveSkillIndices()
		{
			baseJobPassiveSkillsIndices.Clear();
			firstJobPassiveSkillsIndices.Clear();
			secondJobPassiveSkillsIndices.Clear();
			thirdJobPassiveSkillsIndices.Clear();
		}
		
		/// <summary>
		/// Returns true at the first non-null slot below level 20. For example, levels {20, null,
		/// 19, ...} return true at index 2. It returns false when every slot is null or at 20 or
		/// more.
		/// </summary>
		public bool isActiveSkillLearnable()
		{
			for(int i=0, max=activeSkills.Length; i < max; ++i)
			{
				if(activeSkills[i] != null)
				{	
					if(activeSkills[i].level < 20)
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Same scan as the active check, but passive skills cap at 10, so a passive at level 9 is
		/// still learnable.
		/// </summary>
		public bool isPassiveSkillLearnable()
		{
			for (int i=0, max=passiveSkills.Length; i < max; ++i)
			{
				if (passiveSkills[i] != null)
				{	
					if (passiveSkills[i].level < 10)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		public bool isTransformActiveSkillLearnable()
		{
			for (int i=0, max=transformActiveSkills.Length; i < max; ++i)
			{
				if (transformActiveSkills[i] != null)
				{	
					if(transformActiveSkills[i].level < 20)
					{	
						return true;
					}
				}
			}
			
			return false;
		}

		public string name
		{
			get;
			set;
		}
		
		public AvatarId id
		{
			get { return (AvatarId)avatarId; }
			set { avatarId = (ulong)value; }
		}


		public DataCode.Value dataCode
        {
			get;
			protected set;
		}
		
		/// <summary>
		/// Only player-type data codes count; setCurrentCostumeByGroupID does nothing for other
		/// avatars.
		/// </summary>
		public bool isPlayer
		{
			get { return DataCode.getCodeType(dataCode) == DataCode.Type.PLAYER; }
		}
		
		public bool isSupporter
		{
			get { return DataCode.getCodeType(dataCode) == DataCode.Type.GUILD_MEMBER; }
		}
		
		/// <summary>
		/// Raw value stored by setState; isExpedition reads it as a TaskState.
		/// </summary>
		public int state
		{
			get;
			private set;
		}
		
		public int stateCode
		{
			get;
			private set;
		}
		
		public bool isExpedition
		{
			// Reads state, independent of the public isInExpedition field.
			get { return (TaskState)state == TaskState.EXPEDITIOIN; }
		}
		
		public string portraitCommunitcationName
		{
			get;
			private set;
		}
		
		public AvatarStats avatarStats
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Written only by initExp, setExp and gainExp. initExp leaves prevExperience untouched,
		/// while the other two first copy the old value into it.
		/// </summary>
		public ulong currentExperience
		{
			get;
			private set;
		}
		
		public void initExp(ulong exp)
		{
			currentExperience = exp;
		}
		
		/// <summary>
		/// 현재 경험치만으로 계산한 직접적인 레벨을 리턴
		/// 같은 프레임에서 레벨업이 발생했는지 여부는 프리뷰 레벨로 판단해야한다.
		/// </summary>
		public int currentLevel
		{
			get
			{
			    // Zero experience returns level 1 without a table lookup and leaves _level as it
			    // was.
			    if(currentExperience == 0)
				{
					return 1;
				}
				// Reading the level also refreshes _level, which the battle-power scores read
				// instead of this property.
				if(_level != expTemplate.level)
				{
					_level = expTemplate.level;
				}
				return expTemplate.level;
			}
		}
		
		/// <summary>
		/// Starts at 1 and changes only through setLevel or a read of currentLevel with nonzero
		/// experience, so scores that use it can lag the experience until currentLevel is read.
		/// </summary>
		private int _level = 1;
		
		public int prevLevel
        {
			// Looked up from prevExperience, so after gainExp a prevLevel below currentLevel
			// signals a level-up in that step.
			get { return prevExpTemplate.level; }
		}
		public ulong prevExperience
		{
			get;
			private set;
		}

		public float currentExpRatio
		{
			get
			{
				// At max level the bar is reported empty. The next guard avoids dividing by a zero
				// or negative span.
				if (expTemplate.level == PropertyTable.maxAvatarLevel)
					return 0.0f;
				
				if(expTemplate.maxExp - expTemplate.minExp <= 0)
					return 0.0f;
				// Example: minExp 1000, maxExp 2000, currentExperience 1500 gives 500 / 1000 =
				// 0.5.
				return (float)(currentExperience - expTemplate.minExp) / (float)(expTemplate.maxExp - expTemplate.minExp);
			}
		}
		
		public float prevExpRatio
		{
			get
			{
				// Same calculation as currentExpRatio, applied to prevExperience so a bar can be
				// drawn from the old position.
				if (prevExpTemplate.level == PropertyTable.maxAvatarLevel)
					return 0.0f;
				
				if(prevExpTemplate.maxExp - prevExpTemplate.minExp <= 0)
					return 0.0f;
				return (float)(prevExperience - prevExpTemplate.minExp) / (float)(prevExpTemplate.maxExp - prevExpTemplate.minExp);
			}
		}
		
		/// <summary>
		/// Set only through setBattlePower; nothing here recomputes it from getCurrentBattlePower.
		/// </summary>
		public int cachedBattlePower
		{
			get;
			private set;
		}
		
		public bool isCostumeHide
		{
			get;
			private set;
		}
		
		public int currentCostumeGroup
		{
			get;
			private set;
		}
		
		public CostumeItem currentCostumeItem
		{
			get;
			private set;
		}
		
		private ExpTemplate expTemplate
		{
			// Not cached: each read performs a fresh table lookup by experience, and
			// currentExpRatio reads it up to four times.
			get { return Pelteto.BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(currentExperience); }
		}
		
		private ExpTemplate prevExpTemplate
		{
			get { return Pelteto.BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(prevExperience); }
		}

		public void setCostumeHide(bool hide)
		{
			isCostumeHide = hide;
		}
		
		public bool isCostumeWornByShop(DataCode.Value costumeCode)
		{
			// Compares against the backed-up group, which is what the avatar really wears while a
			// shop preview is showing.
			return CostumeCode.getCostumeGroupCode(costumeCode) == _currentCostumeGroupBackup;
		}
		
		public bool isCostumeWorn(DataCode.Value costumeCode)
		{
			// Compares against the current group, which may be a shop preview.
			return CostumeCode.getCostumeGroupCode(costumeCode) == currentCostumeGroup;
		}
		
		public void wearCostume(DataCode.Value costumeCode)
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
			// The costume is set first and backed up second, so the new costume becomes the
			// restore point for later shop previews.
			setCurrentCostumeByGroupID(CostumeCode.getCostumeGroupCode(costumeCode), true);
			backUpCurrentCostumeItem();
		}
		
		public void unwearCostume()
		{
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
			// Group 0 clears the costume, and the cleared state is then backed up.
			setCurrentCostumeByGroupID(0, true);
			backUpCurrentCostumeItem();
		}
		
		public void backUpCurrentCostumeItem()
		{
			_currentCostumeItemBackup = currentCostumeItem;
			_currentCostumeGroupBackup = currentCostumeGroup;
		}
		
		public void wearShopCostume(int costumeGroup)
		{
			// The preview always uses the template at index 1 of the group. Only the current pair
			// is changed, leaving the backup for unwearShopCostume to restore.
			DataCode.Value costumeCode = CostumeCode.getCostumeCode(costumeGroup, 1);
			CostumeTemplate costumeTemplate = Pelteto.BaseDataTable<CostumeTable, CostumeTemplate, DataCode.Value>.instance.getTemplate(costumeCode);
			CostumeItem newCostumeItem = new CostumeItem(costumeTemplate);
			currentCostumeItem = newCostumeItem;
			currentCostumeGroup = costumeGroup;
			
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
		}

		public void unwearShopCostume()
		{
			// Restores the backed-up item; the group is taken from that item, or 0 when the backup
			// is null.
			currentCostumeItem = _currentCostumeItemBackup;
			if(_currentCostumeItemBackup == null)
			{
				currentCostumeGroup = 0;
			}
			else
			{
				currentCostumeGroup = _currentCostumeItemBackup.costumeGroupCode;
			}
		}
		
		public void setCurrentCostumeByGroupID(int costumeGroup, bool isLocalPlayer)
		{
			// Non-player avatars never change costume through this path.
			if (isPlayer == false)
				return;
			
			if (costumeGroup == 0)
			{
				setCurrentCostume(null);
				return;
			}
			
			if (isLocalPlayer)
			{
				// The local player shows the owned costume from the account inventory, with its
				// own state.
				CostumeItem costumeItem = Singleton<Account>.instance.costumeInventory.getCostumeFromInventory(costumeGroup);
				setCurrentCostume(costumeItem);
			}
			else
			{
				// Other avatars get a fresh item built from template index 1 of the group. If the
				// table has no such template, the current costume stays as it was.
				DataCode.Value costumeCode = CostumeCode.getCostumeCode(costumeGroup, 1);
				if (Pelteto.BaseDataTable<CostumeTable, CostumeTemplate, DataCode.Value>.instance.hasTemplate(costumeCode))
				{
					CostumeItem newCostumeItem = new CostumeItem(Pelteto.BaseDataTable<CostumeTable, CostumeTemplate, DataCode.Value>.instance.getTemplate(costumeCode));
					setCurrentCostume(newCostumeItem);
				}
			}
		}
		
		
		public void setCurrentCostumeByItemInfo(Pelteto.Protocol.CostumeItemInfo costumeInfo)
		{
			// A null info leaves the current costume unchanged.
			if (costumeInfo == null)
				return;
			
			DataCode.Value costumeCode = costumeInfo.itemDataCode;
			CostumeTemplate template = Pelteto.BaseDataTable<CostumeTable, CostumeTemplate, DataCode.Value>.instance.getTemplate(costumeCode);
			CostumeItem costumeItem = new CostumeItem(template);
			// Each prefix is attached only when its code is valid, so an empty prefix slot stays
			// unfilled.
			if (DataCode.isValid((DataCode.Value)costumeInfo.prefixCode1))
			{
				costumeItem.prefixSlot.attachPrefix(0, new Prefix(costumeInfo.prefixCode1, costumeInfo.blessed1));
			}
			if (DataCode.isValid((DataCode.Value)costumeInfo.prefixCode2))
			{
				costumeItem.prefixSlot.attachPrefix(1, new Prefix(costumeInfo.prefixCode2, costumeInfo.blessed2));
			}
			
			setCurrentCostume(costumeItem);
		}
		
		public void setCurrentCostume(CostumeItem costumeItem)
		{
			currentCostumeItem = costumeItem;
			// Keeps the pair consistent: the group is 0 exactly when the item is null, and
			// otherwise mirrors the item's group code.
			if (currentCostumeItem != null)
			{
				currentCostumeGroup = currentCostumeItem.costumeGroupCode;
			}
			else
			{
				currentCostumeGroup = 0;
			}
		}
		
		public void setState(int newState)
		{
			state = newState;
		}
		
		public void syncPrevExp()
		{
			// After this, prevLevel and prevExpRatio match the current values until the next
			// setExp or gainExp.
			prevExperience = currentExperience;
		}
		
		public void setLevel(int level)
		{
			// Writes only the cached _level; the next currentLevel read with nonzero experience
			// overwrites it from the exp table.
			_level = level;
		}
		
		public void setPrevExpForLevelUpCalculate(ulong exp)
		{
			// Lets a caller set the starting point of a level-up span directly, without changing
			// currentExperience.
			prevExperience = exp;
		}
		
		public void setBattlePower(int battlePower)
		{
			cachedBattlePower = battlePower;
		}
		
		public void updateStats(BaseCharacter character = null, bool withPassiveBuffs = false, bool isDual = false)
		{
			// The list includes default weapons for empty weapon slots. It is also passed to the
			// passive-buff step, so those defaults contribute prefix and option buffs.
			System.Collections.Generic.List <EquipmentItem> equips = getEquipments();
			CostumeItem costume = currentCostumeItem;
			BaseStats baseStatsWithLevel = getBaseStats();
			// With no character the max HP ratio is 0.
			float maxHpRatio = character != null ? character.getFinalMaxHpRate() : 0.0f;
			avatarStats.initialize(currentLevel, baseStatsWithLevel, equips, maxHpRatio, getRepresentativeSupporterBonus(), getAchievementBonusStats());
			
			// Passive buffs need both a character and the flag; otherwise avatarStats holds only
			// the initialized values.
			if (character != null && withPassiveBuffs)
			{
				updateStatsByPassiveBuffs(character, equips, costume, character.getExtraBuffs());
			}
		}
		
		public EquipmentItem getEquippedItem(EquipSlot.Value equipSlot)
		{
			// An invalid slot returns null instead of indexing the array.
			if (EquipSlot.isValid(equipSlot) == false)
				return null;
			
			return _equippedItems[(int)equipSlot];
		}
		
		public EquipmentItem getEquippedItemByItemId(ItemId itemId)
		{
			// Linear scan that skips empty slots and returns the first item with a matching id, or
			// null.
			for(int i=0, max=_equippedItems.Length; i < max; ++i)
			{
				if(_equippedItems[i] == null)
				{
					continue;
				}
				
				if(_equippedItems[i].itemId == itemId)
				{
					return _equippedItems[i];
				}
			}
			
			return null;
		}
		
		public EquipSlot.Value getItemSlot(ItemId itemId)
		{
			for (int i=0; i < _equippedItems.Length; ++i)
			{
				if(_equippedItems[i] == null)
				{
					continue;
				}
				
				if(_equippedItems[i].itemId == itemId)
				{
					// The array index is the slot value, so the index is cast straight back to
					// EquipSlot.Value.
					return (EquipSlot.Value)i;
				}
			}
			
			return EquipSlot.Value.Invalid;
		}
		
		public void setEquipmentList(List<Pelteto.Protocol.ItemInfo> equipmentList)
		{
			// A null list leaves the current equipment in place.
			if (equipmentList == null) return;
			
			// All slots and both weapon codes are cleared before rebuilding, so any slot missing
			// from the list ends up empty.
			System.Array.Clear(_equippedItems, 0, _equippedItems.Length);
			_mainWeaponCode = DataCode.Value.Invalid;
			_subWeaponCode = DataCode.Value.Invalid;

			for (int itemIndex = 0, count = equipmentList.Count; itemIndex < count; ++itemIndex)
			{
				Pelteto.Protocol.ItemInfo item = equipmentList[itemIndex];
				if (item == null)
					continue;
				
				// Entries whose data code has no EquipTemplate are skipped and never reach
				// addEquipment.
				EquipTemplate equipTemplate = Pelteto.BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(item.itemDataCode);
				if (equipTemplate == null)
				{
					continue;
				}
				
				addEquipment(item);
			}
		}
		
		public void addEquipment(Pelteto.Protocol.ItemInfo itemInfo)
		{
			// newEquip already places the item in its slot; the remaining fields are copied onto
			// that stored instance.
			EquipmentItem equipItem = newEquip(itemInfo);
			if (equipItem != null)
			{
				equipItem.enchant = (int)itemInfo.enchant;
				equipItem.levelup_count = itemInfo.levelup_count;
				equipItem.rarity = itemInfo.getRarity();
				// Both prefixes are attached here whatever their codes are, unlike the costume
				// path, which checks validity first.
				equipItem.prefixSlot.attachPrefix(0, new Prefix(itemInfo.prefixCode1, itemInfo.blessed1));
				equipItem.prefixSlot.attachPrefix(1, new Prefix(itemInfo.prefixCode2, itemInfo.blessed2));
				equipItem.setOptions(itemInfo);
			}
		}
		
		/// <summary>
		/// Returns the first empty ring slot, preferring the left. When both are filled it returns
		/// the left, so a new ring replaces the left one.
		/// </summary>
		public EquipSlot.Value getValidRingEquipSlot()
		{
			EquipmentItem equipItem = null;
			
			equipItem = getEquippedItem(EquipSlot.Value.LeftRing);
			if (equipItem == null)		return EquipSlot.Value.LeftRing;
	 
			equipItem = getEquippedItem(EquipSlot.Value.RightRing);
			if (equipItem == null)		return EquipSlot.Value.RightRing;
			
			return EquipSlot.Value.LeftRing;
		}

		public EquipmentItem newEquip(Pelteto.Protocol.ItemInfo itemInfo)
		{
			EquipTemplate equip = Pelteto.BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(itemInfo.itemDataCode);
			// The new item's slot comes from itemInfo.equipSlot. doEquip returns null and stores
			// nothing when the code or slot is invalid.
			InventoryItem item = new EquipmentItem(itemInfo.itemId, equip, itemInfo.level, itemInfo.lockState, itemInfo.getRarity(), itemInfo.revisionPoint, false);
			
			return doEquip(item, itemInfo.equipSlot);
		}
		
		public void equip(List<EquipInfo> equips, Inventory inventory)
		{
			if (equips == null) return;
			
			for (int i = 0, count = equips.Count; i < count; ++i)
			{
				EquipInfo info = equips[i];
				// Each item is fetched from the inventory by id and equipped with isEquipNow set
				// to true.
				equip(inventory.getItemByItemId(info.itemId), info.equipSlot, inventory, true);
			}
		}

		public void equip(InventoryItem item, EquipSlot.Value equipSlot, Inventory inventory, bool isEquipNow = false)
        {
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
			
			EquipmentItem equipItem = getEquippedItem(equipSlot);
			if (equipItem == null)
			{
				
				doEquip(item, equipSlot, isEquipNow);
			}
			else
			{
				// The occupant goes back to the inventory first, and doUnEquip clears its weapon
				// code before the new item is placed.
				inventory.addItem(equipItem, false);
				doUnEquip(equipSlot);
				doEquip(item, equipSlot, isEquipNow);
			}
			
			// Runs in both branches, so the newly equipped item always leaves the inventory.
			inventory.removeItem(item);
		}
		
		public void unequip(EquipSlot.Value equipSlot, Inventory inventory)
		{
			// The sound plays even when the slot is empty; in that case nothing else changes.
			MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
			
			EquipmentItem equip = getEquippedItem(equipSlot);
			if (equip != null)
			{
				inventory.addItem(equip, false);
				doUnEquip(equipSlot);
			}
		}
		
		public List<EquipmentItem> getEquipments()
		{
			// Reuses one list and clears it first, so the result reflects only this call.
			if (_equipItems != null)		_equipItems.Clear();
			else							_equipItems = new List<EquipmentItem>(10);
			
			for (int i=0, count=_equippedItems.Length; i < count; ++i)
			{
				if (_equippedItems[i] != null)
				{
					EquipmentItem equip = _equippedItems[i];
					_equipItems.Add(equip);
				}
			}
			
			DataCode.Value defaultMainWeaponCode = getDefaultMainWeaponCode();
			DataCode.Value mainWeaponcode = DataCode.Value.Invalid;
			// A default weapon is added only when slot 0 is empty and the subclass supplies a
			// valid code whose template exists.
			if(_equippedItems[0] != null)
			{
				mainWeaponcode = _equippedItems[0].itemCode;
			}
			if(!DataCode.isValid(mainWeaponcode) && DataCode.isValid(defaultMainWeaponCode))
			{
				EquipTemplate defaultMainWeaponTemplate = Pelteto.BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(defaultMainWeaponCode);
				if(defaultMainWeaponTemplate != null)
				{
					// Defaults are created fresh on each call with an invalid ItemId and level 1,
					// and are flagged isDefaultItem so they can be told apart from owned items.
					EquipmentItem defaultMainWeapon = new EquipmentItem(Pelteto.ItemId.invalid, defaultMainWeaponTemplate, 1, 0, 1, 0);
					defaultMainWeapon.isDefaultItem = true;
					_equipItems.Add(defaultMainWeapon);
				}
			}
			
			DataCode.Value defaultSubWeaponCode = getDefaultSubWeaponCode();
			DataCode.Value subWeaponcode = DataCode.Value.Invalid;
			// Same rule as the main weapon, applied to slot 1 and the default sub weapon code.
			if(_equippedItems[1] != null)
			{
				subWeaponcode = _equippedItems[1].itemCode;
			}
			if(!DataCode.isValid(subWeaponcode) && DataCode.isValid(defaultSubWeaponCode))
			{
				EquipTemplate defaultSubWeaponTemplate = Pelteto.BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(defaultSubWeaponCode);
				if(defaultSubWeaponTemplate != null)
				{
					EquipmentItem defaultSubWeapon = new EquipmentItem(Pelteto.ItemId.invalid, defaultSubWeaponTemplate, 1, 0, 1, 0);
					defaultSubWeapon.isDefaultItem = true;
					_equipItems.Add(defaultSubWeapon);
				}
			}
			
			return _equipItems;
		}
		
		public int compareEquipped(EquipmentItem newItem, EquipSlot.Value targetSlot)
		{
			// A null new item compares as 0.
			if (newItem == null)
				return 0;
			
			EquipTemplate newEquip = newItem.itemTemplate;
			int retval = 0;
			EquipmentItem equipped = getEquippedItem(targetSlot);
			if (equipped != null)
			{
				EquipTemplate oldEquip = equipped.itemTemplate;
				
				// When the slot is occupied, the old item's equip type decides whether attack or
				// defense is compared. For example, new attack 120 against old attack 100 gives
				// 20.
				if (EquipSlot.isWeaponHasAttackPointAsMainStat(oldEquip.equipType))
				{
					retval = newEquip.getAttackPoint(newItem.enchant, newItem.level, newItem.grade) - oldEquip.getAttackPoint(equipped.enchant, equipped.level, equipped.grade);
				}
				else
				{
					retval = newEquip.getDefensePoint(newItem.enchant, newItem.level, newItem.grade) - oldEquip.getDefensePoint(equipped.enchant, equipped.level, equipped.grade);
				}
			}
			else
			{
				// An empty slot returns the new item's full main stat as the gain over nothing.
				if (EquipSlot.isWeaponHasAttackPointAsMainStat(newEquip.equipType))
				{
					retval = newEquip.getAttackPoint(newItem.enchant, newItem.level, newItem.grade);
				}
				else
				{
					retval = newEquip.getDefensePoint(newItem.enchant, newItem.level, newItem.grade);
				}
			}
			
			return retval;
			
		}
		
		public int compareEquipmentBattlePower(BaseCharacter character, EquipmentItem item, EquipSlot.Value equipSlot)
		{
			EquipmentItem oldItem = getEquippedItem(equipSlot);
			// Looks up the current occupant and delegates to the four-argument overload.
			return compareEquipmentBattlePower(character, item, oldItem, equipSlot);
		}
		
		public int compareRingsBattlePower(BaseCharacter character, EquipmentItem newItem)
		{
			EquipmentItem leftEquipItem = getEquippedItem(EquipSlot.Value.LeftRing);
			EquipmentItem rightEquipItem = getEquippedItem(EquipSlot.Value.RightRing);
			// Equals (gain from replacing the left ring) minus (gain from replacing the right
			// ring), so a positive value means the left ring is the better one to replace.
			int diff = compareEquipmentBattlePower(character, newItem, leftEquipItem, EquipSlot.Value.LeftRing)
					- compareEquipmentBattlePower(character, newItem, rightEquipItem, EquipSlot.Value.RightRing);
			return diff;
		}
		
		public int compareEquipmentBattlePower(BaseCharacter character, EquipmentItem newItem, EquipmentItem oldItem, EquipSlot.Value equipSlot)
		{
			// Each term is the full battle power with that item in the slot; a null old item
			// measures the power with the slot empty.
			int diff = getChangedBattlePower(character, newItem, equipSlot) - getChangedBattlePower(character, oldItem, equipSlot);
			return diff;
		}
		
		public int compareEquipmentBattlePower(BaseCharacter character, EquipmentItem leftItem, EquipmentItem rightItem)
		{
			// Each item is scored in the slot it reports for itself, not in a caller-chosen slot.
			EquipSlot.Value leftEquipSlot = leftItem.getEquipSlot();
			EquipSlot.Value rightEquipSlot = rightItem.getEquipSlot();
			int diff = getChangedBattlePower(character, leftItem, leftEquipSlot) - getChangedBattlePower(character, rightItem, rightEquipSlot);
			return diff;
		}
		
		public int getCurrentBattlePower()
		{
			// The four float scores are summed first and converted once through Stats.toInteger.
			int power = Stats.toInteger(getCharacterScore() + getEquipScore() + getCostumePrefixScore() + getCostumeScore());
			return power;
		}
		private float getCharacterScore()
		{
			DataCode.Value CodeCharacterBase = DataCode.Value.Invalid;
			AvatarBattlepowerTemplate BattlepowerTemplate = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(CodeCharacterBase);
			int gradeMax = PropertyTable.supporterGradeMax;
			// Supporters use their NPC group index from the data code in place of the
			// property-table maximum.
			if (isSupporter)
			{
				gradeMax = NpcCode.getNpcGroupIndex(this.dataCode);
			}
			
			// Uses the cached _level, not currentLevel.
			return this._level * gradeMax * BattlepowerTemplate.grade;
		}
		/// 아티팩트 제외한 장비 스코어
		private float getEquipScore()
		{
			float score = 0.0f;
			// This refills _equipItems through getEquipments() before reading it. That list
			// includes the default weapons.
			getEquipments();
			for(int itemIndex = 0; itemIndex < _equipItems.Count; itemIndex++)
			{
				EquipmentItem equipDataItem = _equipItems[itemIndex];
				score += getEquipScore(equipDataItem);
				// The myth option score is added only at Myth grade or above; option and prefix
				// scores are added for every item.
				if((int)equipDataItem.grade >= (int)EquipGrade.Value.Myth)
				{
					score += getMythOptionScore(equipDataItem);
				}
				score += getEquipOptionScore(equipDataItem);
				score += getPrefixScore(equipDataItem);
			}
			return score;
		}
		private float getEquipScore(EquipmentItem curItem)
		{
			//기본점수
			DataCode.Value CodeEquipBase = (DataCode.Value)1;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(CodeEquipBase);
			float totalScore = 0.0f;
			
			//장비 평점수(Level * Grade * 강화에 따른 보정치 * 강화 수치) + (Level * enchant)
			totalScore += curItem.level * (int)curItem.grade * dataWeight.grade + curItem.level * curItem.enchant * dataWeight.enhance;
			return totalScore;
		}
		private float getMythOptionScore(EquipmentItem curItem)
		{
			DataCode.Value CodeEquipMythbase = (DataCode.Value)2;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(CodeEquipMythbase);
			float totalScore = 0.0f;
			
			// Only option index 3 is treated as the myth option.
			DataCode.Value mythOptionCode = curItem.options[3];
			EquipOptionTemplate mythEquipOptionData = Pelteto.BaseDataTable<Pelteto.EquipOptionTable, Pelteto.EquipOptionTemplate, Pelteto.DataCode.Value>.instance.getTemplate(mythOptionCode);
			MythOptionTemplate mythdata = Pelteto.BaseDataTable<Pelteto.MythOptionTable, Pelteto.MythOptionTemplate, Pelteto.DataCode.Value>.instance.getTemplate(mythOptionCode);
			// Without a MythOptionTemplate for that code the item adds no myth score.
			if(mythdata == null)	return 0.0f;
			int optionGrade = this.getOptionGrade(mythEquipOptionData.entry.equip_option_grade);
			// Example: level 10, option grade 5, weight grade 2, additionRate 0, weight enhance 1
			// gives 100 + 10 = 110, plus the level-times-multiplier bonus when the attack type
			// matches.
			totalScore = totalScore + (curItem.level * optionGrade * dataWeight.grade + curItem.level * (mythdata.additionRate+1) * dataWeight.enhance);
			if(this.getCompareAttackPoint(mythEquipOptionData.attackPointType))
			{
				totalScore += (curItem.level * mythEquipOptionData.battlepowerMultiplication);
			}
			return totalScore;
		}
		private float getEquipOptionScore(EquipmentItem curItem)
		{
			DataCode.Value CodeEquipOptionbase = (DataCode.Value)3;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(CodeEquipOptionbase);
			int optionMaxCnt = 3;
			float totalScore = 0.0f;
			
			// Only the first three option slots count here; invalid codes and codes without a
			// template are skipped.
			for (int idx = 0; idx < optionMaxCnt; idx++)
			{
				DataCode.Value optionCode = curItem.options[idx];
				if(optionCode == DataCode.Value.Invalid)	continue;
				EquipOptionTemplate data = Pelteto.BaseDataTable<Pelteto.EquipOptionTable, Pelteto.EquipOptionTemplate, Pelteto.DataCode.Value>.instance.getTemplate(optionCode);
				if(data == null) 		continue;
				
				int optionGrade = this.getOptionGrade(data.entry.equip_option_grade);
				totalScore += (curItem.level * optionGrade * dataWeight.grade);
				
				if(this.getCompareAttackPoint(data.attackPointType))
				{
					totalScore += (curItem.level * data.battlepowerMultiplication);
				}
			}
			
			return totalScore;
		}
		private float getPrefixScore(EquipmentItem curItem)
		{
			DataCode.Value PrefixBase = (DataCode.Value)4;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(PrefixBase);
			int prefixMaxCnt = 2;
			float totalScore = 0.0f;
			
			for (int idx = 0; idx < prefixMaxCnt; idx++)
			{
				// Each filled prefix slot with a known template adds level × prefix grade ×
				// weight, plus level × multiplier when the attack type matches.
				if(curItem.prefixSlot.isPrefixSlotIsFilled(idx))
				{
					uint prefixCode = curItem.prefixSlot.prefix[idx].prefixCode;
					PrefixTemplate data = Pelteto.BaseDataTable<Pelteto.PrefixTable, Pelteto.PrefixTemplate, Pelteto.DataCode.Value>.instance.getTemplate((Pelteto.DataCode.Value)prefixCode);
					if(data == null) continue;
						int optionGrade = data.grade;
					totalScore += (curItem.level * optionGrade * dataWeight.grade);
					if(this.getCompareAttackPoint(data.attackPointType))
					{
						totalScore += (curItem.level * data.battlepowerMultiplication);
					}
				}
			}
			
			return totalScore;
		}
		private float getCostumePrefixScore()
		{
			DataCode.Value PrefixBase = (DataCode.Value)4;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(PrefixBase);
			int prefixMaxCnt = 2;
			float totalScore = 0.0f;
			
			// Scored the same way as item prefixes, but only for an upgraded costume, and _level
			// stands in for an item level.
			if (currentCostumeItem != null && currentCostumeItem.isUpgraded)
			{
				for (int idx = 0; idx < prefixMaxCnt; idx++)
				{
					if(currentCostumeItem.prefixSlot.isPrefixSlotIsFilled(idx))
					{
						uint prefixCode = currentCostumeItem.prefixSlot.prefix[idx].prefixCode;
						PrefixTemplate data = Pelteto.BaseDataTable<Pelteto.PrefixTable, Pelteto.PrefixTemplate, Pelteto.DataCode.Value>.instance.getTemplate((Pelteto.DataCode.Value)prefixCode);
						if(data == null) continue;
						int optionGrade = data.grade;
						totalScore += (this._level * optionGrade * dataWeight.grade);
						if(this.getCompareAttackPoint(data.attackPointType))
						{
							totalScore += (this._level * data.battlepowerMultiplication);
						}
					}
				}
			}
			
			return totalScore;
		}
		private float getCostumeScore()
		{
			DataCode.Value CodeCostumebase = (DataCode.Value)5;
			AvatarBattlepowerTemplate dataWeight = Pelteto.BaseDataTable<Pelteto.AvatarBattlepowerTable, Pelteto.AvatarBattlepowerTemplate, Pelteto.DataCode.Value>.instance.getTemplate(CodeCostumebase);
			float totalScore = 0.0f;
			
			if (currentCostumeItem != null && currentCostumeItem.isUpgraded)
			{
				CostumeGrade costumeGrade = CostumeCode.getCostumeGrade(currentCostumeItem.costumeTemplate.costumeCode);
				// The grade is reduced by one, so grade 1 adds nothing. Grade 3 at level 20 with
				// enhance weight 2 adds 20*2*2 = 80.
				totalScore += (this._level * ((int)costumeGrade-1) * dataWeight.enhance);
			}
			
			return totalScore;
		}
		private bool getCompareAttackPoint(AttackPointType attacktype)
		{
			AttackPointType attackPoint = this.getAttackPointType();
			// A bonus tied to this avatar's attack point type, or to common, counts; any other
			// type adds nothing.
			if(attacktype == attackPoint || attacktype == AttackPointType.common)
			{
				return true;
			}
			return false;
		}
		protected EquipmentItem doEquip(InventoryItem item, EquipSlot.Value equipSlot, bool isEquipNow = false)
        {
			
			
			// An invalid item code or slot returns null and leaves the slot untouched.
			if (DataCode.isValid(item.itemCode) == false)
				return null;
			
			if (EquipSlot.isValid(equipSlot) == false)
				return null;
			
			EquipmentItem equipItem = item as EquipmentItem;
			item.isNew = false;
			equipItem.isEquipNow = isEquipNow;
			// Storing replaces any occupant without returning it to an inventory; callers that
			// swap call doUnEquip first.
			_equippedItems[(int)equipSlot] = equipItem;
			
			// Only main or sub weapons update a weapon code; other items leave both codes as they
			// were.
			if (equipItem.itemTemplate.isMainWeapon)
			{
				_mainWeaponCode = item.itemCode;
			}
			else if (equipItem.itemTemplate.isSubWeapon)
			{
				_subWeaponCode = item.itemCode;
			}
			
			return _equippedItems[(int)equipSlot];
		}
		
		protected void doUnEquip(EquipSlot.Value equipSlot)
		{
			if (EquipSlot.isValid(equipSlot) == false)
				return;
			
			EquipmentItem curEquip = _equippedItems[(int)equipSlot];
			if (curEquip != null)
			{
				// Only a departing main or sub weapon resets its code.
				if (curEquip.itemTemplate.isMainWeapon)
				{
					_mainWeaponCode = DataCode.Value.Invalid;
				}
				else if (curEquip.itemTemplate.isSubWeapon)
				{
					_subWeaponCode = DataCode.Value.Invalid;
				}
			}
			_equippedItems[(int)equipSlot] = null;
		}
		
		private int getChangedBattlePower(BaseCharacter character, EquipmentItem newItem, EquipSlot.Value equipSlot)
		{
			if (EquipSlot.isValid(equipSlot) == false)
			{
				return 0;
			}
		
			// Puts the candidate into the slot directly, bypassing doEquip, so the weapon codes
			// are untouched. It rebuilds stats with passives, scores, then restores the old item
			// and rebuilds again, leaving slots and avatarStats as they were before the call.
			EquipmentItem oldEquipItem = _equippedItems[(int)equipSlot];
			_equippedItems[(int)equipSlot] = newItem;
			updateStats(character, true);
			int power = getCurrentBattlePower();
			_equippedItems[(int)equipSlot] = oldEquipItem;
			updateStats(character, true);
			return power;
		}
		
		private float getEquipmentScore(EquipmentItem[] equips)
		{
			float score = 0f;
			// Walks slot values from MainWeapon while the integer value is below 10, summing each
			// template's score at the item's level.
			for (EquipSlot.Value slot = EquipSlot.Value.MainWeapon; (int)slot < 10; slot = slot + 1)
			{
				EquipmentItem equipment = equips[(int)slot];
				if (equipment != null)
				{
					score += equipment.itemTemplate.getEquipmentScore(equipment.level);
				}
			}
			return score;
		}
		
		private int getOptionGrade(int index)
		{
			//레벨을 반환해준다.
			//common	grade 0
			//uncommon	grade 1
			//rare		grade 2
			//unique	grade 3
			//heroic	grade 4
			//myth		grade 5
			if(index <= 5)	return index;
			if(index == 98)	return 0;//다른 카테고리
			if(index == 99)	return 5;//다른 카테고리
			// Values above 5, other than 98 and 99, are returned unchanged, the same as 0 to 5.
			return index;
		}

		private void updateStatsByPassiveBuffs(BaseCharacter character, List<EquipmentItem> equips, CostumeItem costume, List<BuffTemplate> extraBuffs)
		{
			// One EffectStats is seeded from avatarStats and collects all four sources in a fixed
			// order. It is applied once at the end, and only when it reports something to apply.
			EffectStats effectStats = new EffectStats();
			effectStats.init(avatarStats, true);
			updateStatsBySkillPassiveBuffs(effectStats, character);
			updateStatsByEquipPassiveBuffs(effectStats, character, equips);
			updateStatsByCostumePassiveBuffs(effectStats, character, costume);
			updateStatsByExtraPassiveBuffs(effectStats, character, extraBuffs);
			
			if (effectStats.shouldApplyStats)
			{
				avatarStats.applyStatsByBuff(effectStats);
			}
		}

		private void updateStatsBySkillPassiveBuffs(EffectStats effectStats, BaseCharacter character)
		{
			for (int i = 0, count = passiveSkills.Length; i < count; ++i)
			{
				Skill skill = passiveSkills[i];
				// Skips empty or invalid skills and skills whose target type leaves out the
				// caster; the buff level is the skill's level.
				if (skill == null || skill.isValid() == false)
					continue;
				
				if (SkillTargetType.shouldIncludeCaster(skill.passiveSkillTemplate.targetType) == false)
					continue;
				
				BuffTemplate buff = skill.passiveSkillTemplate.buffTemplate;
				analyzePassiveBuffEffects(buff, skill.level, effectStats, character);
			}
		}

		private void updateStatsByEquipPassiveBuffs(EffectStats effectStats, BaseCharacter character, List<EquipmentItem> equips)
		{
			// The list comes from getEquipments, so default weapons also contribute prefix and
			// option buffs.
			for (int i = 0, count = equips.Count; i < count; ++i)
			{
				EquipmentItem equip = equips[i];
				updateStatsByPrefixBuffs(effectStats, character, equip.prefixSlot);
				updateStatsByEquipOptionBuffs(effectStats, character, equip);
			}
		}

		private void updateStatsByCostumePassiveBuffs(EffectStats effectStats, BaseCharacter character, CostumeItem costume)
		{
			if (costume == null)
				return;
			
			updateStatsByPrefixBuffs(effectStats, character, costume.prefixSlot);
			// The costume's own option buffs are applied at level 1, after its prefixes.
			analyzePassiveBuffEffects(costume.costumeTemplate.optionBuffs, 1, effectStats, character);
		}

		private void updateStatsByExtraPassiveBuffs(EffectStats effectStats, BaseCharacter character, List<BuffTemplate> extraBuffs)
		{
			if (extraBuffs == null)
				return;
			
			foreach (BuffTemplate buff in extraBuffs)
			{
				// Only buffs flagged passive are applied, each at level 1.
				if (buff.isPassive == false)
                    continue;
			
				analyzePassiveBuffEffects(buff, 1, effectStats, character);
			}
		}

		private void updateStatsByPrefixBuffs(EffectStats effectStats, BaseCharacter character, ItemPrefixSlot itemPrefixSlot)
		{
			for (int i = 0, count = itemPrefixSlot.prefix.Length; i < count; ++i)
			{
				Prefix prefix = itemPrefixSlot.prefix[i];
				// A null prefix or code 0 means an empty slot.
				if (prefix == null || prefix.prefixCode == 0)
					continue;
				
				PrefixTemplate prefixTemplate = BaseDataTable<PrefixTable, PrefixTemplate, DataCode.Value>.instance.getTemplate(prefix.asDataCode);
				// The Default blessed type applies the template's buffs; any other blessed type
				// applies exBuffs.
				if (prefix.blessedType == PrefixBlessedType.Default)
				{
					analyzePassiveBuffEffects(prefixTemplate.buffs, 1, effectStats, character);
				}
				else
				{
					analyzePassiveBuffEffects(prefixTemplate.exBuffs, 1, effectStats, character);
				}
			}
		}

		private void updateStatsByEquipOptionBuffs(EffectStats effectStats, BaseCharacter character, EquipmentItem equipItem)
		{
			for (int i = 0, count = equipItem.options.Length; i < count; ++i)
			{
				DataCode.Value option = equipItem.options[i];
				// Each valid option code contributes its template's buff list at level 1.
				if (DataCode.isValid(option))
				{
					EquipOptionTemplate optionTemplate = BaseDataTable<EquipOptionTable, EquipOptionTemplate, DataCode.Value>.instance.getTemplate(option);
					analyzePassiveBuffEffects(optionTemplate.buff, 1, effectStats, character);
				}
			}
		}
		
		private void analyzePassiveBuffEffects(List<BuffTemplate> buffTemplates, int buffLevel, EffectStats effectStats, BaseCharacter character)
		{
			// Delegates each entry to the single-template overload, which applies the filters.
			for (int i = 0, count = buffTemplates.Count; i < count; ++i)
			{
				BuffTemplate buffTemplate = buffTemplates[i];
				analyzePassiveBuffEffects(buffTemplate, buffLevel, effectStats, character);
			}
		}

		private void analyzePassiveBuffEffects(BuffTemplate buffTemplate, int buffLevel, EffectStats effectStats, BaseCharacter character)
		{
			// Null, expedition-only, damage-over-time and non-unique-target buffs are dropped. The
			// rest are analyzed with this character as both source and target.
			if (buffTemplate == null)
				return;
			
			if (buffTemplate.isExpedition)
				return;

			if (buffTemplate.effectApplyType == EffectApplyType.Value.Dot)
                return;

            if (buffTemplate.buffActTarget != BuffActTarget.Value.unique)
                return;

			Singleton<EffectScriptManager>.instance.analyzeBuffEffects(effectStats, buffTemplate, buffLevel, false, character, character);
		}
		
		public virtual void setExp(ulong exp)
		{
			// Example: current 900 and setExp(1100) leave prev 900 and current 1100, so prevLevel
			// and currentLevel can show a level-up.
			prevExperience = currentExperience;
			currentExperience = exp;
		}
		
		public virtual void gainExp(ulong expAmount)
		{
			// Same as setExp, but adds to the current value; gainExp(200) from 900 also ends at
			// prev 900 and current 1100.
			prevExperience = currentExperience;
			currentExperience += expAmount;
		}

		/// <summary>
		/// Subclasses supply base stats, default weapon codes and the attack point type that gates
		/// the score bonuses.
		/// </summary>
		protected abstract BaseStats getBaseStats();

		protected abstract DataCode.Value getDefaultMainWeaponCode();
		
		protected abstract DataCode.Value getDefaultSubWeaponCode();
		
		protected abstract AttackPointType getAttackPointType();

        /// <summary>
        /// No achievement bonus by default; the value is passed straight into
        /// avatarStats.initialize.
        /// </summary>
        protected virtual BaseStats getAchievementBonusStats()
        {
            return null;
		}
		
		/// <summary>
		/// No supporter bonus by default; updateStats passes it to avatarStats.initialize.
		/// </summary>
		protected virtual int getRepresentativeSupporterBonus()
		{
			return 0;
		}

		public abstract EquipType.Value mainWeaponEquipType { get; }

        public abstract EquipType.Value subWeaponEquipType { get; }

        public abstract string portaitName { get; }
	}
}
