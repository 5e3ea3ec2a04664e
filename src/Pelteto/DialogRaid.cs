/*
 * Drives the raid selection dialog: on each activation it loads every raid template, builds one
 * stage button per template, and fills a board with the selected raid's details, ticket count and
 * auto-skill toggle. Stage button clicks come back through gevSelectRaidButton, which moves
 * selectedIndex and redraws the board. Entering a raid goes through gevEnter, which stores the
 * raid code on GameManager and then hands tryRaidStart to the full-inventory check. Online play
 * requests the start from the server; offline play starts the raid's first scene directly.
 */
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;


namespace Pelteto
{
	/// <summary>
	/// Serializable so Unity can store this struct as a field of DialogRaid and its UI references
	/// can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public struct GUIRaid
	{
		public GridController stageBtnGridCtrl;
		public UILabel raidTitle;
		public UILabel recommandLevel;
		public UILabel raidTicket;
		public UITexture raidImage;
		public UILabel monsterName;
		public GameObject descRoot;
		public UILabel desc;
		public UIToggle descToggle;
		public UIButton autoSkillButton;
		public UILabel autoSkillCost;

		/// <summary>
		/// The UIToggle is looked up on the auto-skill button on every access, so that button's
		/// GameObject must carry a UIToggle.
		/// </summary>
		public UIToggle autoSkillToggle
		{
			get{ return autoSkillButton.GetComponent<UIToggle>(); }
		}

		public UISprite useRaidTicketIcon;
		public UILabel useRaidTicketCost;
		public GameObject prefabConsumableItemsPopup;
	}

	public class DialogRaid : DialogBase
	{
		public DialogRaidParty dialogRaidParty;
		public GUIRaid guiLinker;

		private List< RaidTemplate > raidTemplateList;
		/// <summary>
		/// A value of -1 means no raid is selected; otherwise it indexes raidTemplateList.
		/// </summary>
		int selectedIndex = -1;
		/// <summary>
		/// Kept index-for-index with raidTemplateList by setRaidButtons, which gevSelectRaidButton
		/// relies on.
		/// </summary>
		List< RaidStageButtonItem > raidButtons = new List<RaidStageButtonItem>();
		int possessTicketCount = 0;


		public delegate void dClickRaidParty( bool setRaidParty );
		public dClickRaidParty eventClicked;
		
		/// <summary>
		/// Set from SupporterManager in updateContents, changed by the party group handlers, and
		/// passed to selectRaidParty when the raid starts.
		/// </summary>
		private PartyType _currentParty;

		private GameObject shopConsumableItemsPopupObject;
		private ShopConsumableItemsPopup shopConsumableItemsPopup;

		public override void onActivateDialogMenu ()
		{
			base.onActivateDialogMenu ();

			init( L10n.getText( "txt_ui_raid" ), this.gameObject );
			
			// Read before updateBoard runs, so the ticket check in gevEnter sees the count current
			// at activation.
			possessTicketCount = (int) Account.instance.raidTicket;
			
			// White serves as the not-yet-captured marker, so the label's own colour is recorded
			// before updateRaidTicketCount can turn it red.
			if( Color.white == defaultRaidTicketTextColor )
			{
				defaultRaidTicketTextColor = guiLinker.raidTicket.color;
			}
			
			// Every activation resets the selection to the first template before the buttons are
			// built, so the first raid starts highlighted.
			initRaidTableInfo();
			setRaidButtons();
			updateContents();
		}

		public override void revertPartyInfo ()
		{
			base.revertPartyInfo ();
			// Brings the party widget back in line after the base class restores the party data.
			dialogRaidParty.resetParty();
		}

		private void initRaidTableInfo()
		{
			raidTemplateList = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getAll();
			
			if( null == raidTemplateList || 0 >= raidTemplateList.Count ) selectedIndex = -1;
			else selectedIndex = 0;
		}

		void setRaidButtons()
		{
			if( null == raidTemplateList ||  0 >= raidTemplateList.Count ) return;

			raidButtons.Clear();
			guiLinker.stageBtnGridCtrl.removeAllItem();

			for( int i = 0; i < raidTemplateList.Count; ++i )
			{
				// Buttons are added on each activation, after raidButtons and the grid are
				// cleared.
				GameObject go = guiLinker.stageBtnGridCtrl.addItem();

				RaidStageButtonItem stageButton = go.GetComponent< RaidStageButtonItem >();
				
				// The third argument marks only the button whose index matches selectedIndex.
				stageButton.update (i, raidTemplateList [i] , i == selectedIndex );
				
				stageButton.raidButtonSelected += gevSelectRaidButton;

				raidButtons.Add( stageButton );
			}

			guiLinker.stageBtnGridCtrl.reposition();
		}


