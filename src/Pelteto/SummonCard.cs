/*
 * Runs one card of the summon presentation. update takes the summoned NPC code. When an NPC
 * template exists, it builds the avatar card on the stand and adds that supporter to the account.
 * It then uses the grade to pick the card back, the grade glow object and the handler stored in
 * animationEvent. flip plays the flip animation. setLastCard, called after update, swaps in a
 * last-card handler for Artifact, Legend and Mythic grades. closeCard hides the stand and the
 * summon effect objects.
 */
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// 소환 연출에 쓰이는 카드에 대한 Class
/// </summary>
public class SummonCard : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------------
    // Inspector members.      
    //---------------------------------------------------------------------------------------------------
    [SerializeField]
    private Transform avatarCardStand;                  // 아바타 카드 생성 Anchor.
    [SerializeField]
    private new Animation animation;                    // 뒤집기 연출.
    [SerializeField]
    private UISprite cardBack = null;                   // 카드 뒷면.

    [SerializeField]
    private GameObject mythicCardEffect = null;         // 소환 연출( 신화 카드 )
    [SerializeField]
    private GameObject legendCardEffect = null;         // 소환 연출( 레전드 카드 )
    [SerializeField]
    private GameObject artifactCardEffect = null;       // 소환 연출( 유물 카드 )

    [SerializeField]
    private GuiAnimationEventHandler animationEvent = null;

    [SerializeField]
    private GameObject normalEffect = null;         // 소환 연출( 카드 )
    [SerializeField]
    private GameObject premiumEffect = null;        // 소환 연출( 프리미엄 카드 )
    [SerializeField]
    private GameObject mythicEffect = null;         // 소환 연출( 신화 카드 )

    [SerializeField]
    private GameObject lastCardNormalEffect = null;
    [SerializeField]
    private GameObject lastCardSuperPremiumEffect = null;

    private GameObject _avatarCardObject;
    private AvatarCard _avatarCard;
    private ItemGrade.Value _grade;
    
    /// <summary>
    /// Reads _grade from the last update, so update must run first. Normal and Masterpiece cards
    /// keep the handler update gave them, which shows nothing.
    /// </summary>
    public void setLastCard()
    {
        switch( _grade )
        {
        case ItemGrade.Value.Artifact:

            animationEvent.animationEvent = showLastCardNormalEffect;

            break;

        case ItemGrade.Value.Legend:

            animationEvent.animationEvent = showLastCardSuperPremiumEffect;

            break;

        case ItemGrade.Value.Mythic:

            animationEvent.animationEvent = showLastCardMythicEffect;

            break;
        }
    }

    /// <summary>
    /// The three grade glow objects set in update are left as they are here; the next update sets
    /// them again for its card.
    /// </summary>
    public void closeCard()
    {
        avatarCardStand.gameObject.SetActive(false);

        normalEffect.SetActive(false);
        premiumEffect.SetActive(false);
        mythicEffect.SetActive(false);

        lastCardNormalEffect.SetActive(false);
        lastCardSuperPremiumEffect.SetActive(false);
    }
    
    /// <summary>
    /// 아아템 코드로 정보 갱신.
    /// </summary>
    /// <param name="itemCode"></param>
    public void update( DataCode.Value itemCode )
    {
        // An unknown code builds no card and adds no supporter, but the grade visuals below are
        // still set.
        NpcTemplate npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(itemCode);

        if (npcTemplate != null)
        {
            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCard", avatarCardStand);
            
            _avatarCard.updateSupporterContents(npcTemplate, null, true, true);
            Singleton<Account>.instance.addSupporter( itemCode );
        }
        
        _grade = NpcCode.getNpcGrade( itemCode );
        cardBack.spriteName = NpcCode.getCardNameGrade( _grade );
        
        // For Artifact, Legend and Mythic exactly one glow object is active, and Normal and
        // Masterpiece turn all three off. Any other grade leaves the glows and the handler from
        // the previous card.
        switch( _grade )
        {
        case ItemGrade.Value.Normal:
        case ItemGrade.Value.Masterpiece:
            mythicCardEffect.SetActive( false );
            legendCardEffect.SetActive( false );
            artifactCardEffect.SetActive( false );

            animationEvent.animationEvent = showNormalEffect;
            break;

        case ItemGrade.Value.Artifact:
            mythicCardEffect.SetActive( false );
            legendCardEffect.SetActive( false );
            artifactCardEffect.SetActive( true );

            animationEvent.animationEvent = showPremiumEffect;
            break;

        case ItemGrade.Value.Legend:
            mythicCardEffect.SetActive( false );
            legendCardEffect.SetActive( true );
            artifactCardEffect.SetActive( false );

            animationEvent.animationEvent = showCardSuperPremiumEffect;
            break;

        case ItemGrade.Value.Mythic:
            mythicCardEffect.SetActive( true );
            legendCardEffect.SetActive( false );
            artifactCardEffect.SetActive( false );

            animationEvent.animationEvent = showCardMythicEffect;
            break;
        }
    }
    
    /// <summary>
    /// 카드 뒤집기 연출.
    /// </summary>
    public void flip()
    {
        // Plays the default clip of the Animation component.
        this.animation.Play();
    }
    #region AnimaitonEvent.

    private void showNormalEffect()
    {
    }

    private void showPremiumEffect()
    {
        premiumEffect.SetActive(true);

        // Each effect handler calls stop and then play for the same clip; the grade 4 clip serves
        // Artifact cards and the grade 5 clip serves Legend and Mythic cards.
        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade4_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade4_001");
    }

    /// <summary>
    /// Legend cards switch on the last-card super premium object even when they are not last. The
    /// last-card handler also switches on the normal last-card effect.
    /// </summary>
    private void showCardSuperPremiumEffect()
    {
        lastCardSuperPremiumEffect.SetActive(true);

        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade5_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade5_001");
    }

    private void showCardMythicEffect()
    {
        mythicEffect.SetActive(true);

        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade5_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade5_001");
    }

    private void showLastCardNormalEffect()
    {
        lastCardNormalEffect.SetActive(true);

        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade4_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade4_001");
    }

    private void showLastCardSuperPremiumEffect()
    {
        lastCardNormalEffect.SetActive(true);
        lastCardSuperPremiumEffect.SetActive(true);

        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade5_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade5_001");
    }

    /// <summary>
    /// The last Mythic card shows the mythic effect together with the normal last-card effect.
    /// </summary>
    private void showLastCardMythicEffect()
    {
        lastCardNormalEffect.SetActive(true);
        mythicEffect.SetActive(true);

        MonoSingleton<AudioManager>.instance.stopEffectSound("UI_Card_Grade5_001");
        MonoSingleton<AudioManager>.instance.playEffectSound("UI_Card_Grade5_001");
    }
    #endregion
}
}
