/*
 * Shows the members of one raid party as avatar cards in fixed slots and edits that party through
 * SupporterManager. setGroup and resetParty both lead into updateContents, which also makes the
 * shown party the selected raid party, so switching party tabs changes the selection. A supporter
 * passed to ready is held in _registSupporter until a member is set or released, and is passed
 * along again when the panel is re-enabled or a party tab is pressed.
 */
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	public class DialogRaidParty : MonoBehaviour
	{
		[SerializeField]
		Transform[] transformAvatarCard;
		GameObject[] _avatarCardObject;
		AvatarCard[] _avatarCard;
        
		public delegate void dChangeSelectMode();
		public dChangeSelectMode selectFromList;
		public dChangeSelectMode showDetailView;

		public delegate void dOpenDetailView( DataCode.Value supporterCode );
		public dOpenDetailView openDetailView;

		private DataCode.Value _registSupporter = DataCode.Value.Invalid;

		private PartyType _currentParty;

		public void OnEnable()
		{
			setGroup(SupporterManager.instance.selectedRaidPartyType, _registSupporter);
		}
		
		public void ready( DataCode.Value supporterCode )
		{
			// The code is stored even when it is invalid; only a valid code triggers an immediate
			// redraw of the current party.
			_registSupporter = supporterCode;
			
			if( DataCode.isValid( supporterCode ) == false ) return;

			setGroup( _currentParty, _registSupporter );
		}

		public void setGroup( PartyType party , DataCode.Value npcCode = 0 )
		{
			_currentParty = party;
			
			updateContents( _currentParty );
		}
		
		public void resetParty()
		{
			updateContents( _currentParty );
		}

		void updateContents( PartyType party )
		{
			var supporterMgr = SupporterManager.instance;

			var raidParty = supporterMgr.getRaidParty( party );

			// Viewing a party also selects it as the active raid party in SupporterManager.
			supporterMgr.selectRaidParty( party, null, "Raid Party" );

			var supporters = raidParty.getMembers();
			
			// The card arrays are created once, sized to the number of slot transforms set in the
			// inspector; members are placed by the same index, so a party must not have more
			// members than slots.
			if( null == _avatarCard )
			{
				int count = transformAvatarCard.Length;
				
				_avatarCardObject = new GameObject[ count ];
				_avatarCard = new AvatarCard[ count ];
			}
			
			for (int i = 0; i < supporters.Length; i++)
			{
				var sp = supporters[i];

				// An empty member slot hides its whole slot transform; a filled one shows a card
				// created from the AvatarCard resource under that slot.
				transformAvatarCard[i].gameObject.SetActive( sp != null );
				if( sp == null ) continue;
				
				_avatarCard[i] = GUIObject.activate<AvatarCard>( ref _avatarCardObject[i], "AvatarCard", transformAvatarCard[i] );
				_avatarCard[i].updateSupporterContents( sp.npcTemplate, sp, true );
			}
		}

		bool isVaildPosition( PartyType party, int slotIndex, DataCode.Value value )
		{
			// Returns true when the slot is empty or holds a supporter other than value; for
			// example, placing the supporter already in that slot gives false.
			Supporter member = SupporterManager.instance.getRaidParty( party ).getMembers()[ slotIndex ];

			return member == null || value != member.dataCode;
		}

		public void setPartyMember( PartyType party, int memberIndex, DataCode.Value npcCode )
		{
			// An invalid code leaves the party unchanged, but the sound, the redraw and the
			// clearing of the pending supporter still happen.
			if ( DataCode.isValid( npcCode ) )
			{
				RaidParty raidParty = SupporterManager.instance.getRaidParty( party );

				raidParty.setMember( memberIndex, npcCode );
			}
			
			MonoSingleton<AudioManager>.instance.playEffectSound( "UI_Equip_001" );

			updateContents( party );
			_registSupporter = DataCode.Value.Invalid;
		}


		public void releasePartyMember( PartyType party, int memberIndex, DataCode.Value npcCode )
		{
			if ( DataCode.isValid( npcCode ) )
			{
				RaidParty raidParty = SupporterManager.instance.getRaidParty( party );
				raidParty.removeMember( npcCode );
			}
		
			
			MonoSingleton<AudioManager>.instance.playEffectSound( "UI_Take Off_001" );

			updateContents( party );
			_registSupporter = DataCode.Value.Invalid;
		}

		#region GUI Link Event

		public void gevPartyGroup1()
		{
			setGroup( PartyType.RaidParty1, _registSupporter );
		}
		
		public void gevPartyGroup2()
		{
			setGroup( PartyType.RaidParty2, _registSupporter );
		}

		#endregion

	}
}
