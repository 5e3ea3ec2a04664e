/*
 * Keeps the auto-skill order for the active avatar as two parallel lists, one for normal skills
 * and one for the transform skills in the same slots, and stores both as JSON on the avatar. Init
 * builds the lists from the avatar's active skills with default priorities. loadSkill then
 * overlays the saved index and lock values once, and a failed load rebuilds the defaults and saves
 * them. The dialog edits the list of its current tab through changeSkillNumber and
 * resetActiveNumber, and saveSkill writes the result back.
 */
using System;
using System.Collections.Generic;
using Pelteto;
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// Wraps one skill with its auto-use order number and a lock flag. A locked entry reports not
/// valid, and resetActiveNumber leaves it out of the 1..k numbering.
/// </summary>
public class AutoSkillinfo
{
	public int skillIndex;
	public Skill skillInfo;
	public bool isLock;

	public AutoSkillinfo(Skill skill)
	{
		skillInfo = skill;
		skillIndex = 0;
		isLock = false;
	}

	public bool isValid()
	{
		if (skillInfo.isValid() && !isLock)
            return true;
		else
			return false;
	}

	/// <summary>
	/// Restores skillIndex and isLock from one saved entry by re-parsing its text as a JSON object.
	/// A missing key keeps the current value, and a conversion error inside the try returns false
	/// so loadSkill rebuilds the defaults.
	/// </summary>
	public bool setData(object skillinfo)
	{
		Dictionary<string, object> data = JsonUtil.fromJson<Dictionary<string, object>>(skillinfo.ToString());

		try
		{
			if (data.ContainsKey("skillIndex"))
			{
				skillIndex = Convert.ToInt32(data["skillIndex"]);
			}
			if (data.ContainsKey("isLock"))
			{
				isLock = Convert.ToBoolean(data["isLock"]);
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	public Dictionary<string, object> SerializedString
	{
		get
		{
			Dictionary<string, object> serializeStr = new Dictionary<string, object>();
			serializeStr.Add("skillIndex", skillIndex);
			serializeStr.Add("isLock", isLock);
			return serializeStr;
		}
	}
}

public class AutoSkillSettingController : MonoSingleton<AutoSkillSettingController>
{
	private const string KEY = "autoskillsetting";

	private List<AutoSkillinfo> _normalSkillInfo = new List<AutoSkillinfo>(6);
	private List<AutoSkillinfo> _transformSkillInfo = new List<AutoSkillinfo>(6);

	private bool _isLoadSkillInfo = false;

	private DialogAutoSkillSetting _skillSetting;
	private GameObject _skillSettingObject;

	/// <summary>
	/// Chooses the list by the dialog's current tab, so openAutoSkillSetting must have created the
	/// dialog first.
	/// </summary>
	public List<AutoSkillinfo> curAutoSkillInfo
	{
		get
		{
			if (_skillSetting._currentTab == DialogAutoSkillSetting.eTab.NORMAL_SKILL)
				return _normalSkillInfo;
			else
				return _transformSkillInfo;
		}
	}

	public bool isOpenAutoSkillSetting
	{
		get
		{
			return _skillSetting != null && _skillSetting._isSetting;
		}
	}

	public DialogAutoSkillSetting dialogSkillSetting
	{
		get
		{
			return _skillSetting;
		}
	}

	public override void Init()
	{
		initialize();
	}

	/// <summary>
	/// The bound check uses the normal list's count for both kinds. This holds because
	/// skillInitialze always adds to the two lists in pairs. An index at or past the count returns
	/// null.
	/// </summary>
	public AutoSkillinfo getAutoSkillInfo(bool transform, int index)
	{
		if (_normalSkillInfo.Count <= index)
			return null;
		if (transform)
			return _transformSkillInfo[index];
		return _normalSkillInfo[index];
	}

	#region Show Card
	public void openAutoSkillSetting(Transform parent)
	{	
		_skillSetting = GUIObject.activate<DialogAutoSkillSetting>(ref _skillSettingObject, "DialogAutoSkillSetting_Popup");

		if (null != parent)
		{
			_skillSettingObject.transform.parent = parent;
			_skillSettingObject.transform.localScale = Vector.one3;
			_skillSettingObject.transform.localPosition = Vector.zero3;
		}
		
		_skillSetting.openAutoSkillSetting();
	}
	#endregion

	private void initialize()
	{
		skillInitialze();

		if (!_isLoadSkillInfo)
			loadSkill();
	}

	/// <summary>
	/// If two unlocked entries share an order number, the user's order is discarded and the
	/// defaults are rebuilt before writing. The stored JSON holds normalskill0..n-1,
	/// transformskill0..n-1 and both counts.
	/// </summary>
	public void saveSkill()
	{
		if (!skillNumberExamination())
		{
			skillInitialze();
		}

		Dictionary<string, object> serializeStr = new Dictionary<string, object>();
		for (int i = 0; i < _normalSkillInfo.Count; i++)
		{
			serializeStr.Add("normalskill" + i, _normalSkillInfo[i].SerializedString);
		}
		for (int i = 0; i < _transformSkillInfo.Count; i++)
		{
			serializeStr.Add("transformskill" + i, _transformSkillInfo[i].SerializedString);
		}
		serializeStr.Add("normalskillcount", _normalSkillInfo.Count);
		serializeStr.Add("transformskillcount", _transformSkillInfo.Count);

		string str = JsonUtil.toJson(serializeStr);
		Singleton<Account>.instance.activeAvatar.setAutoSkillData(KEY, str);
	}

	/// <summary>
	/// loadingfail starts true and is set to false when an entry can't be applied, and false ends
	/// in a rebuild that also saves. Empty or unparsable data rebuilds and saves the defaults
	/// without marking the load done, so the next initialize reads the saved data again.
	/// </summary>
	private void loadSkill()
	{
		bool loadingfail = true;
		Avatar avatar = Singleton<Account>.instance.activeAvatar;

		if (avatar == null)
			return;

		string strData = avatar.getAutoSkillData(KEY);

		if (string.IsNullOrEmpty(strData))
		{
			skillInitialze(true);
			return;
		}

		Dictionary<string, object> loadData = JsonUtil.fromJson<Dictionary<string, object>>(strData);

		if (loadData == null)
		{
			skillInitialze(true);
			return;
		}

		long normalSkillCount = (long)loadData["normalskillcount"];
		long transformSkillCount = (long)loadData["transformskillcount"];

		// A saved count larger than the current list stops the loop and forces a rebuild. For
		// example, 5 saved entries against 4 valid skills now stops at i = 4.
		for (int i = 0; i < normalSkillCount; i++)
		{
			if (_normalSkillInfo.Count <= i || !_normalSkillInfo[i].setData(loadData["normalskill" + i])) 
			{ 
				loadingfail = false;
				break; 
			}
		}
		for (int i = 0; i < transformSkillCount; i++)
		{
			if (_transformSkillInfo.Count <= i || !_transformSkillInfo[i].setData(loadData["transformskill" + i])) 
			{ 
				loadingfail = false;
				break; 
			}
		}

		if (!loadingfail)
			skillInitialze(true);

		_isLoadSkillInfo = true;
	}

	private object getJsonData(Dictionary<string, object> data, string key)
	{
		if (data.ContainsKey(key))
			return data[key];
		return null;
	}

	/// <summary>
	/// Renumbers a list: each locked entry gets the list count, and the unlocked entries get 1..k
	/// in their current skillIndex order. For example, indices [3, 1, locked, 5] become [2, 1, 4,
	/// 3].
	/// </summary>
	public void resetActiveNumber(List<AutoSkillinfo> autoSkillInfo)
	{
		if (autoSkillInfo == null)
			return;

		List<int> notLockNumber = new List<int>();

		for (int i = 0; i < autoSkillInfo.Count; i++)
		{
			if (autoSkillInfo[i].isLock == true)
			{
				autoSkillInfo[i].skillIndex = autoSkillInfo.Count;
				continue;
			}
			notLockNumber.Add(i);
		}

		// List.Sort is not stable, so unlocked entries with equal skillIndex can end up in either
		// order.
		notLockNumber.Sort(
			delegate(int n1, int n2)
			{
				return autoSkillInfo[n1].skillIndex.CompareTo(autoSkillInfo[n2].skillIndex);
			}
		);

		for (int i = 0; i < notLockNumber.Count; i++)
		{
			autoSkillInfo[notLockNumber[i]].skillIndex = i + 1;
		}

		if (dialogSkillSetting != null)
			dialogSkillSetting.setSkillNumber();
	}

	public void changeSkillNumber(int index1, int index2)
	{
		int temp = curAutoSkillInfo[index1].skillIndex;

		curAutoSkillInfo[index1].skillIndex = curAutoSkillInfo[index2].skillIndex;

		curAutoSkillInfo[index2].skillIndex = temp;

		_skillSetting.setSkillNumber();
	}

	/// <summary>
	/// Clears and refills both lists; with no active avatar both stay empty. Passing save writes
	/// the fresh defaults to the avatar.
	/// </summary>
	public void skillInitialze(bool save = false)
	{
		_normalSkillInfo.Clear();
		_transformSkillInfo.Clear();

		Avatar avatar = Singleton<Account>.instance.activeAvatar;

		if (avatar == null)
			return;

		for (int i = 0; i < avatar.activeSkills.Length; i++)
		{
			// A slot with a null or invalid normal skill is skipped for both lists. The transform
			// skill in the same slot is added without a check, which keeps the lists the same
			// length.
			if (avatar.activeSkills[i] == null)
				continue;
			if (!avatar.activeSkills[i].isValid())
				continue;

			setActiveSkillInfo(avatar.activeSkills[i]);
			setTransformSkillInfo(avatar.transformActiveSkills[i]);
		}

		resetActiveNumber(_normalSkillInfo);
		resetActiveNumber(_transformSkillInfo);

		if (save)
			saveSkill();
	}

	/// <summary>
	/// The default order comes from the skill group's auto_priority, or from the 1-based list
	/// position when there is no group template. resetActiveNumber later compacts these values to
	/// 1..k.
	/// </summary>
	private void setActiveSkillInfo(Skill skillinfo)
	{
		AutoSkillinfo autoskillinfo = new AutoSkillinfo(skillinfo);
		_normalSkillInfo.Add(autoskillinfo);

		SkillGroupTemplate groupT = skillinfo.skillGroupTemplate;
		
		if (groupT == null)
		{
			_normalSkillInfo[_normalSkillInfo.Count - 1].skillIndex = _normalSkillInfo.Count;
		}
		else
		{
			_normalSkillInfo[_normalSkillInfo.Count - 1].skillIndex = groupT.entry.auto_priority;
		}
	}

	private void setTransformSkillInfo(Skill skillinfo)
	{
		AutoSkillinfo autoskillinfo = new AutoSkillinfo(skillinfo);
		_transformSkillInfo.Add(autoskillinfo);

		SkillGroupTemplate groupT = skillinfo.skillGroupTemplate;

		if (groupT == null)
		{
			_transformSkillInfo[_transformSkillInfo.Count - 1].skillIndex = _transformSkillInfo.Count;
		}
		else
		{
			_transformSkillInfo[_transformSkillInfo.Count - 1].skillIndex = skillinfo.skillGroupTemplate.entry.auto_priority;
		}
	}

	/// <summary>
	/// Returns false if two different unlocked entries in either list share a skillIndex. Locked
	/// entries are skipped because resetActiveNumber gives each of them the same value, the list
	/// count.
	/// </summary>
	private bool skillNumberExamination()
	{
		for (int i = 0; i < _normalSkillInfo.Count; i++)
		{
			for (int j = 0; j < _normalSkillInfo.Count; j++)
			{
				if (_normalSkillInfo[i].isLock || _normalSkillInfo[j].isLock || i == j)
					continue;
				if (_normalSkillInfo[i].skillIndex == _normalSkillInfo[j].skillIndex)
					return false;
			}
		}
			
		for (int i = 0; i < _transformSkillInfo.Count; i++)
		{
			for (int j = 0; j < _transformSkillInfo.Count; j++)
			{
				if (_transformSkillInfo[i].isLock || _transformSkillInfo[j].isLock || i == j)
					continue;
				if (_transformSkillInfo[i].skillIndex == _transformSkillInfo[j].skillIndex)
					return false;
			}
		}

		return true;
	}
}
}
