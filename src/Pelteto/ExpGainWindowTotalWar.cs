/*
 * Shows the EXP gained in a TotalWar match. setTotalWarResult stores the result, writes the total
 * EXP label and, for TotalWar stages only, fills the panel with the returned supporters. countExp
 * hands the EXP to the panel and shows the skip button. Skipping applies the EXP at once, closing
 * hides the window, and either way the stored callback runs once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;
using Pelteto;

namespace Pelteto
{
/// <summary>
/// 스테이지 피니쉬시 EXP 획득 GUI
/// </summary>
public class ExpGainWindowTotalWar : MonoBehaviour
{
    [SerializeField]
    BattleResultMenuTotalWar totalWarBattle;

    [SerializeField]
    GameObject countSkipBtn;

    [SerializeField]
    UILabel totalExp;

    private EndTotalwarResult _totalWarClearResult;
    private Action doExpCountingOver;

    private Coroutine _updateExpCoroutine;
    
    private Account _account;

    public void setTotalWarResult(EndTotalwarResult clearResult, StageType.Value stageType, Action doSomethingExpCountingOver)
    {
        _account = Singleton<Account>.instance;

        _totalWarClearResult = clearResult;

        totalExp.text = string.Format(L10n.getText("txt_ui_totalwar_result_get_exp_1"), L10n.toIntString(clearResult.exp));

        doExpCountingOver = doSomethingExpCountingOver;

        if (stageType == StageType.Value.TotalWar)
        {
            setTotalWarSupporterResult();
        }
    }

    public void countExp()
    {
        _updateExpCoroutine = StartCoroutine(updateExp());
        countSkipBtn.SetActive(true);
    }

    /// <summary>
    /// The gain for one supporter is the reported EXP minus the supporter's current EXP; for
    /// example, 1500 reported against 1200 held gives 300.
    /// </summary>
    private long getAddedExp(SupporterExpInfo supporterExpInfo)
    {
        DataCode.Value npcCode = _account.findNpcCodeByGroupCode(supporterExpInfo.supporterId);
        Supporter supp = _account.getSupporter(npcCode);

        long addedExp = supporterExpInfo.exp - (long)supp.currentExperience;

        return addedExp;
    }

    private void setTotalWarSupporterResult()
    {
        totalWarBattle.setAvatarsInfo(_totalWarClearResult.supporters);
    }

    private void showGainExpImmediate()
    {
        if (totalWarBattle.gameObject.activeInHierarchy)
            totalWarBattle.gainExpImmediate((ulong)_totalWarClearResult.exp);
    }

    /// <summary>
    /// Clearing the callback after the call limits it to a single run across gainExp, skip and
    /// close.
    /// </summary>
    private void doExpCountingOverAndOffBtn()
    {
        if (doExpCountingOver != null)
        {
            doExpCountingOver();
            doExpCountingOver = null;
        }
    }
    private IEnumerator updateExp()
    {
        if (_totalWarClearResult == null) yield break;

        if (totalWarBattle.gameObject.activeInHierarchy)
        {
            totalWarBattle.gainExp((ulong)_totalWarClearResult.exp, doExpCountingOverAndOffBtn);
        }
    }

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

        showGainExpImmediate();
        doExpCountingOverAndOffBtn();
    }

    /// <summary>
    /// Hides the window and still runs the finish callback if it hasn't run yet.
    /// </summary>
    public void gevClose()
    {
        gameObject.SetActive(false);

        doExpCountingOverAndOffBtn();
    }

}
}
