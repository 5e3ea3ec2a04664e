/*
 * A base item whose amount only its own methods change. Increases and direct sets are capped at
 * PropertyTable.maxConsumableAmount, and decreases fail when the amount is short.
 */
using Pelteto.Protocol;

using UnityEngine;

namespace Pelteto {
  public abstract class InventoryItem {
    public int amount {
      get;
      private set;
    }//amount

    public ItemId itemId;
    public abstract DataCode.Value itemCode {
      get;
    }//itemCode

    public bool isNew {
      get;
      set;
    }//isnew

    public virtual bool use(int count = 1) {
      return this.decreaseAmount(count);
    }//use

    /// <summary>
    /// All or nothing: with amount 5, a count of 3 leaves 2 and returns true, while a count of 6
    /// returns false and keeps 5.
    /// </summary>
    public bool decreaseAmount(int count = 1) {
      if (this.amount < count) {
        return false;
      }//if

      this.amount = this.amount - count;
      return true;
    }//decreaseAmount

    public void increaseAmount(int count) {
      // 소모품 최대 갯수 제한
      if (this.amount + count >= PropertyTable.maxConsumableAmount) {
        this.amount = (int)PropertyTable.maxConsumableAmount;
      } else {
        this.amount = this.amount + count;
      }//if

    }//increaseAmount

    public void setAmount(int count) {
      // 소모품 최대 갯수 제한
      if (count >= PropertyTable.maxConsumableAmount) {
        this.amount = (int)PropertyTable.maxConsumableAmount;
      } else {
        this.amount = count;
      }//if

    }//setAmount

    /// <summary>
    /// Clamps an amount above the cap back to it and returns true only when it had to clamp.
    /// </summary>
    public bool checkAmountOver() {
      if (this.amount > PropertyTable.maxConsumableAmount) {
        this.amount = (int)PropertyTable.maxConsumableAmount;
        return true;
      }//if
      return false;
    }//checkAmountOver

  }//class InventoryItem

}//namespace Pelteto
