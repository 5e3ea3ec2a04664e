/*
 * Shows the account's equipment catalog for one of four tabs. getCatalogData collects the
 * equipment templates that match the tab and copies the account's catalog entries. The type column
 * lists each equipment type found, and picking a type (the first one by default) fills the item
 * grid, filtered by grade and sorted by ownership, grade and name. _typeList and typeIcons share
 * indices, as do filterdItemList and itemIcons, and the click handlers hand those indices back.
 * Changing tab or returning from another dialog rebuilds everything and clears the grade filter,
 * while receiving a reward reloads the data but keeps the selected type and filter.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto {
  public class DialogEquipmentCatalog : DialogBase{
    /// <summary>
    /// Tab order matches the category tests in updateRewardNewFlagsForTabs: Weapon 0, Armor 1,
    /// SubWeapon 2, Accessories 3. Boundary has no case in getCatalogData, so it would collect
    /// nothing.
    /// </summary>
    enum EquipmentTabType {
      Weapon,
      Armor,
      SubWeapon,
      Accessories,
      Boundary
    }

    [System.Serializable]
    struct GUIDialogEquipmentCatalog{
      public UILabel typeTitleLebel;
      public UILabel itemTitleLabel;
      public GameObject filterPopup;
      public UILabel filterLabel;
      public UIScrollView typeScrollView;
      public GridController typeGridController;
      public UIScrollView itemScrollView;
      public GridController itemGridController;
      public ItemTooltip itemTooltip;
      /// <summary>
      /// One badge object per tab, in tab order; null entries are skipped when badges are updated.
      /// </summary>
      public GameObject[] newFlags;
    }

    [SerializeField]
    GUIDialogEquipmentCatalog guiLinker;
    /// <summary>
    /// Starts as Weapon, the enum's first value, until a tab handler changes it.
    /// </summary>
    EquipmentTabType _equipType;
    /// <summary>
    /// Read only by comparePoint, which uses attack points for Weaponry and defense points for
    /// anything else, so this default selects defense.
    /// </summary>
    CategoryType _categoryType = CategoryType.Boundary;
    /// <summary>
    /// Invalid means no grade filter; updateContents resets it to that.
    /// </summary>
    ItemGrade.Value _filterGrade;
    EquipType.Value selectedType;
    List<EquipTemplate> _itemList = new List<EquipTemplate>();
    /// <summary>
    /// Codes shown in the item grid, in display order; position i is the item icon at index i and
    /// the index passed to that icon's updateContent.
    /// </summary>
    List<DataCode.Value> filterdItemList = new List<DataCode.Value>();
    /// <summary>
    /// Distinct equipment types of _itemList; once sorted in updateType, its order matches
    /// typeIcons.
    /// </summary>
    List<EquipType.Value> _typeList = new List<EquipType.Value>();
    List<EquipmentCatalogTypeIcon> typeIcons = new List<EquipmentCatalogTypeIcon>();
    List<EquipmentCatalogItemIcon> itemIcons = new List<EquipmentCatalogItemIcon>();

    /// <summary>
    /// Types with at least one item whose account entry has a nonzero hasReward; drives the badge
    /// on type icons.
    /// </summary>
    List<EquipType.Value> _newRewardTypeList = new List<EquipType.Value>();
    /// <summary>
    /// Copy of the account's catalog entries keyed by item code, refilled by getCatalogData; a code
    /// with no entry counts as not owned.
    /// </summary>
    Dictionary<DataCode.Value, CatalogData> _accountEquipCatalogs = new Dictionary<DataCode.Value, CatalogData>(new DataCodeComparer());
    
    /// <summary>
    /// Does not build the catalog lists; updateContents does that.
    /// </summary>
    public override void onActivateDialogMenu() {
      base.onActivateDialogMenu();
      uiUpdate();
    }
    /// <summary>
    /// Rebuilds the whole catalog so that catalog changes made in the other dialog are shown.
    /// </summary>
    public override void backFromOtherDialogMenu() {
      base.backFromOtherDialogMenu();
      updateContents();
    }
    /// <summary>
    /// All four collections are cleared first, so repeated calls never duplicate entries.
    /// </summary>
    void getCatalogData() {
      _itemList.Clear();
      _typeList.Clear();
      _newRewardTypeList.Clear();
      _accountEquipCatalogs.Clear();

      var catalogs = Singleton<Account>.instance.equipCatalogs;
      foreach (var catalog in catalogs)
        _accountEquipCatalogs.Add(catalog.Key, catalog.Value);

      // The first loop only advances the enumerator to the template coded Armor_Normal_1. The
      // second loop resumes with the next MoveNext, so that template and every one enumerated
      // before it are never added. If no template has that code, the first loop runs to the end.
      var iter = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.templates.GetEnumerator();
      while (iter.MoveNext()) {
        if (iter.Current.equipCode == DataCode.Value.Armor_Normal_1) {
          break;
        }
      }

      while (iter.MoveNext()) {
        // A template is kept only if it passes the current tab's category test.
        switch (_equipType) {
          case EquipmentTabType.Weapon:
            if (iter.Current.isMainWeapon)
              addCatalogList(iter.Current);
            break;
          case EquipmentTabType.Armor:
            if (iter.Current.isGear)
              addCatalogList(iter.Current);
            break;
          case EquipmentTabType.SubWeapon:
            if (iter.Current.isSubWeapon)
              addCatalogList(iter.Current);
            break;
          case EquipmentTabType.Accessories:
            if (iter.Current.isAccessary)
              addCatalogList(iter.Current);
            break;
        }
      }
    }

    /// <summary>
    /// Appends the template and records its type once, since the Contains check keeps _typeList
    /// free of duplicates. It also marks the type for a badge when the item's entry has a nonzero
    /// hasReward.
    /// </summary>
    void addCatalogList(EquipTemplate template) {
      _itemList.Add(template);
 
      var equipType = template.equipType;
      var equipCode = template.equipCode;

      if (false == _typeList.Contains(equipType))
        _typeList.Add(equipType);

      addNewRewardTypeList(equipType, equipCode);
    }

    /// <summary>
    /// Reloads the data, clears the grade filter and type selection, blanks the tooltip and
    /// refreshes the tab badges. It then rebuilds the type column, which selects the first type and
    /// fills the item grid.
    /// </summary>
    public void updateContents() {
      getCatalogData();

      _filterGrade = ItemGrade.Value.Invalid;
      selectedType = EquipType.Value.Invalid;
      guiLinker.itemTooltip.displayCatalog(null, false);
      init(L10n.getText("txt_ui_equipment_catalog"), gameObject );
      updateRewardNewFlagsForTabs();
      updateType();
    }

    /// <summary>
    /// typeIcons is cleared together with the grid so that its indices keep matching the new icons.
    /// </summary>
    void updateType() {
      typeIcons.Clear();
      guiLinker.typeGridController.removeAllItem();
      
      // Sorting before the icons are created keeps _typeList and typeIcons in the same order,
      // which doSelectType relies on.
      _typeList.Sort(sortTypes);
      createTypeIcons();
    }
    void createTypeIcons() {
      for( int i = 0, max = _typeList.Count; i < max; ++i) {
        var item = guiLinker.typeGridController.addItem( false );
        item.GetComponent<GridItemClick>().eventClicked += doSelectType;
        var icon = item.GetComponent<EquipmentCatalogTypeIcon>();

        var equipType = _typeList[i];
        icon.updateContent(equipType, hasNewRewardType(equipType));
        typeIcons.Add( icon );

        // The first type becomes the selection and its items load immediately. With an empty
        // _typeList nothing is selected and the item grid is left as it was.
        if( i == 0 ) {
          icon.select(true);
          selectedType = _typeList[0];
          updateCatalog();
          guiLinker.typeScrollView.ResetPosition();
        } else {
          typeIcons[i].select(false);
        }
      }
      guiLinker.typeGridController.reposition();
    }

    /// <summary>
    /// Ascending by the enum's integer value; for example, values 5 and 2 give 3, so 2 is placed
    /// first.
    /// </summary>
    int sortTypes( EquipType.Value lhs, EquipType.Value rhs ){
      int result = (int)lhs - (int)rhs;
      return result;
    }

    /// <summary>
    /// Highlights only the clicked icon and loads that type's items; the same index is used for
    /// typeIcons and _typeList.
    /// </summary>
    void doSelectType( int index ) {
      for (int i = 0, max = typeIcons.Count; i < max; ++i) {
        typeIcons[i].select( index == i );
      }
      selectedType = _typeList[index];
      updateCatalog();
    }

    /// <summary>
    /// Rewrites the title and the grade label, closes the filter popup and rebuilds the item grid
    /// under the current grade filter.
    /// </summary>
    void updateCatalog() {
      guiLinker.itemTitleLabel.text = EquipType.getString(selectedType);
      guiLinker.filterLabel.text = Colors.makeColorNGUIText(ItemGrade.getText(_filterGrade), Colors.getGradeColor(_filterGrade));
      guiLinker.filterPopup.SetActive(false);
      
      updateIcon();
    }
    /// <summary>
    /// Keeps items of the selected type, and only of the chosen grade unless the filter is Invalid;
    /// with the filter set to Legend, only Legend items of that type remain.
    /// </summary>
    void updateIcon() {
      itemIcons.Clear();
      filterdItemList.Clear();
      guiLinker.itemGridController.removeAllItem();
      
      for( int i = 0, max = _itemList.Count; i < max; ++i ) {
        if( selectedType == _itemList[i].equipType ) {
          if( _filterGrade == ItemGrade.Value.Invalid )
            filterdItemList.Add( _itemList[i].equipCode );
          else if( _itemList[i].itemGrade == _filterGrade )
            filterdItemList.Add( _itemList[i].equipCode );
        }
      }
      filterdItemList.Sort(sortEquipments);
      createItemIcons();
    }
    /// <summary>
    /// Builds one icon per filtered code; icon i gets index i, which doSelectItem and
    /// doReceiveRewardItem use to read filterdItemList.
    /// </summary>
    void createItemIcons() {
      for( int i = 0, max = filterdItemList.Count; i < max; ++i ) {
        var item = guiLinker.itemGridController.addItem( false );
        var icon = item.GetComponent<EquipmentCatalogItemIcon>();
        icon.selectItem += doSelectItem;
        icon.receiveReward += doReceiveRewardItem;

        var itemCode = filterdItemList[i];
        var have = _accountEquipCatalogs.ContainsKey(itemCode);
        var active = false;
        // Here active is true only for an owned item whose entry has hasReward equal to zero;
        // unowned items are never active.
        if(have)
          active = (_accountEquipCatalogs[itemCode].hasReward == 0 ? true : false );

        icon.updateContent(i, itemCode, have, active );

        itemIcons.Add( icon );
        
        // The first item is selected and shown in the tooltip, along with whether it is owned.
        if( i == 0 ) {
          icon.select(true);
          var template = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate( filterdItemList[0] );
          guiLinker.itemTooltip.displayCatalog(template, have);
          guiLinker.itemScrollView.ResetPosition();
        } else {
          itemIcons[i].select(false);
        }
      }

      guiLinker.itemGridController.reposition();
    }

    /// <summary>
    /// Orders codes in three tiers: owned with a nonzero hasReward, then owned with zero, then not
    /// owned. Within a tier, the larger ItemGrade value comes first, then localized names in
    /// ascending order.
    /// </summary>
    int sortEquipments( DataCode.Value lhs, DataCode.Value rhs ){

      var lhsHave = _accountEquipCatalogs.ContainsKey(lhs);
      var lhsActive = false;

      if (lhsHave)
        lhsActive = (_accountEquipCatalogs[lhs].hasReward == 0 ? false : true);

      var rhsHave = _accountEquipCatalogs.ContainsKey(rhs);
      var rhsActive = false;

      if (rhsHave)
        rhsActive = (_accountEquipCatalogs[rhs].hasReward == 0 ? false : true);

      if ((lhsHave && lhsActive)) {
        if (!rhsHave || (rhsHave && !rhsActive))
          return -1;
      }

      if ((rhsHave && rhsActive)) {
        if (!lhsHave || (lhsHave && !lhsActive))
          return 1;
      }
      
      if (lhsHave && !lhsActive && !rhsHave)
        return -1;

      if (rhsHave && rhsActive == false && !lhsHave)
        return 1;

      var l = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate( lhs );
      var r = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate( rhs );
      // Subtracting l from r puts the larger grade first: lhs grade 1 and rhs grade 3 give 2, so
      // rhs sorts ahead.
      var result = (int)r.itemGrade - (int)l.itemGrade;
      if (result != 0)
        return result;
      return compareName(l, r);
    }
    /// <summary>
    /// Compares attack points for Weaponry, otherwise defense points, each computed with 1, 1 and
    /// the template's own grade. Larger values come first and ties fall back to name.
    /// </summary>
    int comparePoint( EquipTemplate lhs, EquipTemplate rhs ) {
      var result = 0;
      if(CategoryType.Weaponry == _categoryType)
        result = rhs.getAttackPoint(1, 1, rhs.itemGrade) - lhs.getAttackPoint(1, 1, lhs.itemGrade );
      else
        result = rhs.getDefensePoint(1, 1, rhs.itemGrade) - lhs.getDefensePoint(1, 1, lhs.itemGrade );
      if( result != 0 )
        return result;
      return compareName(lhs, rhs);
    }

    /// <summary>
    /// Culture-sensitive comparison of the localized item names.
    /// </summary>
    int compareName( EquipTemplate lhs, EquipTemplate rhs ) {
      return string.Compare( L10n.getDataCodeName( lhs.equipCode ), L10n.getDataCodeName( rhs.equipCode ) );
    }

    /// <summary>
    /// Only the highlight and the tooltip change; the list and its order stay as they are.
    /// </summary>
    void doSelectItem( int index ) {
      for( int i = 0, max = itemIcons.Count; i < max; ++i ) {
        itemIcons[i].select(index == i);
      }
      var itemCode = filterdItemList[index];
      var template = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate( itemCode );
      guiLinker.itemTooltip.displayCatalog(template, _accountEquipCatalogs.ContainsKey(itemCode));
    }

    /// <summary>
    /// Picking the grade already in effect only closes the popup; any other grade rebuilds through
    /// updateCatalog, which also closes it.
    /// </summary>
    void setGradeFilter(ItemGrade.Value grade) {
      if(_filterGrade == grade) {
        guiLinker.filterPopup.SetActive(false);
        return;
      }
      _filterGrade = grade;
      updateCatalog();
    }

    /// <summary>
    /// Re-clicking the current tab does nothing; a new tab triggers a full rebuild that drops the
    /// grade filter and selects the first type.
    /// </summary>
    void changeTab(EquipmentTabType newType) {
      if(_equipType == newType)
        return;

      _equipType = newType;
      updateContents();
    }

    /// <summary>
    /// Lights a tab's badge when any catalog entry in that tab's category has a nonzero hasReward;
    /// entries without a template are skipped.
    /// </summary>
    void updateRewardNewFlagsForTabs() {
      var isNews = new List<bool> { false, false, false, false , };
      foreach (var catalog in _accountEquipCatalogs) {
        var info = catalog.Value;
        var template = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(info.dataCode);
        if (template == null)
          continue;

        if (info.hasReward == 0)
          continue;

        // Each entry sets at most one flag: the first in tab order that is still unset and whose
        // category test passes. The loop stops early once all four flags are set.
        if (false == isNews[0] && template.isMainWeapon) {
          isNews[0] = true;
        } else if (false == isNews[1] && template.isGear) {
          isNews[1] = true;
        } else if (false == isNews[2] && template.isSubWeapon) {
          isNews[2] = true;
        } else if (false == isNews[3] && template.isAccessary) {
          isNews[3] = true;
        }

        if (isNews[0] && isNews[1] && isNews[2] && isNews[3])
          break;
      }

      // newFlags must hold at least four elements.
      for (int i = 0; i < isNews.Count; ++i) {
        if (null != guiLinker.newFlags[i])
          guiLinker.newFlags[i].SetActive(isNews[i]);
      }
    }

    /// <summary>
    /// Adds the type only when the code has an account entry with a nonzero hasReward, and only
    /// once.
    /// </summary>
    void addNewRewardTypeList(EquipType.Value equipType, DataCode.Value equipCode) {
      if (_accountEquipCatalogs.ContainsKey(equipCode) == false || _accountEquipCatalogs[equipCode].hasReward == 0)
        return;
      for (int i = 0; i < _newRewardTypeList.Count; ++i) {
        if (_newRewardTypeList[i] == equipType)
          return;
      }
      _newRewardTypeList.Add(equipType);
    }

    bool hasNewRewardType(EquipType.Value type) {
      for (int i = 0; i < _newRewardTypeList.Count; ++i) {
        if (_newRewardTypeList[i] == type)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Requests the reward for the item at this index. On success it shows a message, updates the
    /// account and refreshes the screen; on failure it passes the result and the retry callback to
    /// requestErrorAction.
    /// </summary>
    void doReceiveRewardItem(int index) {
      var itemCode = filterdItemList[index];
      MonoSingleton<SessionManager>.instance.getEquipmentCatalogReward(Singleton<Account>.instance.id, itemCode, (requestResultCode, result, retryCallback) => {
        if (SessionManager.isOK(requestResultCode)) {
          MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_received_catalog_reward"), ContentHelper.Item.getItemName(itemCode)), null);
          // Runs before updateAfterReward, which reloads the catalog from the account's
          // equipCatalogs.
          Singleton<Account>.instance.updateReceivedCatalogRewerd(itemCode);

          updateAfterReward();
          updateGameInfoPost();

        } else {
          MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
        }
      });
    }

    /// <summary>
    /// Unlike updateContents, keeps selectedType and _filterGrade. It reuses the existing type
    /// icons by index, updating only their badge and highlight, then rebuilds the item grid.
    /// </summary>
    void updateAfterReward() {
      getCatalogData();

      init(L10n.getText("txt_ui_equipment_catalog"), gameObject);
      updateRewardNewFlagsForTabs();

      for (int i = 0; i < _typeList.Count; ++i) {
        var equipType = _typeList[i];
        typeIcons[i].updateContent(equipType, hasNewRewardType(equipType));
        typeIcons[i].select(selectedType == equipType);
      }
      updateIcon();
    }

    /// <summary>
    /// Each tab handler goes through changeTab.
    /// </summary>
    public void gevWeaponTab() {
      changeTab( EquipmentTabType.Weapon );
    }

    public void gevArmorTab() {
      changeTab( EquipmentTabType.Armor );
    }

    public void gevSubWeaponTab() {
      changeTab( EquipmentTabType.SubWeapon );
    }

    public void gevAccessoriesTab() {
      changeTab( EquipmentTabType.Accessories );
    }

    public void gevOpenFilterPopup() {
      guiLinker.filterPopup.SetActive( !guiLinker.filterPopup.activeSelf );
    }

    /// <summary>
    /// Invalid clears the grade filter, so every grade is shown.
    /// </summary>
    public void gevFilterTotal() {
      setGradeFilter( ItemGrade.Value.Invalid );
    }

    public void gevFilterNormal() {
      setGradeFilter( ItemGrade.Value.Normal );
    }

    public void gevFilterMasterpiece() {
      setGradeFilter( ItemGrade.Value.Masterpiece );
    }

    public void gevFilterArtifact() {
      setGradeFilter( ItemGrade.Value.Artifact );
    }

    public void gevFilterLegend() {
      setGradeFilter( ItemGrade.Value.Legend );
    }
  }
}