		void updateContents()
		{
			base.uiUpdate();

			// Restores whichever raid party the supporter manager last had selected.
			_currentParty = SupporterManager.instance.selectedRaidPartyType;

			dialogRaidParty.setGroup( _currentParty );

			updateBoard();
			updateAutoSkill();
		}


		#region _crop_raid

		void updateBoard()
		{
			// The check guards against no selection (-1) and an index past the end.
			if( null == raidTemplateList || selectedIndex < 0 || selectedIndex >= raidTemplateList.Count ) return;

			var raidCode = raidTemplateList[ selectedIndex ].raidCode;

			var raidTemplate	= BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getTemplate( raidCode );

			// The boss name comes from the raid's first scene only.
			var sceneCode = raidTemplate.sceneCodeList[ 0 ];
			var sceneTemplate	= BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate( sceneCode );
			if ( null == raidTemplate || null == sceneTemplate) return;

			guiLinker.raidTitle.text			= L10n.getDataCodeName( raidCode );
			guiLinker.recommandLevel.text		= raidTemplate.level_recommand.ToString();
			guiLinker.raidImage.mainTexture		= ResourceManager.instance.loadRaidTexture( raidTemplate.bg_texture );
			guiLinker.monsterName.text			= L10n.getDataCodeName( sceneTemplate.bossNpcCode );
			guiLinker.desc.text					= L10n.getDataCodeDesc( raidCode );

			// The description panel is collapsed on every board refresh, so it stays closed after
			// the raid changes.
			guiLinker.descToggle.value = false;
			guiLinker.descRoot.SetActive( guiLinker.descToggle.value );

			guiLinker.useRaidTicketCost.text	= raidTemplate.ticketCount.ToString();

			updateRaidTicketCount();
		}

		void updateRaidTicketCount()
		{
			possessTicketCount = (int) Account.instance.raidTicket;
			guiLinker.raidTicket.text = possessTicketCount.ToString();
			// For example, 0 tickets shows the count in red, while 3 tickets restores the captured
			// default colour.
			guiLinker.raidTicket.color = 0 >= possessTicketCount ? Color.red : defaultRaidTicketTextColor;
		}
		
		void updateAutoSkill()
		{
			uint autoSkillCost = PropertyTable.autoSkillCost;
			guiLinker.autoSkillCost.text = autoSkillCost.ToString();
			
			// For example, with a saved Raid preference on but too little gold for the cost, the
			// toggle is shown off.
			var flag = isUseAutoSkill( AutoValueType.Raid ) && enoughGold( autoSkillCost );
			
			guiLinker.autoSkillToggle.Set(flag);
		}

		Color defaultRaidTicketTextColor = Color.white;

		/// <summary>
		/// Runs as the callback of checkFullInvenAndRun; the offline branch reads raidTableCode,
		/// which gevEnter sets just before.
		/// </summary>
		void tryRaidStart()
		{
			// 파티 선택 필요함
			SupporterManager.instance.selectRaidParty( _currentParty, null, "Raid" );

			bool useAutoSkill = guiLinker.autoSkillToggle.value;
			// Stored on GameManager before either start path, and the offline path passes this
			// stored value to playGame.
			MonoSingleton<GameManager>.instance.raidUseAutoSkill = useAutoSkill;
			
			setAutoSkill( AutoValueType.Raid, useAutoSkill );

			if( MonoSingleton<GameManager>.instance.isOnline )
			{
				MonoSingleton<GameManager>.instance.reqStartRaid();
			}
			else
			{
				var template = BaseDataTable<RaidTable, RaidTemplate, DataCode.Value>.instance.getTemplate( MonoSingleton<GameManager>.instance.raidTableCode );

				MonoSingleton<GameManager>.instance.playGame( template.sceneCodeList[ 0 ], MonoSingleton<GameManager>.instance.raidUseAutoSkill, TeamType.none );
			}
		}

	


		#endregion

		#region GUI Link Events

