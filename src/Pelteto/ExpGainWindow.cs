/*
 * Drives the stage-clear EXP window. setSupporterResult picks the normal, raid or tutorial panel
 * and hooks the show animation's event to countExp. countExp starts six label counters 0.4 seconds
 * apart, then hands the total EXP to the visible panel, and that panel's finish runs the stored
 * callback once. The skip button stops every coroutine, writes the final numbers and the panel EXP
 * at once, and runs the same callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// 스테이지 피니쉬시 EXP 획득 GUI
/// </summary>
public class ExpGainWindow : MonoBehaviour
{
	[SerializeField] RankIcon rankIcon;
	[SerializeField] GUIExp guiExp;

	[SerializeField] BattleResultMenu normalBattle;
	[SerializeField] BattleResultMenu raidBattle;

	[SerializeField] UILabel supporter1;
	[SerializeField] UILabel supporter2;

    private GuiAnimationEventHandler _animationEventHandler;

    private BaseClearResult _clearResult;
    /// <summary>
    /// Runs once when counting ends, either by finishing or by skipping. It is cleared after the
    /// call so it can't fire twice.
    /// </summary>
    private Action doExpCountingOver;

    /// <summary>
    /// These handles are kept so that a skip can stop every running counter.
    /// </summary>
    private Coroutine _startExpCountingCoroutine;
    private Coroutine _updateExpCoroutine;
    
    private Coroutine _baseScoreCountingCoroutine;
    private Coroutine _overkillBonusCountingCoroutine;
    private Coroutine _comboBonusCountingCoroutine;
    private Coroutine _etcBonusCountingCoroutine;
    private Coroutine _totalCountingCoroutine;
    private Coroutine _goldCountingCoroutine;

    /// <summary>
    /// Seconds each counter takes to reach its total, and also the gap between starting one counter
    /// and the next.
    /// </summary>
    private float _numberingTime = 0.4f;
    /// <summary>
    /// Minimum seconds between count tick sounds.
    /// </summary>
    private float _numberingSoundDelay = 0.06f;

    [SerializeField]
    GameObject countSkipBtn;

	/// <summary>
	/// The labels show the localized supporter text followed by 1 and 2.
	/// </summary>
	private void Awake()
	{
		supporter1.text = L10n.getText("txt_ui_supporter") + " 1";
		supporter2.text = L10n.getText("txt_ui_supporter") + " 2";
	}

	public void hide()
	{
		_animationEventHandler.playClip("ExpWindowHide_N");
	}

	public void setRank(StageDifficulty difficulty, ClearRank clearRank, int time)
    {
        rankIcon.setRank(difficulty, clearRank, time);
    }

    /// <summary>
    /// This must run before the show animation fires its event, because that event starts countExp,
    /// which needs _clearResult.
    /// </summary>
    public void setSupporterResult(BaseClearResult clearResult, StageType.Value stageType, Action doSomethingExpCountingOver)
    {
		_clearResult = clearResult;
		doExpCountingOver = doSomethingExpCountingOver;

        _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
        _animationEventHandler.setSkippableClipName("ExpWindowShow_N");
        _animationEventHandler.animationEvent = countExp;

		// ExpeditionBattle uses the raid panel, like Raid. Any type other than these and Tutorial
		// uses the normal panel.
		if (stageType == StageType.Value.Raid || stageType == StageType.Value.ExpeditionBattle)
        {
            setRaidSupporterResult();
        }
		else if (stageType == StageType.Value.Tutorial)
		{
			setTutorialSupporterResult();
		}
        else
        {
            setNormalSupporterResult();
        }
    }

	private void countExp()
	{
		_startExpCountingCoroutine = StartCoroutine(startExpCounting());
        countSkipBtn.SetActive(true);
	}

    private void setNormalSupporterResult()
    {
		normalBattle.gameObject.SetActive(true);
		raidBattle.gameObject.SetActive(false);
		
		Avatar mainAvatar = Singleton<Account>.instance.activeAvatar;
		normalBattle.setPlayerInfo(mainAvatar);

		// Only supporters that are set are passed, so the list holds zero to two entries.
		var supporters = new List<Supporter>();
		
		if (Singleton<Account>.instance.mainSupporter != null) 
		{
			supporters.Add(Singleton<Account>.instance.mainSupporter);
		}

		if (Singleton<Account>.instance.subSupporter != null)
		{
			supporters.Add(Singleton<Account>.instance.subSupporter);	
		}

		normalBattle.setSupportersInfo(supporters);
    }

    private void setRaidSupporterResult()
    {
		normalBattle.gameObject.SetActive(false);
		raidBattle.gameObject.SetActive(true);

        var mainAvatar = Singleton<Account>.instance.activeAvatar;
		raidBattle.setPlayerInfo(mainAvatar);

        SupporterManager sm = Singleton<SupporterManager>.instance;
		var supporters = new List<Supporter>();
        PartyType curPartyType = sm.selectedRaidPartyType;
        RaidParty party = sm.getRaidParty(curPartyType);
        // Null party seats are dropped.
        Supporter[] partySupporter = party.getMembers();
        
        for (int i = 0, n = partySupporter.Length; i < n; i++)
        {
            if (partySupporter[i] != null)
            {
                supporters.Add(partySupporter[i]);
            }
        }
		raidBattle.setSupportersInfo(supporters);
    }

	private void setTutorialSupporterResult()
	{
		normalBattle.gameObject.SetActive(true);
		raidBattle.gameObject.SetActive(false);

		normalBattle.setPlayerInfo(Singleton<Account>.instance.activeAvatar);
		normalBattle.setSupportersInfo(null);
	}

    private void setExpImmediate()
    {
        guiExp.baseScore.text = L10n.toIntString(_clearResult.stage_exp);
        guiExp.overkillBonus.text = L10n.toIntString(_clearResult.overkill_exp);
        guiExp.comboBonus.text = L10n.toIntString(_clearResult.combo_exp);
        guiExp.etcBonus.text = L10n.toIntString(_clearResult.etc_exp);
        guiExp.total.text = L10n.toIntString(_clearResult.add_exp);
        guiExp.gold.text = L10n.toIntString(_clearResult.gold);
    }

    /// <summary>
    /// Only the panel that is active in the hierarchy gets the EXP, which matches whichever panel
    /// setSupporterResult turned on.
    /// </summary>
    private void showGainExpImmediate()
    {
        var addExp = _clearResult.add_exp;
        if(normalBattle.gameObject.activeInHierarchy)
        {
            normalBattle.gainExpImmediate(addExp);
        }
        if(raidBattle.gameObject.activeInHierarchy)
        {
            raidBattle.gainExpImmediate(addExp);
        }
    }

	/// <summary>
	/// Shared by the panel's finish callback and the skip path. The null check and the reset make
	/// the callback run at most once.
	/// </summary>
	private void doExpCountingOverAndOffBtn()
	{
		if (doExpCountingOver != null)
		{
			doExpCountingOver();
			doExpCountingOver = null;
		}
	}

    /// <summary>
    /// Starts each counter 0.4 seconds after the previous one without waiting for it to finish, so
    /// the counters overlap. The panel EXP update begins after the sixth wait, about 2.4 seconds
    /// in.
    /// </summary>
    private IEnumerator startExpCounting()
    {
        var countWaitTime = new WaitForSeconds(_numberingTime);

        var resultExp = new ResultEXP[] { new ResultEXP(_clearResult.stage_exp, guiExp.baseScore),
                                          new ResultEXP(_clearResult.overkill_exp, guiExp.overkillBonus),
                                          new ResultEXP(_clearResult.combo_exp, guiExp.comboBonus),
                                          new ResultEXP(_clearResult.etc_exp, guiExp.etcBonus),
                                          new ResultEXP(_clearResult.add_exp, guiExp.total),
                                          new ResultEXP(_clearResult.gold, guiExp.gold)};

        _baseScoreCountingCoroutine = StartCoroutine(numberCounting(resultExp[0]));
        yield return countWaitTime;
        
        _overkillBonusCountingCoroutine = StartCoroutine(numberCounting(resultExp[1]));
        yield return countWaitTime;

        _comboBonusCountingCoroutine = StartCoroutine(numberCounting(resultExp[2]));
        yield return countWaitTime;

        _etcBonusCountingCoroutine = StartCoroutine(numberCounting(resultExp[3]));
        yield return countWaitTime;
        
        _totalCountingCoroutine = StartCoroutine(numberCounting(resultExp[4]));
        yield return countWaitTime;

        _goldCountingCoroutine = StartCoroutine(numberCounting(resultExp[5]));
        yield return countWaitTime;

        _updateExpCoroutine = StartCoroutine(updateExp());
	}
    private IEnumerator updateExp()
    {
        if (_clearResult == null) yield break;

        var gainExp = _clearResult.add_exp;

        if(normalBattle.gameObject.activeInHierarchy)
        {
            normalBattle.gainExp(gainExp, doExpCountingOverAndOffBtn);
        }
        if(raidBattle.gameObject.activeInHierarchy)
        {
            raidBattle.gainExp(gainExp, doExpCountingOverAndOffBtn);
        }
    }

    /// <summary>
    /// Counts a label up from 0 to its amount over about _numberingTime seconds, one step per
    /// frame.
    /// </summary>
    private IEnumerator numberCounting(ResultEXP resultExp)
    {
        ulong totalValue = resultExp._amount;
        ulong currentValue = 0;

        float t = 0;
        // The step is fixed from the first frame's deltaTime. At 0.02 seconds per frame and 0.4
        // seconds it is 0.05, so 1000 EXP shows 50, 100 and so on, ending near frame 20. Slower
        // later frames stretch the real duration.
        float delayIncrease = Time.deltaTime / _numberingTime;
        
		float soundDelay = 0f;
		
		while (true)
        {
            t += delayIncrease;
            currentValue = (ulong)(totalValue * t);

			soundDelay += Time.deltaTime;

			// After each 0.06 seconds of accumulated time, the tick sound is stopped and played
			// again so it starts over.
			if (soundDelay >= _numberingSoundDelay)
			{
				soundDelay = 0;
				MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Get_001");
				MonoSingleton<AudioManager>.instance.playEffectSound("UI_Get_001");
			}
            
            // The final label shows the exact total rather than the truncated product. A zero
            // amount ends on the first frame.
            if (currentValue >= totalValue || t >= 1.0f)
            {
                resultExp._label.text = L10n.toIntString(totalValue);
                break;
            }
            else
            {
                resultExp._label.text = L10n.toIntString(currentValue);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Skip button handler: stops the starter, every counter and the panel update, then sets all
    /// six labels and the panel EXP directly before running the finish callback.
    /// </summary>
    public void gevSkipCountExp()
    {
        countSkipBtn.SetActive(false);

        if (countSkipBtn.activeInHierarchy)
            return;

        if (_updateExpCoroutine != null)
        {
            StopCoroutine(_updateExpCoroutine);
            _updateExpCoroutine = null;
        }
        
        if (_startExpCountingCoroutine != null)
        {
            StopCoroutine(_startExpCountingCoroutine);
            _startExpCountingCoroutine = null;
        }
        
        if (_baseScoreCountingCoroutine != null)
        {
            StopCoroutine(_baseScoreCountingCoroutine);
            _baseScoreCountingCoroutine = null;
        }

        if (_overkillBonusCountingCoroutine != null)
        {
            StopCoroutine(_overkillBonusCountingCoroutine);
            _overkillBonusCountingCoroutine = null;
        }

        if (_comboBonusCountingCoroutine != null)
        {
            StopCoroutine(_comboBonusCountingCoroutine);
            _comboBonusCountingCoroutine = null;
        }

        if (_etcBonusCountingCoroutine != null)
        {
            StopCoroutine(_etcBonusCountingCoroutine);
            _etcBonusCountingCoroutine = null;
        }
        
        if (_totalCountingCoroutine != null)
        {
            StopCoroutine(_totalCountingCoroutine);
            _totalCountingCoroutine = null;
        }

        if (_goldCountingCoroutine != null)
        {
            StopCoroutine(_goldCountingCoroutine);
            _goldCountingCoroutine = null;
        }

        // The final values are written after the stops, so no running counter can overwrite them
        // on a later frame.
        setExpImmediate();
        showGainExpImmediate();
        doExpCountingOverAndOffBtn();
    }

    /// <summary>
    /// Pairs an amount with the label that counts it up.
    /// </summary>
    private struct ResultEXP
    {
        public ulong _amount;
        public UILabel _label;

        public ResultEXP(ulong amount, UILabel label)
        {
            _amount = amount;
            _label = label;
        }
    }
}
}
