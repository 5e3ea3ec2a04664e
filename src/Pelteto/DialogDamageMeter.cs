/*
 * Shows two ranked columns of combat figures from DamageMeterManager for one of three states: ally
 * versus enemy dealing, ally versus enemy healing, or the ally-status pair from getAllyDealtDamage
 * and getAllyHealedDamage. updateContent rebuilds both grids and sets titles, colours and totals
 * for the current state. It then starts a coroutine that re-reads the data every 0.1 seconds and
 * rewrites the rows in place. The gev methods switch state or close the dialog, and closing stops
 * the refresh loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
public class DialogDamageMeter : MonoBehaviour
{
    [SerializeField]
    UILabel _totalDamageLeftSideTitle;
    [SerializeField]
    UILabel _totalDamageLeftSideLabel;
    [SerializeField]
    UILabel _totalDamageRightSideTitle;
    [SerializeField]
    UILabel _totalDamageRightSideLabel;

    [SerializeField]
    UIScrollView _scrollViewLeftSide;
    [SerializeField]
    UIScrollView _scrollViewRightSide;
    [SerializeField]
    GridController _gridControllerLeftSide;
    [SerializeField]
    GridController _gridControllerRightSide;

    [SerializeField]
    UIToggle[] _damageMeterToggle;

    /// <summary>
    /// Invoked by CommonDamageMeter.back; Awake points it at gevClose.
    /// </summary>
    public Action backBtnAction;

    /// <summary>
    /// Current view; it starts at the enum's default value and only the gevSelect methods change
    /// it.
    /// </summary>
    DamageMeterState _state;
    /// <summary>
    /// Rows in display order for each column; setCurrentData replaces these references with the
    /// lists the manager returns.
    /// </summary>
    List<KeyValuePair<EntityId, DamageMeterInfo>> _sortedDamageMeterLeftSide = new List<KeyValuePair<EntityId, DamageMeterInfo>>();
    List<KeyValuePair<EntityId, DamageMeterInfo>> _sortedDamageMeterRightSide = new List<KeyValuePair<EntityId, DamageMeterInfo>>();
    DamageMeterManager _damageMeterManager;

    /// <summary>
    /// Per-column totals used as the denominator for every row's percentage and bar.
    /// </summary>
    ulong _totalDamageLeftSide;
    ulong _totalDamageRightSide;

    Coroutine _updateDamegeMeterCoroutine;

    Color _dealAllyColor = new Color(255f / 255f, 82f / 255f, 0f / 255f);
    Color _dealEnemyColor = new Color(240f / 255f, 00f / 255f, 0f / 255f);

    Color _healAllyColor = new Color(28f / 255f, 240f / 255f, 0f / 255f);
    Color _healEnemyColor = new Color(0f / 255f, 240f / 255f, 147f / 255f);

    Color _allyDealtColor = new Color(255f / 255f, 38f / 255f, 105f / 255f);
    Color _allyHealedColor = new Color(38f / 255f, 255f / 255f, 183f / 255f);

    /// <summary>
    /// Bar and gradient colours chosen by setCurrentStateInfo for the current state.
    /// </summary>
    Color _leftSideColor;
    Color _rightSideColor;

    void Awake()
    {
        _damageMeterManager = Singleton<DamageMeterManager>.instance;

        backBtnAction = delegate ()
        {
            gevClose();
        };
    }
   
    public void updateContent()
    {
        // Checks only the toggle whose index equals the current state's integer value, so the
        // toggle array order must follow DamageMeterState starting at Deal.
        for (int i = (int)DamageMeterState.Deal; i < 3; i++)
        {
            _damageMeterToggle[i].Set(_state == (DamageMeterState)i, true);
        }

        // Any running refresh loop is stopped before the grids are cleared so it cannot write into
        // rows that are being rebuilt.
        if (_updateDamegeMeterCoroutine != null)
        {
            StopCoroutine(_updateDamegeMeterCoroutine);
            _updateDamegeMeterCoroutine = null;
        }

        _gridControllerLeftSide.removeAllItem();
        _gridControllerRightSide.removeAllItem();
        _sortedDamageMeterLeftSide.Clear();
        _sortedDamageMeterRightSide.Clear();

        // Titles and colours must be set before the rows below are built, because each row takes
        // _leftSideColor or _rightSideColor.
        setCurrentStateInfo();

        setCurrentData();

        for (int i = 0, size = _sortedDamageMeterLeftSide.Count; i < size; ++i)
        {
            GameObject obj = _gridControllerLeftSide.addItem(true);
            DamageMeterItem damageMeterItem = obj.GetComponent<DamageMeterItem>();

            damageMeterItem.setDamageMeteInfo(_sortedDamageMeterLeftSide[i].Value, _totalDamageLeftSide, i);
            damageMeterItem.setSliderColor(_leftSideColor);
        }

        // Scroll views are reset only on a full rebuild; the periodic refresh only repositions the
        // grids.
        _scrollViewLeftSide.ResetPosition();
        _gridControllerLeftSide.reposition();

        for (int i = 0, size = _sortedDamageMeterRightSide.Count; i < size; ++i)
        {
            GameObject obj = _gridControllerRightSide.addItem(true);
            DamageMeterItem damageMeterItem = obj.GetComponent<DamageMeterItem>();

            damageMeterItem.setDamageMeteInfo(_sortedDamageMeterRightSide[i].Value, _totalDamageRightSide, i);
            damageMeterItem.setSliderColor(_rightSideColor);
        }

        _scrollViewRightSide.ResetPosition();
        _gridControllerRightSide.reposition();

        // The coroutine's first pass runs immediately inside StartCoroutine, before its handle is
        // stored here.
        _updateDamegeMeterCoroutine = StartCoroutine(updateDamateMeter());
    }

    void setCurrentStateInfo()
    {
        if (_state == DamageMeterState.Deal)
        {
            _totalDamageLeftSideTitle.text = "전체 아군 딜";
            _totalDamageRightSideTitle.text = "전체 적군 딜";

            _leftSideColor = _dealAllyColor;
            _rightSideColor = _dealEnemyColor;
        }
        else if (_state == DamageMeterState.Heal)
        {
            _totalDamageLeftSideTitle.text = "전체 아군 힐";
            _totalDamageRightSideTitle.text = "전체 적군 힐";

            _leftSideColor = _healAllyColor;
            _rightSideColor = _healEnemyColor;
        }
        else if (_state == DamageMeterState.AllyStatus)
        {
            _totalDamageLeftSideTitle.text = "아군 총 피해량";
            _totalDamageRightSideTitle.text = "아군 총 회복량";

            _leftSideColor = _allyDealtColor;
            _rightSideColor = _allyHealedColor;
        }

        // Each gradient top is 10% of the column colour blended with 90% white; for the ally deal
        // colour (1, 0.32, 0) that gives about (1, 0.93, 0.9). gradiendBottom is the right
        // column's top colour.
        Color gradiendTop = (_leftSideColor * 0.1f) + (Color.white * 0.9f);
        Color gradiendBottom = (_rightSideColor * 0.1f) + (Color.white * 0.9f);

        _totalDamageLeftSideTitle.gradientBottom = _leftSideColor;
        _totalDamageLeftSideLabel.gradientBottom = _leftSideColor;

        _totalDamageLeftSideTitle.gradientTop = gradiendTop;
        _totalDamageLeftSideLabel.gradientTop = gradiendTop;

        _totalDamageRightSideTitle.gradientBottom = _rightSideColor;
        _totalDamageRightSideLabel.gradientBottom = _rightSideColor;

        _totalDamageRightSideTitle.gradientTop = gradiendBottom;
        _totalDamageRightSideLabel.gradientTop = gradiendBottom;
    }

    void setCurrentData()
    {
        // If _state matches none of the branches, the lists and totals keep their earlier values
        // and only the total labels are rewritten.
        if (_state == DamageMeterState.Deal)
        {
            _sortedDamageMeterLeftSide = _damageMeterManager.getDealMeterAlly();
            _sortedDamageMeterRightSide = _damageMeterManager.getDealMeterEnemy();
            
            _totalDamageLeftSide = _damageMeterManager.totoaDealAlly;            
            _totalDamageRightSide = _damageMeterManager.totalDealEnemy;
        }
        else if (_state == DamageMeterState.Heal)
        {
            _sortedDamageMeterLeftSide = _damageMeterManager.getHealMeterAlly();
            _sortedDamageMeterRightSide = _damageMeterManager.getHealMeterEnemy();
            
            _totalDamageLeftSide = _damageMeterManager.totalHealAlly;            
            _totalDamageRightSide = _damageMeterManager.totalHealEnemy;
        }
        else if (_state == DamageMeterState.AllyStatus)
        {
            _sortedDamageMeterLeftSide = _damageMeterManager.getAllyDealtDamage();
            _sortedDamageMeterRightSide = _damageMeterManager.getAllyHealedDamage();

            _totalDamageLeftSide = _damageMeterManager.totalAllyDealtDamage;
            _totalDamageRightSide = _damageMeterManager.totalAllyHealedDamage;
        }

        _totalDamageLeftSideLabel.text = L10n.toIntString(_totalDamageLeftSide);
        _totalDamageRightSideLabel.text = L10n.toIntString(_totalDamageRightSide);
    }

    void setUpdatedData()
    {
        // Row counts are taken before setCurrentData swaps in fresh lists, so existing grid rows
        // up to the old count are reused and only extra rows are added.
        int countPlayer = _sortedDamageMeterLeftSide.Count;
        int countEnemy = _sortedDamageMeterRightSide.Count;

        setCurrentData();

        for (int i = 0, size = _sortedDamageMeterLeftSide.Count; i < size; ++i)
        {
            GameObject obj = null;
            if (i < countPlayer)
            {
                obj = _gridControllerLeftSide.getItemObject(i);
            }
            else
            {
                obj = _gridControllerLeftSide.addItem(true);
            }
            DamageMeterItem damageMeterItem = obj.GetComponent<DamageMeterItem>();

            damageMeterItem.setDamageMeteInfo(_sortedDamageMeterLeftSide[i].Value, _totalDamageLeftSide, i);
            damageMeterItem.setSliderColor(_leftSideColor);
        }
        _gridControllerLeftSide.reposition();

        for (int i = 0, size = _sortedDamageMeterRightSide.Count; i < size; ++i)
        {
            GameObject obj = null;
            if(i < countEnemy)
            {
                obj = _gridControllerRightSide.getItemObject(i);
            }
            else
            {
                obj = _gridControllerRightSide.addItem(true);
            }
            DamageMeterItem damageMeterItem = obj.GetComponent<DamageMeterItem>();

            damageMeterItem.setDamageMeteInfo(_sortedDamageMeterRightSide[i].Value, _totalDamageRightSide, i);
            damageMeterItem.setSliderColor(_rightSideColor);
        }
        _gridControllerRightSide.reposition();
    }

    IEnumerator updateDamateMeter()
    {
        // Each pass refreshes the rows, waits 0.1 seconds, then starts the next pass and stores
        // its handle. The loop therefore repeats about ten times a second until updateContent or
        // gevClose stops the stored handle.
        if (_updateDamegeMeterCoroutine != null)
        {
            StopCoroutine(_updateDamegeMeterCoroutine);
            _updateDamegeMeterCoroutine = null;
        }

        setUpdatedData();

        yield return new WaitForSeconds(0.1f);

        _updateDamegeMeterCoroutine = StartCoroutine(updateDamateMeter());
    }

    public void gevClose()
    {
        if (_updateDamegeMeterCoroutine != null)
        {
            StopCoroutine(_updateDamegeMeterCoroutine);
            _updateDamegeMeterCoroutine = null;
        }

        gameObject.SetActive(false);
    }

    public void gevSelectDealMeter()
    {
        // Selecting the state already shown does nothing, which avoids a full rebuild.
        if (_state == DamageMeterState.Deal)
            return;
        _state = DamageMeterState.Deal;
        updateContent();
    }

    public void gevSelectHealMeter()
    {
        if (_state == DamageMeterState.Heal)
            return;
        _state = DamageMeterState.Heal;
        updateContent();
    }

    public void gevSelectAllyStatus()
    {
        if (_state == DamageMeterState.AllyStatus)
            return;

        _state = DamageMeterState.AllyStatus;
        updateContent();
    }
}
}
