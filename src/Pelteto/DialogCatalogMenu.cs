/*
 * Catalog hub dialog. On activation it sets its title, refreshes the shared UI and requests
 * catalog data; in that callback it turns on the new markers for equipment and supporter catalogs
 * that hold an unclaimed reward. Its buttons open the supporter, equipment or prefix catalog
 * through DialogMenuManager.
 */
namespace Pelteto
{
	public class DialogCatalogMenu : DialogBase
	{
		[UnityEngine.SerializeField]
		UnityEngine.GameObject equipNew;
		[UnityEngine.SerializeField]
		UnityEngine.GameObject supporterNew;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();

			init( L10n.getText( "txt_ui_catalog" ), this.gameObject );

			base.uiUpdate();

			Singleton<Account>.instance.reqCatalogData(() =>
			{
				equipNew.SetActive(hasEquipCatalogReward());
				supporterNew.SetActive(hasSupporterCatalogReward());
			});
		}

		/// <summary>
		/// True as soon as any equipment catalog entry has a nonzero hasReward.
		/// </summary>
		public bool hasEquipCatalogReward()
		{
			foreach (var data in Singleton<Account>.instance.equipCatalogs)
			{
				if (data.Value.hasReward != 0)
					return true;
			}
			return false;
		}

		public bool hasSupporterCatalogReward()
		{
			foreach (var data in Singleton<Account>.instance.supporterCatalogs)
			{
				if (data.Value.hasReward != 0)
					return true;
			}
			return false;
		}
		
		public void gevSupporterCatalog()
		{
			// Without a DialogMenuManager instance, the press does nothing.
			if ( !DialogMenuManager.hasInstance() )
				return;

            DialogMenuManager.instance.openSuppoterCatalog();
		}


		public void gevWeaponCatalog()
		{
			if (!DialogMenuManager.hasInstance())
				return;

			DialogMenuManager.instance.openEquipmentCatalog();
		}

		public void gevPrefixCatalog()
		{
			if (!DialogMenuManager.hasInstance())
				return;

			DialogMenuManager.instance.openPrefixCatalog();
		}
	}
}
