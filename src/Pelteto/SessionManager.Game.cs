/*
 * Builds the game-server calls of the partial SessionManager. Each method formats a URL from
 * Url.getGameServerUrl() and path segments, usually with the account id first. It may fill the
 * shared _formFields buffer, then passes url, fields and the typed callback to RequestGet,
 * RequestPut, RequestPost or RequestDelete. Methods that send fields clear _formFields first,
 * because one buffer is reused by every call; methods that pass null leave it untouched. Codes go
 * out as numbers, bools as "1"/"0", and lists as repeated "name[]" keys or JSON text. The final
 * bool is the UI-lock flag, named shouldLockUI where callers may choose it.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
    public partial class SessionManager
    {
        /// <summary>
        /// The PUT targets the requester's entry under the caller's friends, so targetId is the
        /// account that sent the request. rejectFriendRequest uses the same path with /reject.
        /// </summary>
        public void acceptFriendRequest( AccountId accountId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}/accept", Url.getGameServerUrl (), accountId, targetId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Accepts targetId's pending application to guildId. Unlike most guild actions here, the
        /// callback receives a GuildMemberInfo instead of a PublicResult.
        /// </summary>
        public void acceptGuild( AccountId accountId, int guildId, AccountId targetId, Action<RequestResultCode, GuildMemberInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/applies/{3}/accept", Url.getGameServerUrl (), accountId, guildId, targetId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The relationship code is cast to uint, so the path carries its numeric value.
        /// getRelationship reads the whole list from the parent path.
        /// </summary>
        public void activateRelationship( AccountId accountId, DataCode.Value relationshipCode, Action<RequestResultCode, Relationship, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/relationships/{2}", Url.getGameServerUrl (), accountId, (uint)relationshipCode);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// POST on the guild's apply path with no body: the guild id in the URL is the only input
        /// besides the account.
        /// </summary>
        public void applyGuild( AccountId accountId, int guildId, Action<RequestResultCode, ApplyResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/apply", Url.getGameServerUrl (), accountId, guildId);
            RequestPost (url, null, callback, true);
        }

        /// <summary>
        /// Body-less PUT on the guild's attendance path; the callback gets only a PublicResult.
        /// </summary>
        public void attendanceGuild( AccountId accountId, int guildId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/attendance", Url.getGameServerUrl (), accountId, guildId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// DELETE on guilds/{guild}/members/{target}; leaveGuild uses the same path shape with the
        /// caller's own id as the member.
        /// </summary>
        public void banishGuild( AccountId accountId, int guildId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/members/{3}", Url.getGameServerUrl (), accountId, guildId, targetId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// Same fishing path that startFishing POSTs to; this PUT adds only the chance flag,
        /// encoded as "1" or "0".
        /// </summary>
        public void catchFish( AccountId accountId, bool chance, Action<RequestResultCode, Fish, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("chance", chance ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/fishing", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Account-wide purchase, unlike buyItem and buyEquipment, which are scoped under an avatar
        /// path. Payment method and cost go out as numeric strings.
        /// </summary>
        public void buyCoupon( AccountId accountId, DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost, Action<RequestResultCode, ShopItemResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_item_code", ((uint)shopItemCode).ToString()));
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("cost", cost.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/shop/coupons", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Sends buyItem's fields plus the equipment level. The level is a ushort, so only 0 to
        /// 65535 can be requested.
        /// </summary>
        public void buyEquipment( AccountId accountId, AvatarId avatarId, DataCode.Value shopItemCode, PaymentMethod paymentMethod, ushort level, uint cost, Action<RequestResultCode, ShopItemResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_item_code", ((uint)shopItemCode).ToString()));
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("level", level.ToString()));
            _formFields.Add (new KeyValue ("cost", cost.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/shop/equipments", Url.getGameServerUrl (), accountId, avatarId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Only the guild shop code goes in the body. Unlike the general shop calls, no payment
        /// type or cost is sent.
        /// </summary>
        public void buyGuildShopItem( AccountId accountId, int guildId, DataCode.Value guildShopCode, Action<RequestResultCode, GuildShopBuyResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("guild_shop_code", ((uint)guildShopCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/shop", Url.getGameServerUrl (), accountId, guildId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Bought at account level, with no guild id in the path; the payment method is the only
        /// field.
        /// </summary>
        public void buyGuildTotalWarTicket( AccountId accountId, PaymentMethod paymentMethod, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/ticket", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same three fields as buyCoupon, but the path sits under the avatar, so the purchase is
        /// tied to that avatar.
        /// </summary>
        public void buyItem( AccountId accountId, AvatarId avatarId, DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost, Action<RequestResultCode, ShopItemResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_item_code", ((uint)shopItemCode).ToString()));
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("cost", cost.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/shop/items", Url.getGameServerUrl (), accountId, avatarId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Group and item codes arrive as plain ints rather than DataCode values, so they are
        /// written without a cast.
        /// </summary>
        public void buySeasonEventShopItem( AccountId accountId, int shopGroupCode, int shopItemCode, Action<RequestResultCode, SeasonEventShopBuyResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_group_code", shopGroupCode.ToString()));
            _formFields.Add (new KeyValue ("shop_item_code", shopItemCode.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/season_event/shop", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Uses the key item_code rather than shop_item_code, and adds group_code and type to the
        /// level, payment and cost that buyEquipment also sends.
        /// </summary>
        public void buySelectionEquipment( AccountId accountId, AvatarId avatarId, DataCode.Value itemCode, PaymentMethod paymentMethod, ushort level, uint cost, int groupCode, int type, Action<RequestResultCode, ShopItemResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("item_code", ((uint)itemCode).ToString()));
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("level", level.ToString()));
            _formFields.Add (new KeyValue ("cost", cost.ToString()));
            _formFields.Add (new KeyValue ("group_code", groupCode.ToString()));
            _formFields.Add (new KeyValue ("type", type.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/shop/selection_equipments", Url.getGameServerUrl (), accountId, avatarId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The code travels under the key shop_code; the uint cast gives its numeric form.
        /// </summary>
        public void buyTotalwarShopItem( AccountId accountId, DataCode.Value totalwarShopCode, Action<RequestResultCode, TotalwarShopBuyResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_code", ((uint)totalwarShopCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/shop", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// applyType is a raw byte sent as given, so any value from 0 to 255 reaches the server
        /// unmapped.
        /// </summary>
        public void changeApplyType( AccountId accountId, int guildId, byte applyType, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("apply_type", applyType.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/apply_type", Url.getGameServerUrl (), accountId, guildId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The emblem text is sent unchanged; makeGuild sends the same emblem key when the guild is
        /// first created.
        /// </summary>
        public void changeEmblem( AccountId accountId, int guildId, string emblem, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("emblem", emblem));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/emblem", Url.getGameServerUrl (), accountId, guildId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same inputs and result type as metastasizeExp; only the last path segment differs,
        /// change instead of metastasize.
        /// </summary>
        public void changeExp( AccountId accountId, PaymentMethod paymentMethod, int supporterId1, int supporterId2, Action<RequestResultCode, MetastasizeResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("supporter_id1", supporterId1.ToString()));
            _formFields.Add (new KeyValue ("supporter_id2", supporterId2.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/exp/change", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// One text field on a guild sub-resource, the same PUT pattern as changeNotice and
        /// changeEmblem.
        /// </summary>
        public void changeIntroduction( AccountId accountId, int guildId, string introduction, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("introduction", introduction));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/introduction", Url.getGameServerUrl (), accountId, guildId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The notice text goes in a single field; the guild is chosen by the path, not the body.
        /// </summary>
        public void changeNotice( AccountId accountId, int guildId, string notice, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("notice", notice));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/notice", Url.getGameServerUrl (), accountId, guildId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The category goes into the path as its int value, while order type and step go in the
        /// body. Step is a uint, so it cannot be negative.
        /// </summary>
        public void clearTutorial( AccountId accountId, Pelteto.Protocol.TutorialCategory category, TutorialOrderType orderType, uint step, Action<RequestResultCode, TutorialEndCategoryResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("order_type", ((int)orderType).ToString()));
            _formFields.Add (new KeyValue ("step", step.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/tutorials/{2}/clear", Url.getGameServerUrl (), accountId, (int)category);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The base pet is the path resource and the material pet is named in the body. Both skill
        /// codes and the grade travel as numeric strings.
        /// </summary>
        public void combineSkillPet( AccountId accountId, PetId basePetId, PetId materialPetId, uint originalSkill, uint appendedSkill, byte grade, Action<RequestResultCode, CombineSkillPetResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("material_pet_id", materialPetId.ToString()));
            _formFields.Add (new KeyValue ("original_skill", originalSkill.ToString()));
            _formFields.Add (new KeyValue ("appended_skill", appendedSkill.ToString()));
            _formFields.Add (new KeyValue ("grade", grade.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/combine_skill", Url.getGameServerUrl (), accountId, basePetId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Two items are described by parallel keys ending in 1 and 2, so swapping the argument
        /// groups swaps which item is sent as first.
        /// </summary>
        public void composeEquipment( AccountId accountId, ItemId firstItemId, DataCode.Value firstItemCode, int firstLevel, ItemId secondItemId, DataCode.Value secondItemCode, int secondLevel, Action<RequestResultCode, ComposeEquipmentResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("item_id1", firstItemId.ToString()));
            _formFields.Add (new KeyValue ("item_code1", ((uint)firstItemCode).ToString()));
            _formFields.Add (new KeyValue ("level1", firstLevel.ToString()));
            _formFields.Add (new KeyValue ("item_id2", secondItemId.ToString()));
            _formFields.Add (new KeyValue ("item_code2", ((uint)secondItemCode).ToString()));
            _formFields.Add (new KeyValue ("level2", secondLevel.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/compose", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Hands mastership to targetId by a body-less PUT on guilds/{guild}/master/{target}.
        /// </summary>
        public void delegateMaster( AccountId accountId, int guildId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/master/{3}", Url.getGameServerUrl (), accountId, guildId, targetId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The target is in the path and appoint in the body as an int. Its meaning is not
        /// interpreted here.
        /// </summary>
        public void delegateSubMaster( AccountId accountId, int guildId, AccountId targetId, int appoint, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("appoint", appoint.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/sub_master/{3}", Url.getGameServerUrl (), accountId, guildId, targetId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// DELETE on the same friends/{id} path that requestFriend POSTs to, so only the verb tells
        /// adding from removing.
        /// </summary>
        public void deleteFriend( AccountId accountId, AccountId friendId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}", Url.getGameServerUrl (), accountId, friendId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// DELETE on the guild resource itself. Nothing here asks for confirmation, so any prompt
        /// must come before this call.
        /// </summary>
        public void disbandGuild( AccountId accountId, int guildId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}", Url.getGameServerUrl (), accountId, guildId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// Body-less PUT on the avatar's tutorial/end path that returns a StageClearResult;
        /// skipTutorial uses the sibling skip path and gets a PublicResult.
        /// </summary>
        public void endTutorial( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, StageClearResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/tutorial/end", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The whole list is serialised by JsonUtil.toJson into one equips field instead of
        /// repeated keys, so every entry travels in one value.
        /// </summary>
        public void equip( AccountId accountId, AvatarId avatarId, List<EquipInfo> equips, Action<RequestResultCode, EquipResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("equips", JsonUtil.toJson(equips)));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/equipments", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same JSON body as equip, but aimed at a supporter by code. getOtherUserSupporterEquips
        /// reads this path shape with GET.
        /// </summary>
        public void equipSupporter( AccountId accountId, int supporterCode, List<EquipInfo> equips, Action<RequestResultCode, EquipResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("equips", JsonUtil.toJson(equips)));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/equipments", Url.getGameServerUrl (), accountId, supporterCode);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Only the grade is sent; the pet to evolve is chosen by the path segment.
        /// </summary>
        public void evolution( AccountId accountId, PetId petId, byte grade, Action<RequestResultCode, EvolutionPetResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", grade.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/evolution", Url.getGameServerUrl (), accountId, petId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// cardCount is an int sent as given, so zero or negative counts are not filtered here. The
        /// supporter code in the path selects the cards.
        /// </summary>
        public void exchangeCardsToEssence( AccountId accountId, uint supporterCode, int cardCount, Action<RequestResultCode, SupporterEssenceResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("card_count", cardCount.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/essence", Url.getGameServerUrl (), accountId, supporterCode);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// One of the few DELETE calls that carries fields: the grade goes in the body, and the
        /// callback gets an ItemInfo.
        /// </summary>
        public void farewell( AccountId accountId, PetId petId, byte grade, Action<RequestResultCode, ItemInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", grade.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}", Url.getGameServerUrl (), accountId, petId);
            RequestDelete (url, _formFields, callback, true);
        }

        /// <summary>
        /// The name goes through RequestGet's fields argument instead of being formatted into the
        /// path.
        /// </summary>
        public void findGuild( AccountId accountId, string guildName, Action<RequestResultCode, GuildSimpleInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("name", guildName));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/search", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Sends the market data that completes a purchase begun by startPurchase. market is
        /// written with ToString() rather than a numeric cast, unlike the codes elsewhere.
        /// </summary>
        public void finishPurchase( AccountId accountId, string productId, string purchaseIdx, Rs2AppInfo.MarketCode market, string signature, string price, Action<RequestResultCode, InAppPurchaseFinishResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("product_id", productId));
            _formFields.Add (new KeyValue ("purchase_idx", purchaseIdx));
            _formFields.Add (new KeyValue ("market", market.ToString()));
            _formFields.Add (new KeyValue ("signature", signature));
            _formFields.Add (new KeyValue ("price", price));
            string url = string.Format ("{0}/game/accounts/{1}/purchases/finish", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Global notices path with no account id.
        /// </summary>
        public void get433Notice( Action<RequestResultCode, NoticeOutput, Action> callback )
        {
            string url = string.Format ("{0}/notices", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Lists applications to guildId. acceptGuild and refuseGuild act on entries below this
        /// same applies path.
        /// </summary>
        public void getApplyListGuild( AccountId accountId, int guildId, Action<RequestResultCode, GuildMemberResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/applies", Url.getGameServerUrl (), accountId, guildId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Account-level applies path with no guild id, in contrast to getApplyListGuild, which is
        /// scoped to one guild.
        /// </summary>
        public void getApplylistPersonal( AccountId accountId, Action<RequestResultCode, GuildSimpleList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/applies", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// One of the few reads where the caller picks the UI-lock flag, so it can also run without
        /// locking the interface.
        /// </summary>
        public void getBattlePower( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PublicResult, Action> callback, bool shouldLockUI )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/battle_power", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// Passes false for the UI lock, so this global fetch does not block the interface.
        /// </summary>
        public void getChatNotice( Action<RequestResultCode, chatNoticeList, Action> callback )
        {
            string url = string.Format ("{0}/chat/notices", Url.getGameServerUrl ());
            RequestGet (url, callback, false);
        }

        /// <summary>
        /// Read-only GET for the account's compose points; it takes no parameters beyond the
        /// account.
        /// </summary>
        public void getComposePoint( AccountId accountId, Action<RequestResultCode, ComposePointList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/compose_points", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Global path with no account id: the same data is fetched for every player.
        /// </summary>
        public void getDailyDungeonInitData( Action<RequestResultCode, DailyDungeonInitData, Action> callback )
        {
            string url = string.Format ("{0}/daily_dungeons", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// targetId is the opponent whose team is read. The result type TotalwarInfo matches the
        /// entries that getTargetList returns in a list.
        /// </summary>
        public void getEnemyTeamTotalwar( AccountId accountId, AccountId targetId, Action<RequestResultCode, TotalwarInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/enemies/{2}", Url.getGameServerUrl (), accountId, targetId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Reads the account's event quests; recvEventQuestReward claims a reward under a child of
        /// this path.
        /// </summary>
        public void getEventQuest( AccountId accountId, Action<RequestResultCode, EventQuestList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/event_quests", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Addressed by the int expedition key, as startExpeditionEventBattle is, not by the
        /// DataCode that the start methods take.
        /// </summary>
        public void clearExpedition( AccountId accountId, int expeditionKey, Action<RequestResultCode, ExpeditionClearInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/expeditions/{2}/clear", Url.getGameServerUrl (), accountId, expeditionKey);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Lists the account's expeditions from the parent path that the start, event and clear
        /// calls build on.
        /// </summary>
        public void getExpeditions( AccountId accountId, Action<RequestResultCode, ExpeditionList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/expeditions", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Plain GET of the fish bowl with the UI locked.
        /// </summary>
        public void getFishBowl( AccountId accountId, Action<RequestResultCode, FishBowl, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/fish_bowl", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Full friend list. The three friend-list reads differ only in path: friends,
        /// friends/requested and friends/requested_by_me.
        /// </summary>
        public void getFriendList( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Requests received by this account.
        /// </summary>
        public void getFriendRequestedList( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/requested", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Requests this account has sent; requestFriendCancel withdraws one of them.
        /// </summary>
        public void getFriendRequestedListByMe( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/requested_by_me", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Like findGuild, the name goes through the fields argument of a GET rather than the path.
        /// </summary>
        public void getFriendSearch( AccountId accountId, string name, Action<RequestResultCode, FriendAccountInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("name", name));
            string url = string.Format ("{0}/game/accounts/{1}/friends/search", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Global events list with no account id.
        /// </summary>
        public void getGameEvents( Action<RequestResultCode, GameEventInfoList, Action> callback )
        {
            string url = string.Format ("{0}/game_events", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Account-scoped messages read with the UI locked.
        /// </summary>
        public void getGmMessage( AccountId accountId, Action<RequestResultCode, GmMessageDataList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/gm_messages", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// The long history index rides as a field on the GET, and the guild id is in the path.
        /// </summary>
        public void getGuildHistory( AccountId accountId, int guildId, long historyIdx, Action<RequestResultCode, GuildHistoryResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("history_idx", historyIdx.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/history", Url.getGameServerUrl (), accountId, guildId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// One path serves two rank lists, chosen by prev_week "1" or "0".
        /// </summary>
        public void getGuildTotalWarCompetList( AccountId accountId, bool isPrevWeek, Action<RequestResultCode, GuildTotalWarCompetList, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("prev_week", isPrevWeek ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/compet/ranks", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Lobby data for the same compet resource whose ranks and reward live on child paths.
        /// </summary>
        public void getGuildTotalWarCompetLobbyInfo( AccountId accountId, Action<RequestResultCode, GuildTotalWarCompetLobbyInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/compet", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Despite the get prefix this is a PUT, like the other reward claims here
        /// (getPvPLeagueReward, getRaidRankReward).
        /// </summary>
        public void getGuildTotalWarCompetReward( AccountId accountId, Action<RequestResultCode, GuildTotalWarCompetReward, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/compet/reward", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Reads damage records under the coop resource, whose rewards are claimed by the next two
        /// calls.
        /// </summary>
        public void getGuildTotalWarCoopDamageList( AccountId accountId, Action<RequestResultCode, GuildTotalWarCoopDamageList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/coop/damages", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Claims one reward by index; getGuildTotalWarCoopRewardAll claims a range with start and
        /// end indexes instead.
        /// </summary>
        public void getGuildTotalWarCoopReward( AccountId accountId, int index, Action<RequestResultCode, GuildTotalWarCoopReward, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("index", index.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/coop/reward", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Both bounds are sent as given; nothing here checks that startIndex does not exceed
        /// endIndex.
        /// </summary>
        public void getGuildTotalWarCoopRewardAll( AccountId accountId, int startIndex, int endIndex, Action<RequestResultCode, GuildTotalWarCoopReward, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("start_index", startIndex.ToString()));
            _formFields.Add (new KeyValue ("end_index", endIndex.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/coop/reward_all", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Root guild_total_war path for the account; tickets, team, compet and coop data sit below
        /// it.
        /// </summary>
        public void getGuildTotalWarInfo( AccountId accountId, Action<RequestResultCode, GuildTotalWarInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Avatar-scoped list read before startHiddenStage, which posts to a child of this path.
        /// </summary>
        public void getHiddenStages( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, HiddenStageList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/hidden_stages", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Whole-inventory read; expandEquipmentInventory changes the inventory/expand child.
        /// </summary>
        public void getInventory( AccountId accountId, Action<RequestResultCode, InventoryInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/inventory", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Global path with no account id.
        /// </summary>
        public void getLimitedContents( Action<RequestResultCode, LimitedContentsList, Action> callback )
        {
            string url = string.Format ("{0}/limited_contents", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Singular guild path without a guild id, so it reads the caller's own guild. The caller
        /// chooses the UI lock.
        /// </summary>
        public void getMyGuildInfo( AccountId accountId, Action<RequestResultCode, MyGuildInfoResult, Action> callback, bool shouldLockUI )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guild", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// New friends list, a sub-path of friends.
        /// </summary>
        public void getNewFriendList( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/new", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// New incoming requests, a sub-path of friends/requested.
        /// </summary>
        public void getNewFriendRequestedList( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/requested/new", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Reads all objects of guildId; the caller chooses the UI lock.
        /// </summary>
        public void getObjectAll( AccountId accountId, int guildId, Action<RequestResultCode, GetObjectAllResult, Action> callback, bool shouldLockUI )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/objects", Url.getGameServerUrl (), accountId, guildId);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// Looks up another player by avatar id alone, under game/avatars with no account segment.
        /// </summary>
        public void getOtherUserInfoByAvatarId( AvatarId avatarId, Action<RequestResultCode, OtherUserInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/avatars/{1}", Url.getGameServerUrl (), avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// targetId fills the account slot, so this reads another account's supporter equipment
        /// with the path equipSupporter writes.
        /// </summary>
        public void getOtherUserSupporterEquips( AccountId targetId, uint supporterCode, Action<RequestResultCode, SupporterInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/equipments", Url.getGameServerUrl (), targetId, supporterCode);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// The lock flag comes before the callback here, unlike getBattlePower and getSupporters,
        /// where it comes after.
        /// </summary>
        public void getPartyAll( AccountId accountId, bool shouldLockUI, Action<RequestResultCode, PartyInfoList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/parties", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// Full pet data for the account; the pet actions below address single pets by id on child
        /// paths.
        /// </summary>
        public void getPetInfo( AccountId accountId, Action<RequestResultCode, PetResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/pets", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Same path as getPostAll, with an after field carrying the post id, so only that subset
        /// is requested.
        /// </summary>
        public void getPostAfter( AccountId accountId, PostId postId, Action<RequestResultCode, PostList, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("after", postId.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/posts", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Plain GET of the posts path. receivePostsAtOnce PUTs to the same path, so the verb tells
        /// reading from claiming.
        /// </summary>
        public void getPostAll( AccountId accountId, Action<RequestResultCode, PostList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/posts", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Account achievements read with the UI locked.
        /// </summary>
        public void getAchievements( AccountId accountId, Action<RequestResultCode, AchievementList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/achievements", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Clears the buffer and sends it empty rather than null. postId is cast to ulong for the
        /// path.
        /// </summary>
        public void receivePost( AccountId accountId, PostId postId, Action<RequestResultCode, ReceivedPostItem, Action> callback )
        {
            _formFields.Clear ();
            string url = string.Format ("{0}/game/accounts/{1}/posts/{2}", Url.getGameServerUrl (), accountId, (ulong)postId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same path as getPostAll, but a PUT with an emptied field list claims all posts at once.
        /// </summary>
        public void receivePostsAtOnce( AccountId accountId, Action<RequestResultCode, ReceivePostsAtOnce, Action> callback )
        {
            _formFields.Clear ();
            string url = string.Format ("{0}/game/accounts/{1}/posts", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Lists prefixes; sellPrefix, rerollPrefix and confirmPrefix act on single ids under this
        /// path.
        /// </summary>
        public void getPrefixes( AccountId accountId, Action<RequestResultCode, PrefixList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/prefixes", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Full PvP info for one avatar; getPvPInfoMini reads the lighter pvp/mini child.
        /// </summary>
        public void getPvPInfo( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPMyInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Same avatar scope as getPvPInfo, returning the smaller PvPMyInfo_mini type.
        /// </summary>
        public void getPvPInfoMini( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPMyInfo_mini, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/mini", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// A claim, so it uses PUT despite the get prefix.
        /// </summary>
        public void getPvPLeagueReward( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPReward, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/league_reward", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Both rank reads return PvPTopRanking; they differ only in the rank or top_rank segment.
        /// </summary>
        public void getPvPRank( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPTopRanking, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/rank", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Another PUT claim, on ranking_reward rather than league_reward.
        /// </summary>
        public void getPvPRankingReward( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPRankReward, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/ranking_reward", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Top-rank list for the avatar's PvP scope.
        /// </summary>
        public void getPvPTopRank( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PvPTopRanking, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/top_rank", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Reads one quest by its numeric code; the caller chooses the UI lock so it can refresh
        /// quietly.
        /// </summary>
        public void getQuest( AccountId accountId, AvatarId avatarId, DataCode.Value questCode, Action<RequestResultCode, QuestData, Action> callback, bool shouldLockUI )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/quests/{3}", Url.getGameServerUrl (), accountId, avatarId, (uint)questCode);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// Reads every quest of the avatar; resetTownQuest returns the same QuestDataList type.
        /// </summary>
        public void getQuests( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, QuestDataList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/quests", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Account raid score info; the ranks and rank_reward calls below are children of this
        /// path.
        /// </summary>
        public void getRaidInfo( AccountId accountId, Action<RequestResultCode, RaidScoreInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/raid", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// PUT claim on raid/rank_reward.
        /// </summary>
        public void getRaidRankReward( AccountId accountId, Action<RequestResultCode, RaidRankReward, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/raid/rank_reward", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The page number is sent as a field on the GET; no bounds are checked here.
        /// </summary>
        public void getRaidRankerList( AccountId accountId, int page, Action<RequestResultCode, RaidRankerList, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("page", page.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/raid/ranks", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Takes no page and reads ranks/around_me, the list centred on the caller.
        /// </summary>
        public void getRaidRankerListAroundMe( AccountId accountId, Action<RequestResultCode, RaidRankerList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/raid/ranks/around_me", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Recommended friends list.
        /// </summary>
        public void getRecommandFriends( AccountId accountId, Action<RequestResultCode, FriendListInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/recommend", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Lists relationships; activateRelationship PUTs to one entry below this path.
        /// </summary>
        public void getRelationship( AccountId accountId, Action<RequestResultCode, RelationshipList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/relationships", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Passes false for the UI lock, so this read does not block the interface.
        /// </summary>
        public void getRouletteUseInfo( AccountId accountId, Action<RequestResultCode, AccountRouletteInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/roulette", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, false);
        }

        /// <summary>
        /// Global season-event shop data with no account id.
        /// </summary>
        public void getSeasonEventShop( Action<RequestResultCode, SeasonEventCommonList, Action> callback )
        {
            string url = string.Format ("{0}/season_event/shop", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Server time fetch without a UI lock.
        /// </summary>
        public void getServerTime( Action<RequestResultCode, ServerTime, Action> callback )
        {
            string url = string.Format ("{0}/server_time", Url.getGameServerUrl ());
            RequestGet (url, callback, false);
        }

        /// <summary>
        /// Shop bonus data for the account.
        /// </summary>
        public void getShopBonusInfo( AccountId accountId, Action<RequestResultCode, ShopBonusInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/shop/bonus", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Purchase history data for the account, read from the shop/buy_info child.
        /// </summary>
        public void getShopBuyInfo( AccountId accountId, Action<RequestResultCode, ShopBuyInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/shop/buy_info", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// The client's shop version is sent as a field.
        /// </summary>
        public void getShopInfo( AccountId accountId, int shopVersion, Action<RequestResultCode, ShopInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("version", shopVersion.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/shop", Url.getGameServerUrl (), accountId);
            RequestGet (url, _formFields, callback, true);
        }

        /// <summary>
        /// Stage clear list per avatar. startStage and clearStage act on children of this stages
        /// path.
        /// </summary>
        public void getStageClearList( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, StageClearListFromServer, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/stages", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Supporter list with a caller-chosen UI lock.
        /// </summary>
        public void getSupporters( AccountId accountId, Action<RequestResultCode, SupporterInfoList, Action> callback, bool shouldLockUI )
        {
            string url = string.Format ("{0}/game/accounts/{1}/supporters", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, shouldLockUI);
        }

        /// <summary>
        /// Totalwar targets; refreshTargetList PUTs to its refresh child.
        /// </summary>
        public void getTargetList( AccountId accountId, Action<RequestResultCode, TotalwarInfoList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/targets", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Reads the saved totalwar team that saveTeamTotalwar writes to the same path.
        /// </summary>
        public void getTeamTotalwar( AccountId accountId, Action<RequestResultCode, TotalwarInfoResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/team", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Tower clear list per avatar; startTowerScene and clearTower use children of this path.
        /// </summary>
        public void getTowerClearList( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, AvatarTowerClearList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/towers", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// A read with GET, while recvWorldClearReward claims a single reward with PUT on a child
        /// path.
        /// </summary>
        public void getWorldClearReward( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, GetWorldClearReward, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/world_clear_reward", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Global seed fetch that locks the UI.
        /// </summary>
        public void getXignCodeSeed( Action<RequestResultCode, XignCodeSeed, Action> callback )
        {
            string url = string.Format ("{0}/xigncode/seed", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Body-less PUT that resets the supporter's grade.
        /// </summary>
        public void initializeSupporterGrade( AccountId accountId, uint supporterCode, Action<RequestResultCode, SupporterGradeInitializationdResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/grade/initialize", Url.getGameServerUrl (), accountId, supporterCode);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The format reuses {1}, so accountId fills both the account and member slots; the same
        /// path as banishGuild removes the caller.
        /// </summary>
        public void leaveGuild( AccountId accountId, int guildId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/members/{1}", Url.getGameServerUrl (), accountId, guildId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// The base pet is in the path; the material pet, the skill level and the material grade go
        /// in the body.
        /// </summary>
        public void levelUpSkillPet( AccountId accountId, PetId basePetId, PetId materialPetId, byte skillLevel, byte materialGrade, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("material_pet_id", materialPetId.ToString()));
            _formFields.Add (new KeyValue ("skill_level", skillLevel.ToString()));
            _formFields.Add (new KeyValue ("material_grade", materialGrade.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/skill_level", Url.getGameServerUrl (), accountId, basePetId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The state byte is sent raw; lockItem uses the same state field for items.
        /// </summary>
        public void lockPet( AccountId accountId, PetId petId, byte state, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("state", state.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/lock", Url.getGameServerUrl (), accountId, petId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// POST creating a guild; the name and emblem are the only fields.
        /// </summary>
        public void makeGuild( AccountId accountId, string guildName, string emblem, Action<RequestResultCode, MakeGuildResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("name", guildName));
            _formFields.Add (new KeyValue ("emblem", emblem));
            string url = string.Format ("{0}/game/accounts/{1}/guilds", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same inputs and result type as changeExp; the body names both supporters and the payment
        /// type.
        /// </summary>
        public void metastasizeExp( AccountId accountId, PaymentMethod paymentMethod, int supporterId1, int supporterId2, Action<RequestResultCode, MetastasizeResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            _formFields.Add (new KeyValue ("supporter_id1", supporterId1.ToString()));
            _formFields.Add (new KeyValue ("supporter_id2", supporterId2.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/exp/metastasize", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The option code goes in the body; the item is addressed by the path.
        /// </summary>
        public void myth( AccountId accountId, ItemId itemId, int optionCode, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("option_code", optionCode.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/myth", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// isBless is an int, not a bool, so it is sent as its decimal value rather than "1"/"0".
        /// </summary>
        public void mythAmplification( AccountId accountId, ItemId itemId, int isBless, Action<RequestResultCode, MythAmplificationResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("is_bless", isBless.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/myth/amplification", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// PUT on the myth/option child; the new option code is the only field.
        /// </summary>
        public void mythChangeOption( AccountId accountId, ItemId itemId, int optionCode, Action<RequestResultCode, MythChangeOptionResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("option_code", optionCode.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/myth/option", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The equip type is cast to int, and the level and group code are sent as ints.
        /// </summary>
        public void receiveEquipmentSelectionCoupon( AccountId accountId, PostId postId, int level, int groupCode, EquipType.Value type, Action<RequestResultCode, ReceivedPostItem, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("level", level.ToString()));
            _formFields.Add (new KeyValue ("group_code", groupCode.ToString()));
            _formFields.Add (new KeyValue ("type", ((int)type).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/posts/{2}/equipment_selection", Url.getGameServerUrl (), accountId, postId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The selection code goes out numerically. It is the value SelectionTemplate exposes as
        /// selectionCode.
        /// </summary>
        public void receiveSelectionCoupon( AccountId accountId, PostId postId, DataCode.Value selectionCode, Action<RequestResultCode, ReceivedPostItem, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("selection_code", ((uint)selectionCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/posts/{2}/selection", Url.getGameServerUrl (), accountId, postId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Body-less PUT with the reward group id in the path; the callback gets a PostList.
        /// </summary>
        public void recvDialogEventReward( AccountId accountId, AvatarId avatarId, int rewardGroupId, Action<RequestResultCode, PostList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/dialog_rewards/{3}", Url.getGameServerUrl (), accountId, avatarId, rewardGroupId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The quest code is an int used directly in the path; getEventQuest lists the quests.
        /// </summary>
        public void recvEventQuestReward( AccountId accountId, int questCode, Action<RequestResultCode, PostRewardResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/event_quests/{2}/reward", Url.getGameServerUrl (), accountId, questCode);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The reward code is an int in the path; it claims what getWorldClearReward reads.
        /// </summary>
        public void recvWorldClearReward( AccountId accountId, AvatarId avatarId, int rewardCode, Action<RequestResultCode, PostRewardResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/world_clear_reward/{3}", Url.getGameServerUrl (), accountId, avatarId, rewardCode);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Filled by addGradeFields, the same filter builder that sellEquipmentByGrade uses.
        /// </summary>
        public void recycleEquipments( AccountId accountId, List<ItemGrade.Value> grades, List<CategoryType> types, int prefix, Action<RequestResultCode, RecycleItemsResult, Action> callback )
        {
            _formFields.Clear ();
            addGradeFields (grades, types, prefix);
            string url = string.Format ("{0}/game/accounts/{1}/items/recycle", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The payment method is the only field.
        /// </summary>
        public void refreshGuildShop( AccountId accountId, PaymentMethod paymentMethod, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/guild_shop/refresh", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Passes false for the UI lock on this connect-time update.
        /// </summary>
        public void refreshRouletteConnectTime( AccountId accountId, Action<RequestResultCode, RouletteConnectTime, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/roulette/connect_time", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, false);
        }

        /// <summary>
        /// Body-less PUT on targets/refresh; the new list arrives as a RefreshTotalwarListResult.
        /// </summary>
        public void refreshTargetList( AccountId accountId, Action<RequestResultCode, RefreshTotalwarListResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/targets/refresh", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Same pattern as refreshGuildShop, on the totalwar shop path.
        /// </summary>
        public void refreshTotalwarShop( AccountId accountId, PaymentMethod paymentMethod, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", ((int)paymentMethod).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/shop/refresh", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// DELETE on the guild's applies/{target} path; acceptGuild PUTs to the accept child of the
        /// same entry.
        /// </summary>
        public void refuseGuild( AccountId accountId, int guildId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/guilds/{2}/applies/{3}", Url.getGameServerUrl (), accountId, guildId, targetId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// Mirrors acceptFriendRequest with /reject instead of /accept.
        /// </summary>
        public void rejectFriendRequest( AccountId accountId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}/reject", Url.getGameServerUrl (), accountId, targetId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Global udw path with no account id.
        /// </summary>
        public void request433UDW( Action<RequestResultCode, UDWOutput, Action> callback )
        {
            string url = string.Format ("{0}/udw", Url.getGameServerUrl ());
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// POST creating a friend request on friends/{target}.
        /// </summary>
        public void requestFriend( AccountId accountId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}", Url.getGameServerUrl (), accountId, targetId);
            RequestPost (url, null, callback, true);
        }

        /// <summary>
        /// Withdraws a request this account sent, with PUT on the cancel child.
        /// </summary>
        public void requestFriendCancel( AccountId accountId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}/cancel", Url.getGameServerUrl (), accountId, targetId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Payment is a bool mapped to "1"/"0" under payment_type, unlike the calls that send a
        /// PaymentMethod number.
        /// </summary>
        public void requestPvPTicketBuy( AccountId accountId, AvatarId avatarId, bool payCash, Action<RequestResultCode, PvPTicketBuyResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", payCash ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/pvp/ticket", Url.getGameServerUrl (), accountId, avatarId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The tower id is an int in the path; no body is sent.
        /// </summary>
        public void resetTower( AccountId accountId, int towerId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/towers/{2}/reset", Url.getGameServerUrl (), accountId, towerId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Returns the avatar's refreshed quest list in the same type getQuests reads.
        /// </summary>
        public void resetTownQuest( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, QuestDataList, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/quests/town/reset", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Each team is serialised to JSON on its own, so the body holds three separate JSON
        /// strings.
        /// </summary>
        public void saveTeamTotalwar( AccountId accountId, TotalwarTeamInfo team1, TotalwarTeamInfo team2, TotalwarTeamInfo team3, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("team1", JsonUtil.toJson(team1)));
            _formFields.Add (new KeyValue ("team2", JsonUtil.toJson(team2)));
            _formFields.Add (new KeyValue ("team3", JsonUtil.toJson(team3)));
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/team", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same filter fields as recycleEquipments, built by addGradeFields; only the path and the
        /// result type differ.
        /// </summary>
        public void sellEquipmentByGrade( AccountId accountId, List<ItemGrade.Value> grades, List<CategoryType> types, int prefix, Action<RequestResultCode, SoldItemByGradeResult, Action> callback )
        {
            _formFields.Clear ();
            addGradeFields (grades, types, prefix);
            string url = string.Format ("{0}/game/accounts/{1}/items/sell_by_grade", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Account-wide cash-point send; sendCashPointToFriend targets one friend.
        /// </summary>
        public void sendCashPointToAllFriends( AccountId accountId, Action<RequestResultCode, FriendSendCashPointAll, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/cash_point", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// One friend is chosen by the path.
        /// </summary>
        public void sendCashPointToFriend( AccountId accountId, AccountId friendId, Action<RequestResultCode, FriendSendCashPoint, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/friends/{2}/cash_point", Url.getGameServerUrl (), accountId, friendId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Sends the party type, then each party's member codes under party1[], party2[] and
        /// party3[]. The repeated keys keep each party's members grouped.
        /// </summary>
        public void setGuildTotalWarTeam( AccountId accountId, PartyType partyType, RaidParty party1, RaidParty party2, RaidParty party3, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("party_type", ((int)partyType).ToString ()));
            addPartyFields ("party1[]", party1);
            addPartyFields ("party2[]", party2);
            addPartyFields ("party3[]", party3);
            string url = string.Format ("{0}/game/accounts/{1}/guild_total_war/team", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The skill list is sent as one JSON field, the same way equip sends its list.
        /// </summary>
        public void skillLevelUp( AccountId accountId, AvatarId avatarId, List<SkillInfo> skills, Action<RequestResultCode, SkillLevelupResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("skills", JsonUtil.toJson(skills)));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/skills", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The callback takes no result object, only the code and the retry action. payCash maps to
        /// "1" or "0".
        /// </summary>
        public void skillReset( AccountId accountId, AvatarId avatarId, bool payCash, Action<RequestResultCode, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("payment_type", payCash ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/skills/reset", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Skips the avatar's tutorial; endTutorial uses the sibling end path.
        /// </summary>
        public void skipTutorial( AccountId accountId, AvatarId avatarId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/tutorial/skip", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The dungeon code is in the path; auto-skill, party slot, friend and friend supporter
        /// code go in the body.
        /// </summary>
        public void startDailyDungeon( AccountId accountId, AvatarId avatarId, DataCode.Value dailyDungeonCode, bool autoSkill, byte partySlot, AccountId friendId, DataCode.Value friendSupporterCode, Action<RequestResultCode, StageStartResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("party", partySlot.ToString()));
            _formFields.Add (new KeyValue ("friend_id", friendId.ToString()));
            _formFields.Add (new KeyValue ("friend_supporter_code", ((uint)friendSupporterCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/daily_dungeons/{3}/start", Url.getGameServerUrl (), accountId, avatarId, (uint)dailyDungeonCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The avatar is in the path and the message in the body. The supporter variant uses the
        /// same body.
        /// </summary>
        public void startExpeditionAvatar( AccountId accountId, DataCode.Value expeditionCode, AvatarId avatarId, string message, Action<RequestResultCode, ExpeditionStartInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("message", message));
            string url = string.Format ("{0}/game/accounts/{1}/expeditions/{2}/avatars/{3}", Url.getGameServerUrl (), accountId, (uint)expeditionCode, avatarId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The event index is an sbyte in the path; the avatar id goes in the body.
        /// </summary>
        public void startExpeditionEventBattle( AccountId accountId, int expeditionKey, sbyte eventIndex, AvatarId avatarId, bool autoSkill, byte partySlot, Action<RequestResultCode, ExpeditionEventBattleStartInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("avatar_id", avatarId.ToString()));
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("party", partySlot.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/expeditions/{2}/events/{3}/start", Url.getGameServerUrl (), accountId, expeditionKey, eventIndex);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Like startExpeditionAvatar, but the path names a supporter code in place of an avatar
        /// id.
        /// </summary>
        public void startExpeditionSupporter( AccountId accountId, DataCode.Value expeditionCode, DataCode.Value supporterCode, string message, Action<RequestResultCode, ExpeditionStartInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("message", message));
            string url = string.Format ("{0}/game/accounts/{1}/expeditions/{2}/supporters/{3}", Url.getGameServerUrl (), accountId, (uint)expeditionCode, (uint)supporterCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// POST that starts fishing; catchFish later PUTs to the same path.
        /// </summary>
        public void startFishing( AccountId accountId, Action<RequestResultCode, FishingStartResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/fishing", Url.getGameServerUrl (), accountId);
            RequestPost (url, null, callback, true);
        }

        /// <summary>
        /// Sends two flags as "1"/"0"; clearGuildTotalWar closes the same war code with /clear.
        /// </summary>
        public void startGuildTotalWar( AccountId accountId, AvatarId avatarId, DataCode.Value guildTotalWarCode, bool autoSkill, bool autoTransform, Action<RequestResultCode, GuildTotalWarStartResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("auto_transform", autoTransform ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/guild_total_war/{3}/start", Url.getGameServerUrl (), accountId, avatarId, (uint)guildTotalWarCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The result type is RaidStartInfo, not the StageStartResult used by the stage and
        /// daily-dungeon starts.
        /// </summary>
        public void startHiddenStage( AccountId accountId, AvatarId avatarId, DataCode.Value hiddenStageCode, bool autoSkill, byte partySlot, Action<RequestResultCode, RaidStartInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("party", partySlot.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/hidden_stages/{3}/start", Url.getGameServerUrl (), accountId, avatarId, (uint)hiddenStageCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Starts an in-app purchase; finishPurchase closes it. market is written with ToString(),
        /// and currency_number is the only numeric field.
        /// </summary>
        public void startPurchase( AccountId accountId, DataCode.Value shopItemCode, string productId, Rs2AppInfo.MarketCode market, string price, string currency, string platform, int currencyNumber, Action<RequestResultCode, InAppPurchaseStartResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("shop_item_code", ((uint)shopItemCode).ToString()));
            _formFields.Add (new KeyValue ("product_id", productId));
            _formFields.Add (new KeyValue ("market", market.ToString()));
            _formFields.Add (new KeyValue ("price", price));
            _formFields.Add (new KeyValue ("currency", currency));
            _formFields.Add (new KeyValue ("platform", platform));
            _formFields.Add (new KeyValue ("currency_number", currencyNumber.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/purchases", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Adds a continuous flag to the daily-dungeon start fields. clearStage completes the run
        /// on the sibling clear path.
        /// </summary>
        public void startStage( AccountId accountId, AvatarId avatarId, DataCode.Value sceneCode, bool autoSkill, byte partySlot, bool isContinuousBattle, AccountId friendId, DataCode.Value friendSupporterCode, Action<RequestResultCode, StageStartResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("party", partySlot.ToString()));
            _formFields.Add (new KeyValue ("continuous", isContinuousBattle ? "1" : "0"));
            _formFields.Add (new KeyValue ("friend_id", friendId.ToString()));
            _formFields.Add (new KeyValue ("friend_supporter_code", ((uint)friendSupporterCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/stages/{3}/start", Url.getGameServerUrl (), accountId, avatarId, (uint)sceneCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The clear rank is cast to byte for its numeric form; play time is sent as an int.
        /// </summary>
        public void clearStage( AccountId accountId, AvatarId avatarId, DataCode.Value sceneCode, ClearRank clearRank, int playTime, Action<RequestResultCode, StageClearResultEx, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("clear_rank", ((byte)clearRank).ToString()));
            _formFields.Add (new KeyValue ("play_time", playTime.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/stages/{3}/clear", Url.getGameServerUrl (), accountId, avatarId, (uint)sceneCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Sends only the play time; startTowerScene begins the same tower code.
        /// </summary>
        public void clearTower( AccountId accountId, AvatarId avatarId, DataCode.Value towerCode, int playTime, Action<RequestResultCode, TowerClearResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("play_time", playTime.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/towers/{3}/clear", Url.getGameServerUrl (), accountId, avatarId, (uint)towerCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// POST that starts a totalwar match against targetId; endTotalwar closes it on the sibling
        /// end path.
        /// </summary>
        public void startTotalwar( AccountId accountId, AccountId targetId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/{2}/start", Url.getGameServerUrl (), accountId, targetId);
            RequestPost (url, null, callback, true);
        }

        /// <summary>
        /// The difficulty byte and win flag go in the body.
        /// </summary>
        public void endTotalwar( AccountId accountId, AccountId targetId, byte difficulty, bool isWin, Action<RequestResultCode, EndTotalwarResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("difficulty", difficulty.ToString()));
            _formFields.Add (new KeyValue ("win", isWin ? "1" : "0"));
            string url = string.Format ("{0}/game/accounts/{1}/totalwar/{2}/end", Url.getGameServerUrl (), accountId, targetId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// The damage is a long, so totals above the int range still travel intact.
        /// </summary>
        public void clearGuildTotalWar( AccountId accountId, AvatarId avatarId, DataCode.Value guildTotalWarCode, long totalDamage, int playTime, Action<RequestResultCode, GuildTotalWarClearResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("damage", totalDamage.ToString()));
            _formFields.Add (new KeyValue ("play_time", playTime.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/guild_total_war/{3}/clear", Url.getGameServerUrl (), accountId, avatarId, (uint)guildTotalWarCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same body as startDailyDungeon, without the continuous flag used by startStage.
        /// </summary>
        public void startTowerScene( AccountId accountId, AvatarId avatarId, DataCode.Value towerCode, bool autoSkill, byte partySlot, AccountId friendId, DataCode.Value friendSupporterCode, Action<RequestResultCode, StartTowerResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("auto_skill", autoSkill ? "1" : "0"));
            _formFields.Add (new KeyValue ("party", partySlot.ToString()));
            _formFields.Add (new KeyValue ("friend_id", friendId.ToString()));
            _formFields.Add (new KeyValue ("friend_supporter_code", ((uint)friendSupporterCode).ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/towers/{3}/start", Url.getGameServerUrl (), accountId, avatarId, (uint)towerCode);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Both levels are sent as given; nothing checks that fromLevel is below toLevel.
        /// </summary>
        public void supporterSkillLevelUp( AccountId accountId, uint supporterCode, int fromLevel, int toLevel, Action<RequestResultCode, SupporterSkillLevelupResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("from_level", fromLevel.ToString()));
            _formFields.Add (new KeyValue ("to_level", toLevel.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/skill_level", Url.getGameServerUrl (), accountId, supporterCode);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// DELETE of one equipped item from the avatar; the callback gets an ItemBase.
        /// </summary>
        public void unequip( AccountId accountId, AvatarId avatarId, ItemId itemId, Action<RequestResultCode, ItemBase, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/equipments/{3}", Url.getGameServerUrl (), accountId, avatarId, itemId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// DELETE with a type field on the supporter's equipments path that equipSupporter writes.
        /// </summary>
        public void unequipAll( AccountId accountId, int supporterId, int unequipType, Action<RequestResultCode, UnEquipAllResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("type", unequipType.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/equipments", Url.getGameServerUrl (), accountId, supporterId);
            RequestDelete (url, _formFields, callback, true);
        }

        /// <summary>
        /// This overload sends grade and class_up; the two-argument overload below goes to
        /// max_reward instead.
        /// </summary>
        public void upgradeSupporter( AccountId accountId, int supporterId, int grade, int isClassUp, Action<RequestResultCode, SupporterUpgradeResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", grade.ToString()));
            _formFields.Add (new KeyValue ("class_up", isClassUp.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/upgrade", Url.getGameServerUrl (), accountId, supporterId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Same name as the upgrade call; the overload is picked by the argument list, and this one
        /// claims the max reward.
        /// </summary>
        public void upgradeSupporter( AccountId accountId, int supporterId, Action<RequestResultCode, SupporterMaxRewardResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}/max_reward", Url.getGameServerUrl (), accountId, supporterId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The callback, like skillReset's, gets no result object.
        /// </summary>
        public void useItem( AccountId accountId, ItemId itemId, Action<RequestResultCode, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/use", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Both the avatar id and the supporter id go in the body, with count.
        /// </summary>
        public void useExpPotion( AccountId accountId, AvatarId avatarId, int supporterId, ItemId itemId, int count, Action<RequestResultCode, ExpPotionResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("avatar_id", avatarId.ToString()));
            _formFields.Add (new KeyValue ("supporter_id", supporterId.ToString()));
            _formFields.Add (new KeyValue ("count", count.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/exp_potion", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The coupon code is sent as typed text under the code key.
        /// </summary>
        public void useServiceCoupon( AccountId accountId, string couponCode, Action<RequestResultCode, CouponUseResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("code", couponCode));
            string url = string.Format ("{0}/game/accounts/{1}/coupon", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Posts the cookie to a global validation path with no account id.
        /// </summary>
        public void xignCodeCookieValidation( string cookie, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("cookie", cookie));
            string url = string.Format ("{0}/xigncode/validation", Url.getGameServerUrl ());
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Both the UI lock and the callback are optional here: the lock is false and the callback
        /// defaults to null.
        /// </summary>
        public void sendError( AccountId accountId, string content, string category, Action<RequestResultCode, PublicResult, Action> callback = null )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("content", content));
            _formFields.Add (new KeyValue ("category", category));
            string url = string.Format ("{0}/game/accounts/{1}/error_log", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, false);
        }

        /// <summary>
        /// Appends one grade_list[] entry per grade and one type_list[] entry per type, then
        /// prefix. For grades [1,3] and types [2] it adds three list pairs, then prefix. Both lists
        /// must be non-null, and the caller must clear _formFields first.
        /// </summary>
        void addGradeFields( List<ItemGrade.Value> grades, List<CategoryType> types, int prefix )
        {
            for( int i = 0, count = grades.Count; i < count; ++i )
                _formFields.Add (new KeyValue ("grade_list[]", ((int)grades[i]).ToString ()));
            for( int i = 0, count = types.Count; i < count; ++i )
                _formFields.Add (new KeyValue ("type_list[]", ((int)types[i]).ToString ()));
            _formFields.Add (new KeyValue ("prefix", prefix.ToString ()));
        }

        /// <summary>
        /// The slot byte goes in the path, not the body.
        /// </summary>
        public void buyPetSlot( AccountId accountId, byte slot, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/pets/slots/{2}", Url.getGameServerUrl (), accountId, slot);
            RequestPost (url, null, callback, true);
        }

        /// <summary>
        /// Both ids are cast to ulong for the path.
        /// </summary>
        public void usePetItem( AccountId accountId, PetId petId, ItemId itemId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/items/{3}", Url.getGameServerUrl (), accountId, (ulong)petId, (ulong)itemId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// partyNo and slot are sbytes, so negative values can be sent.
        /// </summary>
        public void equipPet( AccountId accountId, PetId petId, sbyte partyNo, sbyte slot, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("party_no", partyNo.ToString ()));
            _formFields.Add (new KeyValue ("slot", slot.ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/pets/{2}/slot", Url.getGameServerUrl (), accountId, (ulong)petId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Member codes are appended in array order under members[]; an empty array sends no
        /// members. The party type is in the path as an int.
        /// </summary>
        public void setParty( AccountId accountId, PartyType partyType, DataCode.Value[] memberCodes, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            for( int i = 0; i < memberCodes.Length; ++i )
                _formFields.Add (new KeyValue ("members[]", ((uint)memberCodes[i]).ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/parties/{2}", Url.getGameServerUrl (), accountId, (int)partyType);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Appends the supporters[] and amounts[] pairs together, so the i-th amount belongs to the
        /// i-th supporter group.
        /// </summary>
        public void composeSupporter( AccountId accountId, ItemGrade.Value grade, List<ComposeCardItem> selected, Action<RequestResultCode, ComposeResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", ((int)grade).ToString ()));
            for( int i = 0; i < selected.Count; ++i )
            {
                _formFields.Add (new KeyValue ("supporters[]", selected[i].supporterGroup.ToString ()));
                _formFields.Add (new KeyValue ("amounts[]", selected[i].currentAmount.ToString ()));
            }
            string url = string.Format ("{0}/game/accounts/{1}/supporters/compose", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// Sends only the grade, as an int.
        /// </summary>
        public void summonComposeSupporter( AccountId accountId, ItemGrade.Value grade, Action<RequestResultCode, ComposeSummonResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", ((int)grade).ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/supporters/compose/summon", Url.getGameServerUrl (), accountId);
            RequestPost (url, _formFields, callback, true);
        }

        /// <summary>
        /// DELETE on one prefix; the id is cast to ulong.
        /// </summary>
        public void sellPrefix( AccountId accountId, PrefixId prefixId, Action<RequestResultCode, PrefixSellResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/prefixes/{2}", Url.getGameServerUrl (), accountId, (ulong)prefixId);
            RequestDelete (url, null, callback, true);
        }

        /// <summary>
        /// The grade is sent first, then each resource id under prefixes[] as a ulong.
        /// </summary>
        public void promotePrefix( AccountId accountId, List<PrefixId> resourceIds, PrefixData.Grade grade, Action<RequestResultCode, PrefixRankupResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("grade", ((int)grade).ToString ()));
            for( int i = 0; i < resourceIds.Count; ++i )
                _formFields.Add (new KeyValue ("prefixes[]", ((ulong)resourceIds[i]).ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/prefixes/rankup", Url.getGameServerUrl (), accountId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Body-less PUT on the prefix's reroll child.
        /// </summary>
        public void rerollPrefix( AccountId accountId, PrefixId prefixId, Action<RequestResultCode, PrefixRerollResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/prefixes/{2}/reroll", Url.getGameServerUrl (), accountId, (ulong)prefixId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The prefix id and the slot go in the body; the item is in the path.
        /// </summary>
        public void attachPrefix( AccountId accountId, ItemId itemId, PrefixId prefixId, int slot, Action<RequestResultCode, ItemInfo, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("prefix_id", ((ulong)prefixId).ToString ()));
            _formFields.Add (new KeyValue ("slot", slot.ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/prefixes", Url.getGameServerUrl (), accountId, itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The costume code goes in the body, and the avatar is chosen by the path.
        /// </summary>
        public void equipCostume( AccountId accountId, AvatarId avatarId, DataCode.Value costumeCode, Action<RequestResultCode, EquipCostumeResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("costume_code", ((uint)costumeCode).ToString ()));
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/costume", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// The item id is cast to ulong.
        /// </summary>
        public void upgradeCostume( AccountId accountId, ItemId itemId, Action<RequestResultCode, ItemInfo, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/costumes/{2}/upgrade", Url.getGameServerUrl (), accountId, (ulong)itemId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Body-less PUT on the prefix's confirm child.
        /// </summary>
        public void confirmPrefix( AccountId accountId, PrefixId prefixId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/prefixes/{2}/confirm", Url.getGameServerUrl (), accountId, (ulong)prefixId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// The state byte is sent raw, as in lockPet.
        /// </summary>
        public void lockItem( AccountId accountId, ItemId itemId, byte state, Action<RequestResultCode, PublicResult, Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("state", state.ToString()));
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/lock", Url.getGameServerUrl (), accountId, (ulong)itemId);
            RequestPut (url, _formFields, callback, true);
        }

        /// <summary>
        /// Sells one item with PUT on its sell child.
        /// </summary>
        public void sellItem( AccountId accountId, ItemId itemId, Action<RequestResultCode, PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/sell", Url.getGameServerUrl (), accountId, (ulong)itemId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Body-less PUT on the item's enchant child.
        /// </summary>
        public void enchantEquipment( AccountId accountId, ItemId itemId, Action<RequestResultCode, EnchantEquipmentResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/items/{2}/enchant", Url.getGameServerUrl (), accountId, (ulong)itemId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Inventory expansion, paired with expandPrefixInventory for prefixes.
        /// </summary>
        public void expandEquipmentInventory( AccountId accountId, Action<RequestResultCode, ExpandInventoryResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/inventory/expand", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Same result type as expandEquipmentInventory.
        /// </summary>
        public void expandPrefixInventory( AccountId accountId, Action<RequestResultCode, ExpandInventoryResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/prefixes/expand", Url.getGameServerUrl (), accountId);
            RequestPut (url, null, callback, true);
        }

        /// <summary>
        /// Used by SeasonBundleController, whose callback reads the display_list and personal_list
        /// of the result.
        /// </summary>
        public void getSeasonBundleList( AccountId accountId, Action<RequestResultCode, SeasonBundleListResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/season_bundles", Url.getGameServerUrl (), accountId);
            RequestGet (url, callback, true);
        }

        /// <summary>
        /// Appends every member code of party under the given key, for example party1[]. An empty
        /// party adds nothing, and party must be non-null.
        /// </summary>
        void addPartyFields( string key, Party party )
        {
            DataCode.Value[] members = party.getMemberCodes ();
            for( int i = 0; i < members.Length; ++i )
                _formFields.Add (new KeyValue (key, ((uint)members[i]).ToString ()));
        }
    }
}
