/*
 * Reward popup that fills a grid from either a stage clear result or an item array, shows itself,
 * and on close runs the supplied callback before hiding.
 */
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
  public class DialogEventRewardPopup : MonoBehaviour
  {
    [SerializeField]
    UILabel guiTitle;

    [SerializeField]
    GridController guiGrid;

    System.Action callback;

    public void setReward(string title, StageClearResult result, System.Action action)
    {
      guiTitle.text = title;
      callback = action;
      // Gold is listed only when positive, and the item only when present, using the result's data
      // code with the item's count.
      if(0 < result.gold) addReward(PropertyTable.goldCode, (int)result.gold);
      if(result.item != null) addReward(result.itemDataCode, result.item.itemCount);

      base.gameObject.SetActive( true );
    }

    public void setReward(string title, ItemInfo[] items, System.Action action)
    {
      guiTitle.text = title;
      callback = action;
      for(int i = 0; i < items.Length; ++i)
      {
        ItemInfo item = items[i];
        addReward(item.itemDataCode, item.itemCount);
      }

      base.gameObject.SetActive( true );
    }

    void addReward(DataCode.Value itemCode, int itemCount)
    {
      GameObject obj = guiGrid.addItem(true);
      DialogPostRewardItem item = obj.GetComponent<DialogPostRewardItem>();

      item.setData(itemCode, itemCount, false);
    }

    /// <summary>
    /// The callback runs before the popup hides; a null callback is skipped.
    /// </summary>
    public void gevClose()
    {
      if(null != callback)
      {
        callback();
      }
      base.gameObject.SetActive( false );
    }
  }
}