		public void gevEnter()
		{
			if( MonoSingleton<DialogMenuManager>.hasInstance() == false ) return;
			
			RaidTemplate raidTemplate = null;

			// Cleared first, so every early return below leaves no stale raid code behind.
			MonoSingleton<GameManager>.instance.raidTableCode = DataCode.Value.Invalid;

			if( null == raidTemplateList || selectedIndex < 0 || selectedIndex >= raidTemplateList.Count ) return;
			
			raidTemplate = raidTemplateList[ selectedIndex ];
			if( null == raidTemplate ) return;
			
			var mode = raidTemplate.raidCode;
			if ( DataCode.Value.Invalid == mode ) return;
			
			// raidTicket 갯수 체크
			if( raidTemplate.ticketCount > possessTicketCount && MonoSingleton<GameManager>.instance.isOnline )
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo( L10n.getText( "txt_msg_not_enough_raid_ticket" ),(action) => { 
						if( action == MessageBoxAction.Yes )
						{
							MonoSingleton<DialogMenuManager>.instance.openShopMenu( ShopCategory.Item );
						}
					} );
				
				return;
			}
			
			// Must be set before checkFullInvenAndRun, because tryRaidStart reads it on the
			// offline path.
			MonoSingleton<GameManager>.instance.raidTableCode = mode;
			
			MonoSingleton<GameManager>.instance.checkFullInvenAndRun( tryRaidStart );
		}

		public void gevExplain()
		{
			guiLinker.descRoot.SetActive( guiLinker.descToggle.value );
		}
		
		public void gevAutoSkill()
		{
			// Only switching the toggle on is checked; if gold falls short, the toggle is turned
			// back off once the message box callback runs.
			if( guiLinker.autoSkillToggle.value )
			{
				if( !enoughGold( PropertyTable.autoSkillCost ) )
				{
					MonoSingleton< CommonMessageBox >.instance.showOk( L10n.getText( "txt_msg_not_enough_gold" ), _ =>
					{
						guiLinker.autoSkillToggle.Set( false );
					} );
				}
			}
		}

		public void gevPartyGroup1()
		{
			_currentParty = PartyType.RaidParty1;
			dialogRaidParty.setGroup( _currentParty );
		}

		public void gevPartyGroup2()
		{
			_currentParty = PartyType.RaidParty2;
			dialogRaidParty.setGroup( _currentParty );
		}
		
		public void gevPartyGroup3()
		{
		}
		
		public void gevSetRaidParty()
		{
			if( MonoSingleton<DialogMenuManager>.hasInstance() == false ) return;
			
			// Opens the supporter menu for the manager's selected raid party type, not for
			// _currentParty.
			MonoSingleton<DialogMenuManager>.instance.openSupporter( SupporterManager.instance.selectedRaidPartyType );
		}
		
		public void gevSelectRaidButton( DataCode.Value raidCode )
		{
			// Every button is set on or off by comparing its template's raid code, so exactly the
			// matching raid ends up toggled.
			if( null == raidTemplateList || 0 >= raidTemplateList.Count ) return;

			int raidIndex = -1;
			

			for( int i = 0; i < raidTemplateList.Count; ++i )
			{
				if( raidTemplateList[ i ].raidCode != raidCode )
				{
					raidButtons[ i ].setToggle(false);
				}
				else
				{
					raidButtons[ i ].setToggle(true);
					raidIndex = i;
				}
			}

			// An unknown code, or the raid already selected, leaves the board as it is.
			if( raidIndex == -1 || raidIndex == selectedIndex ) return;
				
			selectedIndex = raidIndex;
			
			updateBoard();
		}
		
		/// <summary>
		/// 레이드 입장권 구매.
		/// </summary>
		public void gevAddRaidTicket()
		{
			var ticketTemplate = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate( PropertyTable.raidTicketCode );
			// When the account already holds the template's maximum stack, a message is shown and
			// no purchase popup opens.
			if( ticketTemplate.entry.max_stack_count <= Account.instance.raidTicket )
			{
				CommonMessageBox.instance.showOk( L10n.getText( "txt_mxg_cant_buy_have_full" ), null );
				return;
			}
			
			// The popup's object field is passed by ref to activate, with the stored prefab as its
			// source.
			shopConsumableItemsPopup = activate<ShopConsumableItemsPopup>( ref this.shopConsumableItemsPopupObject, this.guiLinker.prefabConsumableItemsPopup, transform );
            shopConsumableItemsPopup.gameObject.SetActive( true );
            // Passes a quantity of 1 for raid tickets, with updateRaidTicketCount as the callback,
            // so the ticket label can be refreshed after a purchase.
            shopConsumableItemsPopup.update( ConsumableItemType.Value.RaidTicket, 1, updateRaidTicketCount );
            
		}

		public void gevHelpTutorial_Raid()
		{
			openHelpPage( TutorialCategory.raid, 0 );
		}
		#endregion

	}
}
