/*
 * Holds the signed-in player's account state: currencies, avatars, supporters, friends, guild,
 * shop, posts, pets, buffs and several timers, and keeps that state in step with the server. Most
 * req methods send one SessionManager request with a lambda callback. On success the lambda copies
 * the response into fields and then runs the caller's callback; on failure it passes the result
 * code and the retry action to requestErrorAction. Many of these methods skip the request when a
 * collection is already filled or a timestamp field is recent enough, so those fields also act as
 * the cache state. Other code, and several methods here, reach this state through
 * Singleton<Account>.instance. Currency mutators clamp at PropertyTable maxima going up and at
 * zero going down.
 */
using Pelteto;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Derives from Singleton&lt;Account&gt;, so callers share one account object through
    /// Singleton&lt;Account&gt;.instance. The constructor creates the main collections up front.
    /// Some reference fields, such as the roulette, friend supporter, chat notice, extra buff and
    /// guild request lists, stay null until a setter or a server response fills them.
    /// </summary>
    public class Account : Singleton<Account>
    {
        /// <summary>
        /// Server-side account identifier. Nearly every SessionManager request in this class passes
        /// it as the first argument.
        /// </summary>
        public AccountId id;
        public string uuid;
        public string accountNick;
        /// <summary>
        /// Packed progress value computed as nation * 256 + region, so a higher nation always
        /// outranks any region of a lower one. The clearedRegion property raises it and never
        /// lowers it. Because the field is public, direct writes skip that rule.
        /// </summary>
        public int _clearedRegion;
        public AvatarId createdAvatarId;
        public string statusMessage;
        public Inventory inventory;
        public CostumeInventory costumeInventory;
        public PrefixInventory prefixInventory;
        public PetInventory petInventory;
        /// <summary>
        /// Replaced as a whole by setExpeditions when the server answers. checkCompletedExpeditions
        /// reads it to set expeditionFlag.
        /// </summary>
        public List<ExpeditionInfo> expeditions;
        public List<PostData> posts;
        /// <summary>
        /// Count of unseen posts per post tab. The constructor seeds all five tabs with zero, so
        /// the ++ in checkNewPostsCount and the indexer reads in hasNewPosts find every key they
        /// use.
        /// </summary>
        public Dictionary<DialogPost.PostTabType, int> newPosts;
        public List<GmMessageData> gmMessageList;
        /// <summary>
        /// Server UTC time of the last successful GM message fetch. It starts at default(DateTime),
        /// which puts the first reqUpdateGmMsgList call past its one-minute throttle.
        /// </summary>
        public DateTime gmMessageUpdateTime;
        /// <summary>
        /// Supporter data codes in party order. evolveSupporter replaces a pre-evolution code with
        /// the evolved one wherever it occurs.
        /// </summary>
        public List<DataCode.Value> sortedPartyMembers;
        public uint _slotCount;
        public charSelectState curCharSelectState;
        /// <summary>
        /// Avatars owned by the account in server order. sortAvatarsForSelect reorders this same
        /// list in place.
        /// </summary>
        private List<Avatar> _avatars;
        /// <summary>
        /// The selection is stored as an object reference, not an id. selectedAvatarId reads the id
        /// from it and resolves ids back to objects through findAvatarFromID.
        /// </summary>
        private Avatar _selectedAvatar;
        /// <summary>
        /// Owned supporters keyed by data code, compared with DataCodeComparer. Evolution re-keys
        /// an entry, and revertSupporters can swap the whole dictionary for a saved copy.
        /// </summary>
        private Dictionary<DataCode.Value, Supporter> _supporters;
        /// <summary>
        /// Supporter catalog entries keyed by supporter id. updateCatalogData rebuilds it together
        /// with _equipCatalogs.
        /// </summary>
        private Dictionary<int, CatalogData> _supporterCatalogs;
        /// <summary>
        /// Equipment catalog entries keyed by equipment data code. They are filled from catalog
        /// rows that carry a valid data code.
        /// </summary>
        private Dictionary<DataCode.Value, CatalogData> _equipCatalogs;
        /// <summary>
        /// Created on first access through achieveMgr. The managers below follow the same lazy
        /// pattern, so they cost nothing until used.
        /// </summary>
        private AchievementManager _achievementManager;
        private RelationshipManager _relationshipManager;
        private QuestManager _questManager;
        private PlatformGameService _platformGameService;
        private SeasonBundleController _seasonBundleController;
        /// <summary>
        /// TimeSpan.MinValue marks "not loaded yet". friendUpdateTerm replaces it on first read
        /// with a minute count from the property table.
        /// </summary>
        private TimeSpan _friendUpdateTerm;
        /// <summary>
        /// Current friends keyed by account id. addFriend also removes the same id from both
        /// pending request maps, which keeps the three maps apart.
        /// </summary>
        private Dictionary<AccountId, FriendAccountInfo> _friends;
        /// <summary>
        /// Time of the last full friend list fetch. MinValue makes the first staleness check in
        /// reqFriendList pass.
        /// </summary>
        private DateTime friendUpdateTime;
        /// <summary>
        /// Friend requests received from other accounts.
        /// </summary>
        private Dictionary<AccountId, FriendAccountInfo> _requestedFriends;
        private DateTime requestedFriendUpdateTime;
        /// <summary>
        /// Friend requests this account has sent.
        /// </summary>
        private Dictionary<AccountId, FriendAccountInfo> _requestFriendsByMe;
        private DateTime requestFriendByMeUpdateTime;
        /// <summary>
        /// Supporter data code mapped to an "unseen" flag. clearNewSupporters sets the flags to
        /// false but keeps the keys. updateSupporterNewFlag only adds missing keys, so a supporter
        /// that has been seen once is not flagged again.
        /// </summary>
        private Dictionary<DataCode.Value, bool> _newSupporters;
        /// <summary>
        /// Per stage type auto-skill and auto-move switches. The wrapper methods further down
        /// delegate to it.
        /// </summary>
        private AutoValues autoSkills;
        private List<Fish> _fishList;
        private ClearedTowersManager _clearedTowersManager;
        /// <summary>
        /// Set by checkCompletedExpeditions when at least one expedition's end time has passed.
        /// </summary>
        public bool expeditionFlag;
        public bool alreadyHasAccountInfo;
        /// <summary>
        /// Shop item code mapped to the time a free shop bonus was last received.
        /// isShopBonusCooltimeOver compares each entry against that item's cooldown.
        /// </summary>
        private Dictionary<DataCode.Value, DateTime> _latestShopBonusReceivedTimes;
        private List<ItemInfo> _rouletteRewardList;
        public List<RouletteWeeklyRewardItem> rouletteAccrueRewardList;
        /// <summary>
        /// Null until setRouletteCount or a successful reqRouletteUseInfo assigns it. Several
        /// roulette members read it without a null check.
        /// </summary>
        private AccountRouletteInfo _rouletteInfo;
        /// <summary>
        /// Shop data version. Zero means the shop was never loaded, which forces a fetch.
        /// updateShopInfo ignores responses with a lower version.
        /// </summary>
        public int shopVersion;
        /// <summary>
        /// Shop items grouped by the categories in _shopMenuList. Costume, equipment, raid
        /// equipment, supporter and pet items go to their own lists instead.
        /// </summary>
        public MultiSortedDictionary<ShopCategory, ShopItemInfo> shopItemList;
        public List<ShopItemInfo> costumeList;
        /// <summary>
        /// Equipment shop items split by equipment slot category. Normal items go here, every other
        /// equipment shop item goes to legendaryEquipmentList.
        /// </summary>
        public MultiSortedDictionary<EquipShopCategory, ShopItemInfo> normalEquipmentList;
        public MultiSortedDictionary<EquipShopCategory, ShopItemInfo> legendaryEquipmentList;
        public List<ShopItemInfo> petItemList;
        public MultiSortedDictionary<EquipShopCategory, ShopItemInfo> raidEquipmentList;
        public List<ShopItemInfo> supporterList;
        /// <summary>
        /// Per shop item purchase records from the server. setSalesPopupList uses their buy counts
        /// to drop sold-out items.
        /// </summary>
        public Dictionary<DataCode.Value, ShopBuyItemInfo> shopbuyItemList;
        /// <summary>
        /// Time of the last shop fetch. Lobby entry refetches after 15 minutes, the shop menu after
        /// 1 minute.
        /// </summary>
        private DateTime _shopItemUpdated;
        /// <summary>
        /// Time of the last inventory fetch, with the same 15 minute and 1 minute thresholds as the
        /// shop.
        /// </summary>
        private DateTime _inventoryUpdated;
        public List<DataCode.Value> attainmentList;
        /// <summary>
        /// Bit mask of completed tutorials. Bit n is set once TutorialCategory n is complete.
        /// </summary>
        private long _tutorial;
        private DailyDungeonData _dailyDungeonData;
        private List<FriendSupporterData> _friendSupporterList;
        /// <summary>
        /// Friend supporter currently picked for play. It is null when none is picked or after the
        /// picked one was used with auto pick turned off.
        /// </summary>
        private FriendSupporterData _friendSupporterData;
        public short guildShopRefreshCount;
        public DateTime guildShopRefreshTime;
        public RaidScoreInfo raidRankInfo;
        private List<BuffInfo> _buffList;
        private List<GameEvent> _gameEventList;
        /// <summary>
        /// Seconds until the soonest shown chat notice expires, capped at 300. getChatNotice
        /// recomputes it on every call.
        /// </summary>
        public int minimumRemainTime;
        private List<chatNoticeData> _chatNoticeDataList;
        /// <summary>
        /// Reused result list for getExtraBuffs. Each call clears and refills the same instance, so
        /// a list returned earlier changes too.
        /// </summary>
        private List<BuffTemplate> _extraBuffs;
        /// <summary>
        /// Shop categories shown in the generic shop menu. updateShopInfo rebuilds it in a fixed
        /// order.
        /// </summary>
        private List<ShopCategory> _shopMenuList;
        public uint totalwarTicket;
        /// <summary>
        /// Stored in UTC. The public totalwarTicketUseTime property converts to and from local
        /// time, and the two refresh fields below do the same.
        /// </summary>
        private DateTime totalwarTicketUseTimeUTC;
        public short totalwarTicketChargeCount;
        public int totalwarRefreshCount;
        private DateTime totalwarRefreshTimeUTC;
        public short totalwarShopRefreshCount;
        private DateTime totalwarShopRefreshTimeUTC;
        /// <summary>
        /// Sales popup templates that can be shown right now, keyed by shop item code.
        /// setSalesPopupList rebuilds it from the table and the current shop data.
        /// </summary>
        public Dictionary<DataCode.Value, SalesPopupTemplate> salesPopups;
        /// <summary>
        /// Sum of the display weights of all sales popups with a non-zero weight. It is the
        /// exclusive upper bound of the random draw in getSalesPopupItemCode.
        /// </summary>
        private int _totalWeight;
        /// <summary>
        /// Read by shouldShowDialogEvent, which suppresses the dialog event when continuous battle
        /// was active.
        /// </summary>
        public bool wasContinuousBattleActivated;
        public PetData mainPet;
        public PetData subPet;
        /// <summary>
        /// Pets taking part in the current game. Index 0 holds the main pet and index 1 the sub
        /// pet, which matches server slots 1 and 2.
        /// </summary>
        private PetData[] _ingamePetData;
        public byte petSlot;
        public byte petExpandCount;
        /// <summary>
        /// Compose stack counters, one per item grade. getComposeStack, setComposeStack and
        /// extinctionComposeStack reach them through the grade.
        /// </summary>
        private int _composeLegendStack;
        private int _composeArtifactStack;
        private int _composeMasterpiecStack;
        private int _composeNormalStack;
        /// <summary>
        /// Time of the last compose stack fetch. reqGetComposeStack skips the request while this is
        /// still today.
        /// </summary>
        private DateTime _composeUpdateTime;
        public List<SeasonEventCommonInfo> seasonEventShopInfo;

        /// <summary>
        /// Creates every dictionary keyed by DataCode.Value or AccountId with its matching
        /// comparer, so lookups use that comparer's equality and not the default one for the type.
        /// </summary>
        public Account()
        {
            this.accountNick = string.Empty;
            this.statusMessage = string.Empty;
            this.inventory = new Inventory();
            this.costumeInventory = new CostumeInventory();
            this.prefixInventory = new PrefixInventory();
            this.petInventory = new PetInventory();
            this.expeditions = new List<ExpeditionInfo>();
            this.posts = new List<PostData>();
            // The post tab map uses DialogPost.PostTableTypeComparer, and it starts with one zero
            // counter for each of the five tabs.
            Dictionary<DialogPost.PostTabType, int> dictionary = new Dictionary<DialogPost.PostTabType, int>(new DialogPost.PostTableTypeComparer());
            dictionary.Add(DialogPost.PostTabType.Shoes, 0);
            dictionary.Add(DialogPost.PostTabType.Gold, 0);
            dictionary.Add(DialogPost.PostTabType.Carrot, 0);
            dictionary.Add(DialogPost.PostTabType.Summon, 0);
            dictionary.Add(DialogPost.PostTabType.GmMsg, 0);
            this.newPosts = dictionary;
            this.gmMessageList = new List<GmMessageData>();
            // default(DateTime) equals DateTime.MinValue, so the first GM message refresh is never
            // throttled.
            this.gmMessageUpdateTime = default(DateTime);
            this.sortedPartyMembers = new List<DataCode.Value>();
            this._avatars = new List<Avatar>();
            this._supporters = new Dictionary<DataCode.Value, Supporter>(new DataCodeComparer());
            this._supporterCatalogs = new Dictionary<int, CatalogData>();
            this._equipCatalogs = new Dictionary<DataCode.Value, CatalogData>(new DataCodeComparer());
            // Sentinel value, see the friendUpdateTerm getter.
            this._friendUpdateTerm = TimeSpan.MinValue;
            this._friends = new Dictionary<AccountId, FriendAccountInfo>(new AccountIdComparer());
            this.friendUpdateTime = DateTime.MinValue;
            this._requestedFriends = new Dictionary<AccountId, FriendAccountInfo>(new AccountIdComparer());
            this.requestedFriendUpdateTime = DateTime.MinValue;
            this._requestFriendsByMe = new Dictionary<AccountId, FriendAccountInfo>(new AccountIdComparer());
            this.requestFriendByMeUpdateTime = DateTime.MinValue;
            this._newSupporters = new Dictionary<DataCode.Value, bool>(new DataCodeComparer());
            this.autoSkills = new AutoValues();
            this._fishList = new List<Fish>();
            this._latestShopBonusReceivedTimes = new Dictionary<DataCode.Value, DateTime>(new DataCodeComparer());
            this.shopItemList = new MultiSortedDictionary<ShopCategory, ShopItemInfo>();
            this.costumeList = new List<ShopItemInfo>();
            this.normalEquipmentList = new MultiSortedDictionary<EquipShopCategory, ShopItemInfo>();
            this.legendaryEquipmentList = new MultiSortedDictionary<EquipShopCategory, ShopItemInfo>();
            this.petItemList = new List<ShopItemInfo>();
            this.raidEquipmentList = new MultiSortedDictionary<EquipShopCategory, ShopItemInfo>();
            this.supporterList = new List<ShopItemInfo>();
            this.shopbuyItemList = new Dictionary<DataCode.Value, ShopBuyItemInfo>(new DataCodeComparer());
            this._shopItemUpdated = DateTime.MinValue;
            this._inventoryUpdated = DateTime.MinValue;
            this.attainmentList = new List<DataCode.Value>();
            this._buffList = new List<BuffInfo>();
            this._gameEventList = new List<GameEvent>();
            this._shopMenuList = new List<ShopCategory>();
            this.salesPopups = new Dictionary<DataCode.Value, SalesPopupTemplate>(new DataCodeComparer());
            // Two slots: main pet and sub pet.
            this._ingamePetData = new PetData[2];
            this.seasonEventShopInfo = new List<SeasonEventCommonInfo>();
            // reset() clears the avatar list, which is still empty here, and clears the new-friend
            // flag.
            this.reset();
        }

        /// <summary>
        /// Returns the live dictionary. Changes made through it change the account's catalog state
        /// directly.
        /// </summary>
        public Dictionary<int, CatalogData> supporterCatalogs
        {
            get
            {
                return this._supporterCatalogs;
            }
        }

        public Dictionary<DataCode.Value, CatalogData> equipCatalogs
        {
            get
            {
                return this._equipCatalogs;
            }
        }

        /// <summary>
        /// Created on first access so the account works without tower data until it is needed.
        /// </summary>
        public ClearedTowersManager clearedTowersManager
        {
            get
            {
                if (this._clearedTowersManager == null)
                {
                    this._clearedTowersManager = new ClearedTowersManager();
                }
                return this._clearedTowersManager;
            }
        }

        /// <summary>
        /// Set by setLastAttendanceRecord when a new attendance day arrives, and cleared by
        /// attendanceMenuChecked.
        /// </summary>
        public bool shouldShowAttendanceMenu { get; private set; }

        public bool shouldShowEventAttendanceMenu { get; private set; }

        private AttendanceReward _lastAttendanceRecord { get; set; }

        public short attendanceGroup { get; private set; }

        /// <summary>
        /// Raises the menu flag only when an earlier record exists, the new reward's group is
        /// non-zero, and the earlier record's receive date differs from the server date. The first
        /// record after login only primes the stored value. A call with reward null throws, because
        /// reward.group is read.
        /// </summary>
        public void setLastAttendanceRecord(AttendanceReward reward)
        {
            if (this._lastAttendanceRecord != null && reward.group != 0 && TimeManager.dateDiffWithServerTime(this._lastAttendanceRecord.recvTime) != 0)
            {
                this.shouldShowAttendanceMenu = true;
            }
            this._lastAttendanceRecord = reward;
            this.attendanceGroup = reward.group;
        }

        public void attendanceMenuChecked()
        {
            this.shouldShowAttendanceMenu = false;
        }

        public AttendanceReward getLastAttendanceRecord()
        {
            return this._lastAttendanceRecord;
        }

        /// <summary>
        /// Event attendance counterpart of _lastAttendanceRecord, driven by
        /// setLastAttendanceEventRecord.
        /// </summary>
        private AttendanceEventReward _lastAttendanceEventRecord { get; set; }

        public short attendanceEventGroup { get; private set; }

        /// <summary>
        /// Same rule as setLastAttendanceRecord, applied to event attendance: there must be an
        /// earlier record, a non-zero group and a changed receive date.
        /// </summary>
        public void setLastAttendanceEventRecord(AttendanceEventReward reward)
        {
            if (this._lastAttendanceEventRecord != null && reward.group != 0 && TimeManager.dateDiffWithServerTime(this._lastAttendanceEventRecord.recvTime) != 0)
            {
                this.shouldShowEventAttendanceMenu = true;
            }
            this._lastAttendanceEventRecord = reward;
            this.attendanceEventGroup = reward.group;
        }

        public void attendanceEventMenuChecked()
        {
            this.shouldShowEventAttendanceMenu = false;
        }

        public AttendanceEventReward getLastAttendanceEventRecord()
        {
            return this._lastAttendanceEventRecord;
        }

        public bool hasEventAttendance { get; private set; }

        /// <summary>
        /// Assumes event attendance is available, then turns the flag off when the last stored
        /// record is in the same group, was received on or after the event's start, and was the
        /// event's last day.
        /// </summary>
        public void checkHasEventAttendance(AttendanceEvent value)
        {
            hasEventAttendance = true;
            // isNull() is called on a property that may be null. It is presumably an extension
            // method, since the code calls it without a null check first.
            if (!_lastAttendanceEventRecord.isNull() && value.group == _lastAttendanceEventRecord.group 
                && _lastAttendanceEventRecord.recvTime >= value.startDate && _lastAttendanceEventRecord.isLastDay())
            {
                hasEventAttendance = false;
            }    
        }

        public void setNoEventAttendance()
        {
            hasEventAttendance = false;
        }

        /// <summary>
        /// Mileage values are filled from reqShopBonusInfo and raised by the add methods below when
        /// a purchase happens.
        /// </summary>
        public int normalMileagePoint { get; private set; }

        public void setNormalMileagePoint(int point)
        {
            normalMileagePoint = point;
        }

        public int normalMileageMax { get; private set; }

        public void setNormalMileageMax(int point)
        {
            normalMileageMax = point;
        }

        public int premiumMileagePoint { get; private set; }

        public void setPremiumMileagePoint(int point)
        {
            premiumMileagePoint = point;
        }

        public int premiumMileageMax { get; private set; }

        public void setPremiumMileageMax(int point)
        {
            premiumMileageMax = point;
        }

        public int normalSupporterCouponTimeInterval { get; private set; }

        public int premiumSupporterCouponTimeInterval { get; private set; }

        /// <summary>
        /// Adds one point per purchase. The "x10" variant below adds ten, for a ten-count purchase.
        /// </summary>
        public void addNormalMileage()
        {
            normalMileagePoint += 1;
        }

        public void addPremiumMileage()
        {
            premiumMileagePoint += 1;
        }

        public void addPremiumMileagex10()
        {
            premiumMileagePoint += 10;
        }

        public int getMileagePoint(bool isPremium)
        {
            if (isPremium)
            {
                return this.premiumMileagePoint;
            }
            return this.normalMileagePoint;
        }

        public int getMileageMax(bool isPremium)
        {
            if (isPremium)
            {
                return this.premiumMileageMax;
            }
            return this.normalMileageMax;
        }

        public bool hasNormalMileageReward { get; private set; }

        public bool hasPremiumMileageReward { get; private set; }

        public void setHasNormalMileageReward(bool hasReward)
        {
            hasNormalMileageReward = hasReward;
        }

        public void setHasPremiumMileageReward(bool hasReward)
        {
            hasPremiumMileageReward = hasReward;
        }

        /// <summary>
        /// Keeps the overflow instead of zeroing. For example, 130 points with a maximum of 100
        /// leaves 30 after a reward.
        /// </summary>
        public void resetNormalMileagePoint()
        {
            this.normalMileagePoint -= this.normalMileageMax;
        }

        public void resetPremiumMileagePoint()
        {
            this.premiumMileagePoint -= this.premiumMileageMax;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the code has no entry, because TryGetValue writes
        /// default(DateTime) on a miss, and that equals MinValue.
        /// </summary>
        public DateTime getShopBonusReceivedTime(DataCode.Value code)
        {
            DateTime value = DateTime.MinValue;
            this._latestShopBonusReceivedTimes.TryGetValue(code, out value);
            return value;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate code. Use updateShopBonusReceivedTime to overwrite
        /// an existing entry.
        /// </summary>
        public void addShopBonusReceivedTime(DataCode.Value itemCode, DateTime receivedTime)
        {
            this._latestShopBonusReceivedTimes.Add(itemCode, receivedTime);
        }

        public void updateShopBonusReceivedTime(DataCode.Value itemCode, DateTime receivedTime)
        {
            this._latestShopBonusReceivedTimes[itemCode] = receivedTime;
        }

        /// <summary>
        /// Zeroes the mileage values and clears the bonus times before sending, so until the
        /// response arrives the UI sees empty values. The caller's callback runs on both success
        /// and failure.
        /// </summary>
        public void reqShopBonusInfo(Action callback = null)
        {
            this.normalMileageMax = 0;
            this.premiumMileageMax = 0;
            this.normalMileagePoint = 0;
            this.premiumMileagePoint = 0;
            this._latestShopBonusReceivedTimes.Clear();
            MonoSingleton<SessionManager>.instance.getShopBonusInfo(Singleton<Account>.instance.id, new System.Action<RequestResultCode, ShopBonusInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // Both mileage maxima are fixed at 100 here, not taken from the response.
                    setNormalMileageMax(100);
                    setPremiumMileageMax(100);
                    setNormalMileagePoint(value.normalMileage);
                    setPremiumMileagePoint(value.premiumMileage);
                    this.normalSupporterCouponTimeInterval = value.normalSupporterCouponTimeInterval;
                    this.premiumSupporterCouponTimeInterval = value.premiumSupporterCouponTimeInterval;
                    // Add cannot collide here, because the dictionary was cleared before the
                    // request.
                    this.addShopBonusReceivedTime(PropertyTable.freeNormalSupporterSummon, value.normalBuyTime);
                    this.addShopBonusReceivedTime(PropertyTable.freePremiumSupporterSummon, value.premiumBuyTime);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// Returns true when any received bonus has finished its cooldown. Each item's cooldown is
        /// read from ShopItemTable in minutes and added to the received time converted to UTC. For
        /// example, received at 10:00 UTC with a 60 minute cooldown gives true from just after
        /// 11:00.
        /// </summary>
        public bool isShopBonusCooltimeOver(DateTime utcNow)
        {
            bool flag = false;
            using (Dictionary<DataCode.Value, DateTime>.Enumerator enumerator = this._latestShopBonusReceivedTimes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // TimeSpan(0, m, 0) takes hours, minutes and seconds, so the template's
                    // cooldown is taken as minutes.
                    TimeSpan d = new TimeSpan(0, BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(enumerator.Current.Key).getCooltime, 0);
                    // |= keeps the result true once any entry has expired, and the loop still
                    // visits the rest.
                    flag |= (enumerator.Current.Value.ToUniversalTime().Add(d) < utcNow);
                }
            }
            return flag;
        }

        public void setRouletteRewardList(List<ItemInfo> list)
        {
            this._rouletteRewardList = list;
        }

        public List<ItemInfo> rouletteRewardList()
        {
            return this._rouletteRewardList;
        }

        public AccountRouletteInfo rouletteInfo
        {
            get
            {
                return this._rouletteInfo;
            }
        }

        /// <summary>
        /// Reads _rouletteInfo directly, so it needs a prior setRouletteCount or roulette fetch.
        /// </summary>
        public int rouletteCount
        {
            get
            {
                return this._rouletteInfo.useCount;
            }
        }

        /// <summary>
        /// Creates the roulette info on demand, so the count can be set before any server data has
        /// arrived.
        /// </summary>
        public void setRouletteCount(int count)
        {
            if (this._rouletteInfo == null)
            {
                this._rouletteInfo = new AccountRouletteInfo();
            }
            this._rouletteInfo.useCount = count;
        }

        public DateTime latestRouletteUpdateTime { get; private set; }

        public void updateRouletteTime()
        {
            this.latestRouletteUpdateTime = TimeManager.serverTimeUTC;
        }

        /// <summary>
        /// On success stores the fresh roulette info and stamps latestRouletteUpdateTime. The
        /// callback runs on both success and failure.
        /// </summary>
        public void reqRouletteUseInfo(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getRouletteUseInfo(Singleton<Account>.instance.id, new System.Action<RequestResultCode, AccountRouletteInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.updateRouletteTime();
                    this._rouletteInfo = value;
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// First refreshes the lobby roulette badge, when the square scene exists, using the
        /// current local data. It then asks the server to refresh the connect time, unless the
        /// stored connect time is less than a minute old and falls on the same day of the year.
        /// </summary>
        public void reqRouletteAccrueTimeUpdate()
        {
            if (MonoSingleton<SquareManager>.hasInstance())
            {
                DialogLobby.instance.updateRouletteNewFlag(this.checkLobbyRouletteFlag());
            }
            // Throttle: skip the request when connectTime + 1 minute is still in the future and
            // the day of the year has not changed.
            if (this._rouletteInfo.connectTime + new TimeSpan(0, 1, 0) > TimeManager.serverTime && this._rouletteInfo.connectTime.DayOfYear == TimeManager.serverTime.DayOfYear)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.refreshRouletteConnectTime(Singleton<Account>.instance.id, new System.Action<RequestResultCode, RouletteConnectTime, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this._rouletteInfo.connectTime = value.connectTime;
                    this._rouletteInfo.connectMinute = value.connectMinute;
                    // A connect time that falls today triggers a re-fetch of the use info, so the
                    // count matches the new connect data.
                    if (DateTimeUtil.isToDay(this._rouletteInfo.connectTimeUTC))
                    {
                        this.reqRouletteUseInfo(null);
                    }
                }
                else if (requestResultCode.errorCode != (long)((ulong)PropertyTable.rouletteTimeError))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Decides whether the lobby shows the free roulette as available. The
        /// "time.free.gacha.term" property holds minute values separated by '/'. The value used is
        /// the one at index useCount, clamped to the last entry. The badge is shown when the
        /// minutes since connectTime plus connectMinute exceed that term and fewer than 5 spins
        /// were used. For example, terms "10/20/30" with useCount 1 need more than 20 minutes.
        /// </summary>
        private bool checkLobbyRouletteFlag()
        {
            string value = PropertyTable.getValue("time.free.gacha.term");
            string[] array = value.Split(new char[]
            {
                '/'
            });
            if (this._rouletteInfo == null)
            {
                return false;
            }
            // Mathf.Min keeps the index in range, so every use count past the last term reuses the
            // last term.
            int num = Mathf.Min(this._rouletteInfo.useCount, array.Length - 1);
            int num2 = Convert.ToInt32(array[num]);
            TimeSpan timeSpan = new TimeSpan(0, num2, 0);
            TimeSpan t = new TimeSpan(0, this._rouletteInfo.connectMinute, 0);
            TimeSpan timeSpan2 = (TimeManager.serverTime - this._rouletteInfo.connectTime).Add(t);
            return timeSpan.Ticks < timeSpan2.Ticks && 5 > this.rouletteCount;
        }

        public uint cash { get; private set; }

        public uint gold { get; private set; }

        public uint raidTicket { get; private set; }

        public uint bait { get; private set; }

        public uint subCash { get; private set; }

        public uint cashPoint { get; private set; }

        public byte cashPointUsedCount { get; private set; }

        public DateTime cashPointUpdateTime { get; private set; }

        /// <summary>
        /// Cash points can be claimed at most five times. The earned budget grows by 2 per started
        /// server hour, plus the stored cashPoint. Each claim costs countMaxCashPoint / 5. For
        /// example, with a max of 50 the step is 10; at 09:xx, 0 stored points and one claim used,
        /// (20 - 10) / 10 = 1, so another claim is allowed.
        /// </summary>
        public bool enableRecieveCashPoint
        {
            get
            {
                if ((int)this.cashPointUsedCount >= 5)
                {
                    return false;
                }
                uint num = (uint)((TimeManager.serverTime.Hour + 1) * 2) + (this.cashPoint - 0u);
                uint num2 = PropertyTable.countMaxCashPoint / 5u;
                uint num3 = (uint)this.cashPointUsedCount * num2;
                return 0 < (int)((num - num3) / num2);
            }
        }

        public uint equipExpansionItemCount { get; private set; }

        public uint prefixExpansionItemCount { get; private set; }

        public uint expandFatigueAmount { get; private set; }

        /// <summary>
        /// Total tower keys: charged keys plus free keys.
        /// </summary>
        public int towerKeyCounts
        {
            get
            {
                return this.towerChargedKeyCount + this.towerFreeKeyCount;
            }
        }

        public int towerChargedKeyCount { get; private set; }

        public short towerFreeKeyCount { get; private set; }

        public short towerMaxFreeKeyCount { get; private set; }

        public DateTime towerFreeKeyUpdateTimeUTC { get; private set; }

        /// <summary>
        /// The setter resolves the id through findAvatarFromID. An id that no avatar has, such as
        /// AvatarId.invalid, clears the selection.
        /// </summary>
        public AvatarId selectedAvatarId
        {
            get
            {
                return (this._selectedAvatar != null) ? this._selectedAvatar.id : AvatarId.invalid;
            }
            private set
            {
                this._selectedAvatar = findAvatarFromID(value);
            }
        }

        public List<Avatar> avatars
        {
            get
            {
                return this._avatars;
            }
        }

        /// <summary>
        /// True when at least one avatar is loaded.
        /// </summary>
        public bool hasAvatar
        {
            get
            {
                return avatars.Count > 0;
            }
        }

        public AchievementManager achieveMgr
        {
            get
            {
                if (this._achievementManager == null)
                {
                    this._achievementManager = new AchievementManager();
                }
                return this._achievementManager;
            }
        }

        public RelationshipManager relationshipMgr
        {
            get
            {
                if (this._relationshipManager == null)
                {
                    this._relationshipManager = new RelationshipManager();
                }
                return this._relationshipManager;
            }
        }

        public QuestManager questMgr
        {
            get
            {
                if (this._questManager == null)
                {
                    this._questManager = new QuestManager();
                }
                return this._questManager;
            }
        }

        public SeasonBundleController seasonBundleController
        {
            get
            {
                if (this._seasonBundleController == null)
                {
                    this._seasonBundleController = new SeasonBundleController();
                }
                return this._seasonBundleController;
            }
        }

        public PlatformGameService platformGameService
        {
            get
            {
                if (this._platformGameService == null)
                {
                    this._platformGameService = new PlatformGameService();
                }
                return this._platformGameService;
            }
        }

        /// <summary>
        /// When nothing is selected, the first avatar becomes selected as a side effect. The result
        /// is null only while there are no avatars.
        /// </summary>
        public Avatar activeAvatar
        {
            get
            {
                if (this._selectedAvatar == null && this.hasAvatar)
                {
                    this.selectedAvatarId = this._avatars[0].id;
                }
                return this._selectedAvatar;
            }
        }

        /// <summary>
        /// Returns a new list each call, so callers may sort or change it without touching the
        /// supporter dictionary.
        /// </summary>
        public List<Supporter> supporterValues
        {
            get
            {
                List<Supporter> list = new List<Supporter>();
                list.AddRange(this._supporters.Values);
                return list;
            }
        }

        /// <summary>
        /// Enumerates the live dictionary. Adding, removing or evolving supporters while the
        /// enumerator is in use makes the next MoveNext throw.
        /// </summary>
        public Dictionary<DataCode.Value, Supporter>.Enumerator supporters
        {
            get
            {
                return this._supporters.GetEnumerator();
            }
        }

        public int supporterCount
        {
            get
            {
                return this._supporters.Count;
            }
        }

        /// <summary>
        /// Party slots come from SupporterManager, not from this account's dictionary.
        /// </summary>
        public Supporter mainSupporter
        {
            get
            {
                return Singleton<SupporterManager>.instance.mainSupporter;
            }
        }

        /// <summary>
        /// Returns 0 when no main supporter is set. Otherwise returns the main supporter's NPC
        /// group code from its template.
        /// </summary>
        public int mainSupporterGroupCode
        {
            get
            {
                if (this.mainSupporter == null)
                {
                    return 0;
                }
                return this.mainSupporter.npcTemplate.npcGroupCode;
            }
        }

        public Supporter subSupporter
        {
            get
            {
                return Singleton<SupporterManager>.instance.subSupporter;
            }
        }

        public int subSupporterGroupCode
        {
            get
            {
                if (this.subSupporter == null)
                {
                    return 0;
                }
                return this.subSupporter.npcTemplate.npcGroupCode;
            }
        }

        public Dictionary<DataCode.Value, bool>.Enumerator newSupporters
        {
            get
            {
                return this._newSupporters.GetEnumerator();
            }
        }

        /// <summary>
        /// Unknown codes count as not new.
        /// </summary>
        public bool isNewSupporter(DataCode.Value datacode)
        {
            if (this._newSupporters.ContainsKey(datacode))
            {
                return this._newSupporters[datacode];
            }
            return false;
        }

        /// <summary>
        /// The setter ignores values at or below the current one, so progress only moves forward.
        /// For example, 515 followed by 514 keeps 515.
        /// </summary>
        public int clearedRegion
        {
            get
            {
                return this._clearedRegion;
            }
            set
            {
                if (this._clearedRegion < value)
                {
                    this._clearedRegion = value;
                }
            }
        }

        public Dictionary<AccountId, FriendAccountInfo> friends
        {
            get
            {
                return this._friends;
            }
        }

        public Dictionary<AccountId, FriendAccountInfo> requestedFriends
        {
            get
            {
                return this._requestedFriends;
            }
        }

        public Dictionary<AccountId, FriendAccountInfo> requestFriendsByMe
        {
            get
            {
                return this._requestFriendsByMe;
            }
        }

        /// <summary>
        /// Flag for the UI. reset() clears it.
        /// </summary>
        public bool newFriend { get; set; }

        public bool hasFriendReqeust
        {
            get
            {
                return 0 < this._requestedFriends.Count;
            }
        }

        /// <summary>
        /// True when at least one friend's last send time is more than a day old, which means that
        /// friend can be sent to again.
        /// </summary>
        public bool sendableFatigueToFriends
        {
            get
            {
                Dictionary<AccountId, FriendAccountInfo>.Enumerator enumerator = this._friends.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    FriendAccountInfo value = enumerator.Current.Value;
                    if (DateTimeUtil.isPassedMoreADay(value.sendTime))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool skipTutorialSave { get; set; }

        /// <summary>
        /// Loads the server tutorial mask and then adjusts it. If stageEnter was played but
        /// stageClear was not, the mask is reset, tutorials 1 and 2 are marked complete, and
        /// skipTutorialSave is set. Three tutorials are then marked complete in every case.
        /// </summary>
        public void setTutorial(long value)
        {
            this._tutorial = value;
            if (isPlayedTutorial(TutorialCategory.stageEnter) && !isPlayedTutorial(TutorialCategory.stageClear))
            {
                this.skipTutorialSave = true;
                this._tutorial = 0;
                // Marks categories 1 and 2 complete after the mask was wiped.
                for (int i = 1; i < 3; i++)
                {
                    this.completeTutorial((TutorialCategory)((byte)i));
                }
            }
            else
            {
                this.skipTutorialSave = false;
            }

            // These three are marked complete on every load, so they never become playable through
            // enableTutorial.
            this.completeTutorial(TutorialCategory.prefixAttach);
            this.completeTutorial(TutorialCategory.prefixComposite);
            this.completeTutorial(TutorialCategory.bonfire);
        }

        /// <summary>
        /// Sets bit n for category n. For example, category 3 ORs in 8.
        /// </summary>
        public void completeTutorial(TutorialCategory category)
        {
            this._tutorial |= 1L << (int)category;
        }

        /// <summary>
        /// Basic is always allowed. Categories below 13 also need the previous category to be
        /// played, so tutorials below 13 unlock in order. A category is enabled only while its own
        /// bit is still clear.
        /// </summary>
        public bool enableTutorial(TutorialCategory category)
        {
            if (category == TutorialCategory.Basic)
            {
                return true;
            }
            if ((byte)category < 13 && !isPlayedTutorial((TutorialCategory)((byte)category - 1)))
            {
                return false;
            }
            // 1 << category is computed as an int and then widened to long.
            return (this._tutorial & (long)(1 << (int)category)) == 0;
        }

        /// <summary>
        /// NONE and lower count as played. When the game is offline every tutorial counts as
        /// played, which keeps tutorials from starting offline.
        /// </summary>
        public bool isPlayedTutorial(TutorialCategory category)
        {
            if (TutorialCategory.NONE >= category)
            {
                return true;
            }
            if (MonoSingleton<GameManager>.instance.isOnline)
            {
                return !((this._tutorial & (long)(1 << (int)category)) == 0);
            }
            return true;
        }

        public DailyDungeonData dailyDungeonData
        {
            get
            {
                return this._dailyDungeonData;
            }
            private set
            {
                this._dailyDungeonData = value;
            }
        }

        /// <summary>
        /// On first read loads the refresh term in minutes from
        /// "time.force.friend.refresh.term.min". Later reads return the cached value until the
        /// setter replaces it.
        /// </summary>
        public TimeSpan friendUpdateTerm
        {
            get
            {
                if (TimeSpan.MinValue == this._friendUpdateTerm)
                {
                    this._friendUpdateTerm = new TimeSpan(0, (int)PropertyTable.getUint32("time.force.friend.refresh.term.min"), 0);
                }
                return this._friendUpdateTerm;
            }
            set
            {
                this._friendUpdateTerm = value;
            }
        }

        /// <summary>
        /// Clears the avatar list and the new-friend flag. The selected avatar reference is kept.
        /// </summary>
        public void reset()
        {
            this._avatars.Clear();
            this.newFriend = false;
        }

        public void addAvatar(Avatar avatar)
        {
            this._avatars.Add(avatar);
        }

        /// <summary>
        /// Removes the first avatar with the id. If it was the selected avatar, selection moves to
        /// the first remaining avatar, or is cleared when none remain. An unknown id changes
        /// nothing.
        /// </summary>
        public void deleteAvatar(AvatarId avatarId)
        {
            int i = 0;
            int count = this._avatars.Count;
            while (i < count)
            {
                Avatar avatar = this._avatars[i];
                if (avatar.id == avatarId)
                {
                    this._avatars.RemoveAt(i);
                    // This comparison still works after RemoveAt, because _selectedAvatar keeps
                    // pointing at the removed object.
                    if (this.selectedAvatarId == avatarId)
                    {
                        AvatarId avatarId2 = AvatarId.invalid;
                        if (this._avatars.Count > 0)
                        {
                            avatarId2 = this._avatars[0].id;
                        }
                        this.selectedAvatarId = avatarId2;
                    }
                    return;
                }
                i++;
            }
        }

        public void selectAvatar(AvatarId avatarId)
        {
            this.selectedAvatarId = avatarId;
        }

        /// <summary>
        /// Sorts the stored list in place: the selected avatar first, then by job type ascending,
        /// then by job step ascending. It returns the same list instance, not a copy.
        /// </summary>
        public List<Avatar> sortAvatarsForSelect()
        {
            this._avatars.Sort(new Comparison<Avatar>((lhs, rhs) =>
            {
                if (lhs.id == this.selectedAvatarId && rhs.id != this.selectedAvatarId)
                {
                    return -1;
                }
                if (rhs.id == this.selectedAvatarId && lhs.id != this.selectedAvatarId)
                {
                    return 1;
                }
                if (lhs.jobType < rhs.jobType)
                {
                    return -1;
                }
                if (lhs.jobType > rhs.jobType)
                {
                    return 1;
                }
                if (lhs.jobStep < rhs.jobStep)
                {
                    return -1;
                }
                if (lhs.jobStep > rhs.jobStep)
                {
                    return 1;
                }
                return 0;
            }));
            return this._avatars;
        }

        /// <summary>
        /// Returns null for an empty list or an index past the end. A negative index is not checked
        /// and throws in the list indexer.
        /// </summary>
        public Avatar getAvatar(int index)
        {
            if (this._avatars.Count == 0)
            {
                return null;
            }
            if (index >= this._avatars.Count)
            {
                return null;
            }
            return this._avatars[index];
        }

        /// <summary>
        /// Invalid codes return null without searching. Otherwise returns the first avatar whose
        /// data code matches.
        /// </summary>
        public Avatar findAvatarFromCode(DataCode.Value value)
        {
            if (!DataCode.isValid(value))
            {
                return null;
            }
            int i = 0;
            int count = this._avatars.Count;
            while (i < count)
            {
                Avatar avatar = this._avatars[i];
                if (avatar.dataCode == value)
                {
                    return avatar;
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// Linear search by id. Returns null when no avatar matches, which the selectedAvatarId
        /// setter uses to clear selection.
        /// </summary>
        public Avatar findAvatarFromID(AvatarId avatarId)
        {
            int i = 0;
            int count = this._avatars.Count;
            while (i < count)
            {
                Avatar avatar = this._avatars[i];
                if (avatar.id == avatarId)
                {
                    return avatar;
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// The counter rises once for every avatar visited before the check, so on a match it
        /// equals that avatar's index. For example, a match at position 2 returns 2.
        /// </summary>
        public int findAvatarIndexFromID(AvatarId avatarId)
        {
            int result = -1;
            int i = 0;
            int count = this._avatars.Count;
            while (i < count)
            {
                Avatar avatar = this._avatars[i];
                result++;
                if (avatar.id == avatarId)
                {
                    break;
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Builds the multiplayer snapshot of the active avatar: name, ids, level, up to ten
        /// equipped slots, skills, costume with two prefixes, representative supporter, and, when
        /// the stage type allows them, supporters and pets. Expects an active avatar and a
        /// representative supporter to exist, since both are dereferenced without checks.
        /// </summary>
        public MultiPlayUserInfo makeMultiPlayUserInfo(StageType.Value stageType)
        {
            Account instance = Singleton<Account>.instance;
            MultiPlayUserInfo multiPlayUserInfo = new MultiPlayUserInfo();
            multiPlayUserInfo.nickname = instance.accountNick;
            Avatar activeAvatar = instance.activeAvatar;
            BaseAvatarInfo baseAvatarInfo = new BaseAvatarInfo();
            baseAvatarInfo.name = activeAvatar.name;
            baseAvatarInfo.avatarId = activeAvatar.avatarId;
            baseAvatarInfo.accountId = (ulong)this.id;
            baseAvatarInfo.playerCode = (uint)activeAvatar.dataCode;
            baseAvatarInfo.level = (ushort)activeAvatar.currentLevel;
            baseAvatarInfo.experience = activeAvatar.currentExperience;
            baseAvatarInfo.equipments = new List<ItemInfo>();
            // Equipment slots 0 to 9 are read. Empty slots are skipped, and each entry keeps its
            // slot number.
            for (int i = 0; i < 10; i++)
            {
                EquipmentItem equippedItem = activeAvatar.getEquippedItem((EquipSlot.Value)i);
                if (equippedItem != null)
                {
                    ItemInfo item = new ItemInfo(equippedItem, i);
                    baseAvatarInfo.equipments.Add(item);
                }
            }
            baseAvatarInfo.skills = activeAvatar.makeSkillInfoList();
            multiPlayUserInfo.avatarInfo = baseAvatarInfo;
            CostumeItem currentCostumeItem = activeAvatar.currentCostumeItem;
            if (currentCostumeItem != null)
            {
                multiPlayUserInfo.costumeInfo = new ItemInfo(currentCostumeItem.itemCode, 1);
                // A costume has two prefix positions. Each one filled is copied together with its
                // blessed type.
                Prefix prefix = currentCostumeItem.prefixSlot.prefix[0];
                if (prefix != null)
                {
                    multiPlayUserInfo.costumeInfo.prefixCode1 = prefix.prefixCode;
                    multiPlayUserInfo.costumeInfo.blessed1 = prefix.blessedType;
                }
                Prefix prefix2 = currentCostumeItem.prefixSlot.prefix[1];
                if (prefix2 != null)
                {
                    multiPlayUserInfo.costumeInfo.prefixCode2 = prefix2.prefixCode;
                    multiPlayUserInfo.costumeInfo.blessed2 = prefix2.blessedType;
                }
            }
            multiPlayUserInfo.isCostumeVisible = !activeAvatar.isCostumeHide;
            multiPlayUserInfo.achievementRecord = activeAvatar.achievementRecord;
            multiPlayUserInfo.representSupporter = (int)this.representativeSupporterCode;
            // Reads currentLevel from representativeSupporter, which getSupporter resolves,
            // possibly through the same-group fallback.
            multiPlayUserInfo.level = (short)this.representativeSupporter.currentLevel;

            if (StageType.canSpawnSupporters(stageType))
            {
                Supporter mainSupporter = instance.mainSupporter;
                if (mainSupporter != null)
                {
                    BaseSupporterInfo baseSupporterInfo = new BaseSupporterInfo();
                    baseSupporterInfo.npcCode = (uint)mainSupporter.dataCode;
                    baseSupporterInfo.level = (ushort)mainSupporter.currentLevel;
                    baseSupporterInfo.experience = mainSupporter.currentExperience;
                    // Skill level falls back to 1 when the supporter has no active skill.
                    baseSupporterInfo.skillLevel = (ushort)(mainSupporter.activeSkill != null ? mainSupporter.activeSkill.level : 1);
                    baseSupporterInfo.equipments = new List<ItemInfo>();
                    for (int j = 0; j < 10; j++)
                    {
                        EquipmentItem equippedItem2 = mainSupporter.getEquippedItem((EquipSlot.Value)j);
                        if (equippedItem2 != null)
                        {
                            ItemInfo item = new ItemInfo(equippedItem2, j);
                            baseSupporterInfo.equipments.Add(item);
                        }
                    }
                    multiPlayUserInfo.isValidSupporter1 = true;
                    multiPlayUserInfo.supporter1 = baseSupporterInfo;
                }
                Supporter subSupporter = instance.subSupporter;
                if (subSupporter != null)
                {
                    BaseSupporterInfo baseSupporterInfo2 = new BaseSupporterInfo();
                    baseSupporterInfo2.npcCode = (uint)subSupporter.dataCode;
                    baseSupporterInfo2.level = (ushort)subSupporter.currentLevel;
                    baseSupporterInfo2.experience = subSupporter.currentExperience;
                    baseSupporterInfo2.skillLevel = (ushort)(subSupporter.activeSkill != null ? subSupporter.activeSkill.level : 1);
                    baseSupporterInfo2.equipments = new List<ItemInfo>();
                    for (int k = 0; k < 10; k++)
                    {
                        EquipmentItem equippedItem3 = subSupporter.getEquippedItem((EquipSlot.Value)k);
                        if (equippedItem3 != null)
                        {
                            ItemInfo item = new ItemInfo(equippedItem3, k);
                            baseSupporterInfo2.equipments.Add(item);
                        }
                    }
                    multiPlayUserInfo.isValidSupporter2 = true;
                    multiPlayUserInfo.supporter2 = baseSupporterInfo2;
                }
            }

            if (StageType.canSpawnPets(stageType))
            {
                PetData petData = instance.ingameMainPet;
                PetData petData2 = instance.ingameSubPet;
                // The pet lists are created only when at least one pet exists. Each add below is
                // guarded by the same pet check, so an add never hits a null list.
                if (petData != null || petData2 != null)
                {
                    if (multiPlayUserInfo.pets == null)
                    {
                        multiPlayUserInfo.pets = new List<PetInfo>(2);
                    }
                    else
                    {
                        multiPlayUserInfo.pets.Clear();
                    }
                    if (multiPlayUserInfo.petSkills == null)
                    {
                        multiPlayUserInfo.petSkills = new List<PetPassiveSkill>();
                    }
                    else
                    {
                        multiPlayUserInfo.petSkills.Clear();
                    }
                }
                if (petData != null)
                {
                    multiPlayUserInfo.pets.Add(petData.toPetInfo());
                    List<PetPassiveSkill> petPassiveSkills = petData.getPetPassiveSkills();
                    int j = 0;
                    int num = petPassiveSkills.Count;
                    while (j < num)
                    {
                        multiPlayUserInfo.petSkills.Add(petPassiveSkills[j]);
                        j++;
                    }
                }
                if (petData2 != null)
                {
                    multiPlayUserInfo.pets.Add(petData2.toPetInfo());
                    List<PetPassiveSkill> petPassiveSkills2 = petData2.getPetPassiveSkills();
                    int k = 0;
                    int num2 = petPassiveSkills2.Count;
                    while (k < num2)
                    {
                        multiPlayUserInfo.petSkills.Add(petPassiveSkills2[k]);
                        k++;
                    }
                }
            }
            return multiPlayUserInfo;
        }

        /// <summary>
        /// Stage index values below 7 do not count toward cleared-region progress. Otherwise packs
        /// nation and region as nation * 256 + region and raises clearedRegion. For example, nation
        /// 2 and region 3 give 515.
        /// </summary>
        public void updateClearedRegion(DataCode.Value sceneCode)
        {
            if (7 > SceneCode.getIndex(sceneCode))
            {
                return;
            }
            StageNation nation = SceneCode.getNation(sceneCode);
            byte region = SceneCode.getRegion(sceneCode);
            int num = (int)(byte)nation * 256 + (int)region;
            if (clearedRegion >= num)
            {
                return;
            }
            clearedRegion = num;
        }

        /// <summary>
        /// Swaps in a dictionary, typically one from copySupporters. Both share Supporter objects,
        /// so only membership and keys are restored, not changes made to those objects.
        /// </summary>
        public void revertSupporters(Dictionary<DataCode.Value, Supporter> supporters)
        {
            this._supporters = supporters;
        }

        /// <summary>
        /// Shallow copy with the same comparer. The dictionary is new but the Supporter objects are
        /// shared.
        /// </summary>
        public Dictionary<DataCode.Value, Supporter> copySupporters()
        {
            return new Dictionary<DataCode.Value, Supporter>(this._supporters, new DataCodeComparer());
        }

        /// <summary>
        /// Returns the first owned supporter in the same NPC group as npcCode, so any grade or
        /// evolution of that NPC matches.
        /// </summary>
        public Supporter findSupporterOfSameNpcGroup(DataCode.Value npcCode)
        {
            int npcGroupCode = NpcCode.getNpcGroupCode(npcCode);
            foreach (KeyValuePair<DataCode.Value, Supporter> current in this._supporters)
            {
                Supporter value = current.Value;
                if (NpcCode.getNpcGroupCode(value.dataCode) == npcGroupCode)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns DataCode.Value.Invalid when no owned supporter belongs to the group.
        /// </summary>
        public DataCode.Value findNpcCodeByGroupCode(int groupCode)
        {
            foreach (KeyValuePair<DataCode.Value, Supporter> current in this._supporters)
            {
                Supporter value = current.Value;
                if (NpcCode.getNpcGroupCode(value.dataCode) == groupCode)
                {
                    return value.dataCode;
                }
            }
            return DataCode.Value.Invalid;
        }

        public Supporter findNpcByGroupCode(int groupCode)
        {
            DataCode.Value dataCode = this.findNpcCodeByGroupCode(groupCode);
            if (dataCode != DataCode.Value.Invalid)
            {
                return this.getSupporter(dataCode);
            }
            return null;
        }

        /// <summary>
        /// Replaces all supporters. It passes applyNew false, so a full load does not mark anything
        /// as new.
        /// </summary>
        public void setSupporters(List<SupporterInfo> supporterInfo)
        {
            this._supporters.Clear();
            for (int i = 0; i < supporterInfo.Count; i++)
            {
                this.addSupporterInfo(supporterInfo[i], false);
            }
        }

        /// <summary>
        /// Rechecks every loaded supporter for the new flag. Supporters that already have an entry
        /// are not changed.
        /// </summary>
        public void updateSupporters()
        {
            foreach (KeyValuePair<DataCode.Value, Supporter> current in this._supporters)
            {
                this.updateSupporterNewFlag(current.Value);
            }
        }

        /// <summary>
        /// Updates the matching supporter from the server info, then checks its new flag.
        /// </summary>
        public void updateSupporter(SupporterInfo supporterInfo)
        {
            Supporter supporter = null;
            this._supporters.TryGetValue(supporterInfo.npcDataCode, out supporter);
            if (supporter != null)
            {
                supporter.update(supporterInfo);
            }
            this.updateSupporterNewFlag(supporter);
        }

        /// <summary>
        /// Builds the Supporter first, then ignores the call when that data code is already owned.
        /// The achievement update runs only when a supporter was actually added.
        /// </summary>
        public void addSupporterInfo(SupporterInfo supporterInfo, bool applyNew = true)
        {
            Supporter supporter = new Supporter(supporterInfo);
            if (this._supporters.ContainsKey(supporter.dataCode))
            {
                return;
            }
            this._supporters.Add(supporter.dataCode, supporter);
            if (applyNew)
            {
                this.updateSupporterNewFlag(supporter);
            }
            this.platformGameService.updateAchievement(new PlatformAchievementType[]
            {
                PlatformAchievementType.SupporterCount
            });
        }

        /// <summary>
        /// A supporter from a group already owned adds one card to the existing supporter.
        /// Otherwise a new supporter is created and flagged as new.
        /// </summary>
        public void addSupporter(DataCode.Value npcCode)
        {
            Supporter supporter = this.findSupporterOfSameNpcGroup(npcCode);
            if (supporter != null)
            {
                supporter.increaseCardCount(1);
            }
            else
            {
                SupporterInfo supporterInfo = new SupporterInfo();
                supporterInfo.npcCode = (uint)npcCode;
                this.addSupporterInfo(supporterInfo, true);
            }
        }

        /// <summary>
        /// Exact data code first, then any owned supporter of the same NPC group. This lets an old
        /// code still resolve after evolution.
        /// </summary>
        public Supporter getSupporter(DataCode.Value supporterCode)
        {
            Supporter supporter = null;
            this._supporters.TryGetValue(supporterCode, out supporter);
            if (supporter == null)
            {
                supporter = this.findSupporterOfSameNpcGroup(supporterCode);
            }
            return supporter;
        }

        /// <summary>
        /// Templates that are missing are skipped. A supporter is flagged once, when it has no
        /// entry yet and isNewbie() reports true.
        /// </summary>
        private void updateSupporterNewFlag(Supporter supporter)
        {
            if (supporter.npcTemplate == null)
            {
                return;
            }
            if (!this._newSupporters.ContainsKey(supporter.dataCode) && supporter.isNewbie())
            {
                this._newSupporters.Add(supporter.dataCode, true);
            }
        }

        public bool hasNewSupporter()
        {
            using (Dictionary<DataCode.Value, bool>.Enumerator enumerator = this._newSupporters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    bool value = enumerator.Current.Value;
                    if (value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the keys first, because setting dictionary values while enumerating its Keys
        /// collection would throw.
        /// </summary>
        public void clearNewSupporters()
        {
            List<DataCode.Value> list = new List<DataCode.Value>(this._newSupporters.Keys);
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                DataCode.Value key = list[i];
                this._newSupporters[key] = false;
                i++;
            }
        }

        public bool hasEvolSupporter()
        {
            using (Dictionary<DataCode.Value, Supporter>.Enumerator enumerator = this._supporters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Supporter value = enumerator.Current.Value;
                    if (value.isEvolutionable())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Renames the supporter everywhere: every normal and raid party, sortedPartyMembers, and
        /// the dictionary key. prevDataCode must be owned, because the indexer read throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        public void evolveSupporter(DataCode.Value evolutionDataCode, DataCode.Value prevDataCode)
        {
            SupporterManager instance = Singleton<SupporterManager>.instance;
            foreach (KeyValuePair<PartyType, NormalParty> current in instance.normalParties)
            {
                current.Value.evolveMember(evolutionDataCode, prevDataCode);
            }
            foreach (KeyValuePair<PartyType, RaidParty> current2 in instance.raidParties)
            {
                current2.Value.evolveMember(evolutionDataCode, prevDataCode);
            }
            int i = 0;
            int count = this.sortedPartyMembers.Count;
            while (i < count)
            {
                if (prevDataCode == this.sortedPartyMembers[i])
                {
                    this.sortedPartyMembers[i] = evolutionDataCode;
                }
                i++;
            }
            // Read the value before removing it. The indexer assignment then re-adds it under the
            // evolved code.
            Supporter value = this._supporters[prevDataCode];
            this._supporters.Remove(prevDataCode);
            this._supporters[evolutionDataCode] = value;
        }

        public Supporter representativeSupporter
        {
            get
            {
                return this.getSupporter(this.representativeSupporterCode);
            }
        }

        public DataCode.Value representativeSupporterCode { get; private set; }

        /// <summary>
        /// Base battle power of the current representative, recomputed on every read. It is
        /// compared with a candidate's power in needUpdateRepresentativeSupporter.
        /// </summary>
        private int _representativeSupporterBattlePower
        {
            get
            {
                return MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(this.representativeSupporter);
            }
        }

        /// <summary>
        /// Compares NPC groups, so an evolved form still counts as the same representative.
        /// </summary>
        public bool isRepresentativeSupporter(Supporter supporter)
        {
            return NpcCode.getNpcGroupCode(this.representativeSupporterCode) == NpcCode.getNpcGroupCode(supporter.dataCode);
        }

        /// <summary>
        /// Bonus = ceil(level / 25) * grade. For example, level 26 with grade 3 gives ceil(1.04) *
        /// 3 = 6. Returns 0 when no representative is set.
        /// </summary>
        public int getRepresentativeSupporterBonus()
        {
            if (this.representativeSupporterCode == DataCode.Value.Invalid)
            {
                return 0;
            }
            int npcGrade = (int)NpcCode.getNpcGrade(this.representativeSupporterCode);
            int currentLevel = this.representativeSupporter.currentLevel;
            int num = Mathf.CeilToInt((float)currentLevel / 25f) * npcGrade;
            return num;
        }

        /// <summary>
        /// Each early exit runs the callback right away: null avatar, non-supporter, a supporter
        /// outside the representative group, or no change needed. Only a real change goes to
        /// setRepresentative, which takes over the callback.
        /// </summary>
        public void checkUpdateRepresentativeSupporter(AvatarBase avatar, Action callback)
        {
            if (avatar == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            if (!avatar.isSupporter)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Supporter supporter = avatar as Supporter;
            if (!this.isRepresentativeSupporter(supporter))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            if (!this.needUpdateRepresentativeSupporter(supporter))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            this.setRepresentative(supporter, callback);
        }

        /// <summary>
        /// An update is needed when the data code differs, for example after evolution, or when the
        /// supporter's battle power no longer matches the representative's.
        /// </summary>
        public bool needUpdateRepresentativeSupporter(Supporter supporter)
        {
            bool flag = this.representativeSupporterCode != supporter.dataCode || this._representativeSupporterBattlePower != MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(supporter);
            return flag;
        }

        /// <summary>
        /// Loads the representative from the server and applies it locally. When supporters are
        /// loaded and the representative is found, it sends the locally computed battle power back
        /// to the server and runs the callback after that call succeeds. With no supporters loaded
        /// the callback runs right after the local update.
        /// </summary>
        public void getRepresentative(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getRepresentSupporter(this.id, this.id, new System.Action<RequestResultCode, RepresentSupporterInfo, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    RepresentSupporterInfo representSupporterInfo = result;
                    // The data code is rebuilt from the supporter id and grade that the server
                    // sent.
                    this.setRepresentativeSupporter(NpcCode.getDataCode(representSupporterInfo.supporterId, representSupporterInfo.grade), representSupporterInfo.experience);
                    if (this._supporters.Count > 0)
                    {
                        Supporter supporter = this.getSupporter(NpcCode.getDataCode(representSupporterInfo.supporterId, representSupporterInfo.grade));
                        if (supporter != null)
                        {
                            DataCode.Value npcCode = supporter.dataCode;
                            int power = MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(supporter);
                            MonoSingleton<SessionManager>.instance.setRepresentSupporter(this.id, npcCode, power, new System.Action<RequestResultCode, PublicResult, System.Action>((requestResultCode2, result2, retryCallback2) =>
                            {
                                if (SessionManager.isOK(requestResultCode2))
                                {
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                }
                                else
                                {
                                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode2, retryCallback2, null);
                                }
                            }));
                        }
                    }
                    else if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Computes code and power, returns when nothing changed, and otherwise sends the change to
        /// the server. The local state changes only after the server confirms, and then the
        /// callback runs.
        /// </summary>
        public void setRepresentative(Supporter supporter, Action callback)
        {
            DataCode.Value npcCode = supporter.dataCode;
            int power = MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(supporter);
            if (!this.needUpdateRepresentativeSupporter(supporter))
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.setRepresentSupporter(this.id, npcCode, power, new System.Action<RequestResultCode, PublicResult, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setRepresentativeSupporter(npcCode, supporter.currentExperience);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Converts the experience to a level through ExpTable and pushes the code and level to
        /// every avatar, so each avatar carries the same representative.
        /// </summary>
        private void setRepresentativeSupporter(DataCode.Value supporterCode, ulong exp)
        {
            this.representativeSupporterCode = supporterCode;
            ExpTemplate templateByExp = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp(exp);
            short level = (short)templateByExp.level;
            int i = 0;
            int count = this._avatars.Count;
            while (i < count)
            {
                Avatar avatar = this._avatars[i];
                avatar.setRepresentativeSupporter(this.representativeSupporterCode, level);
                i++;
            }
        }

        public List<FriendSupporterData> friendSupporterList
        {
            get
            {
                return this._friendSupporterList;
            }
        }

        public FriendSupporterData friendSupporterData
        {
            get
            {
                return this._friendSupporterData;
            }
        }

        public Supporter friendSupporter { get; private set; }

        /// <summary>
        /// Builds a standalone Supporter from the picked friend's representative data: code,
        /// experience and skill level. With no data picked it releases the current friend
        /// supporter.
        /// </summary>
        public void setFriendSupporter()
        {
            if (this._friendSupporterData == null)
            {
                this.releaseFriendSupporter();
                return;
            }
            SupporterInfo supporterInfo = new SupporterInfo();
            supporterInfo.npcCode = (uint)this._friendSupporterData.info.representSupporterId;
            supporterInfo.experience = this._friendSupporterData.info.representExperience;
            supporterInfo.skillLevel = this._friendSupporterData.info.skillLv;
            this.friendSupporter = new Supporter(supporterInfo);
        }

        public void releaseFriendSupporter()
        {
            this.friendSupporter = null;
        }

        /// <summary>
        /// Both paths only assign the field. A null argument clears the selection.
        /// </summary>
        public void setFriendSupporterData(FriendSupporterData data)
        {
            if (data == null)
            {
                this._friendSupporterData = null;
                return;
            }
            this._friendSupporterData = data;
        }

        /// <summary>
        /// Picks the first entry after sorting with FriendSupporterData.sortSupporters. The
        /// callback runs whether or not the list has entries.
        /// </summary>
        public void setFriendSupporterAutomatically(Action callback)
        {
            if (this._friendSupporterList == null || this._friendSupporterList.Count <= 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            this.sortFriendSupporterList();
            this.setFriendSupporterData(this._friendSupporterList[0]);
            if (callback != null)
            {
                callback();
            }
        }

        public bool hasFriendSupporterData()
        {
            return !(this.friendSupporterData == null);
        }

        /// <summary>
        /// Usable only when a friend supporter is picked, its cooldown has ended, and its owner is
        /// still in the friend list.
        /// </summary>
        public bool canUseFriendSupporter()
        {
            bool flag = this.friendSupporterData != null && !this.friendSupporterData.hasCoolTime && this.friends.ContainsKey(this.friendSupporterData.info.accountId);
            return flag;
        }

        public AccountId selectedFriendSupporterAccountId()
        {
            if (!this.hasFriendSupporterData())
            {
                return AccountId.invalid;
            }
            return this._friendSupporterData.info.accountId;
        }

        /// <summary>
        /// Stores the use time on the picked entry and on the list entry with the same account. It
        /// then picks again automatically or clears the pick, depending on the useFriendSupporter
        /// setting. Expects a picked entry, since _friendSupporterData is dereferenced first.
        /// </summary>
        public void updateFriendSupporterUseTime(DateTime lastUseTimeUTC)
        {
            this._friendSupporterData.updateUseTime(lastUseTimeUTC);
            int i = 0;
            int count = this._friendSupporterList.Count;
            while (i < count)
            {
                FriendSupporterData friendSupporterData = this._friendSupporterList[i];
                if (this._friendSupporterData.info.accountId == friendSupporterData.info.accountId)
                {
                    friendSupporterData.updateUseTime(lastUseTimeUTC);
                }
                i++;
            }
            if (Singleton<AccountSettingManager>.instance.setting.useFriendSupporter)
            {
                this.setFriendSupporterAutomatically(null);
            }
            else
            {
                this.setFriendSupporterData(null);
            }
        }

        /// <summary>
        /// Rebuilds the friend supporter list from the server and sorts it. The callback runs only
        /// on success.
        /// </summary>
        public void getFriendSupporterList(List<AccountId> friendList, Action callback)
        {
            MonoSingleton<SessionManager>.instance.getRepresentSupporterList(this.id, friendList, new System.Action<RequestResultCode, RepresentSupporterList, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (this._friendSupporterList == null)
                    {
                        this._friendSupporterList = new List<FriendSupporterData>();
                    }
                    else
                    {
                        this._friendSupporterList.Clear();
                    }
                    int i = 0;
                    int count = result.list.Count;
                    while (i < count)
                    {
                        RepresentSupporterListInfo representSupporterListInfo = result.list[i];
                        // Keeps entries only when the account id is non-zero, a representative is
                        // set, and the account is still a friend locally.
                        if ((ulong)representSupporterListInfo.accountId != 0uL && (int)representSupporterListInfo.representSupporterId != 0 && this._friends.ContainsKey(representSupporterListInfo.accountId))
                        {
                            FriendSupporterData item = new FriendSupporterData(representSupporterListInfo);
                            this._friendSupporterList.Add(item);
                        }
                        i++;
                    }
                    this.sortFriendSupporterList();
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        private void sortFriendSupporterList()
        {
            this._friendSupporterList.Sort(new Comparison<FriendSupporterData>(FriendSupporterData.sortSupporters));
        }

        /// <summary>
        /// Guild id set from outside through setMyGuildId.
        /// </summary>
        public int myGuildId { get; private set; }

        public void setMyGuildId(int guildID)
        {
            this.myGuildId = guildID;
        }

        public bool isInGuildHall { get; private set; }

        public void setLobbyType(bool isGuildHall)
        {
            this.isInGuildHall = isGuildHall;
        }

        public uint guildCoin { get; private set; }

        public DateTime guildTotalWarCompeteRewardDate { get; private set; }

        public Guild guild { get; private set; }

        public DateTime guildUpdateTime { get; private set; }

        public void resetGuildUpdateTime()
        {
            this.guildUpdateTime = DateTime.MinValue;
        }

        /// <summary>
        /// True once at least one minute has passed since guildUpdateTime. resetGuildUpdateTime
        /// sets MinValue, which forces this to true.
        /// </summary>
        public bool shouldUpdateGuildInfo()
        {
            return 1.0 <= (TimeManager.serverTime - this.guildUpdateTime).TotalMinutes;
        }

        public List<GuildSimpleInfo> joinRequestedGuildList { get; private set; }

        public List<GuildMemberInfo> joinRequestUserList { get; private set; }

        /// <summary>
        /// Expects a loaded guild, since guild is dereferenced without a check.
        /// </summary>
        public int getMyGuildLevel
        {
            get
            {
                return this.guild.guildInfo.guildLv;
            }
        }

        /// <summary>
        /// True only for a valid loaded guild whose master is this account. isGuildSubManager below
        /// checks subMaster the same way.
        /// </summary>
        public bool isGuildManager
        {
            get
            {
                return this.guild != null && this.guild.isValid && this.id == this.guild.guildInfo.master;
            }
        }

        public bool isGuildSubManager
        {
            get
            {
                return this.guild != null && this.guild.isValid && this.id == this.guild.guildInfo.subMaster;
            }
        }

        /// <summary>
        /// Drops the cached guild and both join request lists, and resets the update time so the
        /// next shouldUpdateGuildInfo returns true.
        /// </summary>
        public void resetGuild()
        {
            this.resetGuildUpdateTime();
            if (this.joinRequestedGuildList != null)
            {
                this.joinRequestedGuildList.Clear();
                this.joinRequestedGuildList = null;
            }
            if (this.joinRequestUserList != null)
            {
                this.joinRequestUserList.Clear();
                this.joinRequestUserList = null;
            }
            if (this.guild == null)
            {
                return;
            }
            this.guild.resetGuild();
            this.guild = null;
        }

        /// <summary>
        /// Applies the server's guild info. A guildId of 0 means no guild: attendance is cleared, a
        /// saved last guild is checked to tell the player what happened, and the guild main menu is
        /// closed. Otherwise the Guild object is rebuilt and the saved last guild id and name are
        /// kept current.
        /// </summary>
        public void setMyGuildInfo(MyGuildInfoResult result)
        {
            this.resetGuild();
            AccountSettingManager instance = Singleton<AccountSettingManager>.instance;
            ulong lastGuildId = instance.setting.lastGuildId;
            string lastGuildName = instance.setting.lastGuildName;
            if (result.guildId == 0)
            {
                ContentHelper.Guild.setGuildAttendance(DateTime.MinValue);
                this.isGuildExist(delegate
                {
                    if (MonoSingleton<DialogMenuManager>.instance.currnetMenu == SceneSubType.GuildMain)
                    {
                        Singleton<DialogBaseOrderController>.instance.back();
                    }
                });
                return;
            }
            // The guild id is saved only when none is stored yet. A stored name that differs is
            // refreshed further down.
            if (lastGuildId == 0uL)
            {
                instance.setting.lastGuildId = (ulong)result.guildId;
                instance.setting.lastGuildName = result.info.guildName;
                instance.save(false);
            }
            this.guild = new Guild(result.info);
            this.guild.setGuildMembers(result.memberList);
            this.guild.setGuildHistory(result.history);
            this.guild.setAttandance(result.attendance);
            if (lastGuildName != result.info.guildName)
            {
                instance.setting.lastGuildName = result.info.guildName;
                instance.save(false);
            }
        }

        /// <summary>
        /// Runs the saved-guild check only when no guild is loaded, or the loaded one has id 0, and
        /// a last guild id is saved. Otherwise it returns without calling the callback.
        /// </summary>
        public void isGuildExist(Action callback = null)
        {
            AccountSettingManager instance = Singleton<AccountSettingManager>.instance;
            ulong lastGuildId = instance.setting.lastGuildId;
            if ((this.guild == null || this.guild.guildId == 0) && lastGuildId != 0uL)
            {
                string lastGuildName = instance.setting.lastGuildName;
                this.checkGuildName(lastGuildId, lastGuildName, callback);
            }
        }

        /// <summary>
        /// Joined means a valid loaded guild with a non-zero guild id.
        /// </summary>
        public bool isGuildJoined()
        {
            return this.guild != null && this.guild.isValid && 0 != this.guild.guildInfo.guildId;
        }

        public bool isInRequestedJoin(int guildId)
        {
            if (this.joinRequestedGuildList == null)
            {
                return false;
            }
            int i = 0;
            int count = this.joinRequestedGuildList.Count;
            while (i < count)
            {
                int guildId2 = this.joinRequestedGuildList[i].guildId;
                if (guildId == guildId2)
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Creates the list on first use. A guild already in the list by id is not added again.
        /// </summary>
        public void addRequestedJoin(GuildSimpleInfo guildInfo)
        {
            if (this.joinRequestedGuildList == null)
            {
                this.joinRequestedGuildList = new List<GuildSimpleInfo>();
            }
            int i = 0;
            int count = this.joinRequestedGuildList.Count;
            while (i < count)
            {
                if (guildInfo.guildId == this.joinRequestedGuildList[i].guildId)
                {
                    return;
                }
                i++;
            }
            this.joinRequestedGuildList.Add(guildInfo);
        }

        /// <summary>
        /// Removes the first entry with the matching guild id. An empty or missing list does
        /// nothing.
        /// </summary>
        public void cancelRequestedJoin(int guildId)
        {
            if (this.joinRequestedGuildList == null || 0 >= this.joinRequestedGuildList.Count)
            {
                return;
            }
            int i = 0;
            int count = this.joinRequestedGuildList.Count;
            while (i < count)
            {
                int guildId2 = this.joinRequestedGuildList[i].guildId;
                if (guildId == guildId2)
                {
                    this.joinRequestedGuildList.RemoveAt(i);
                    return;
                }
                i++;
            }
        }

        public void clearJoinRequestedGuildList()
        {
            if (this.joinRequestedGuildList == null)
            {
                return;
            }
            this.joinRequestedGuildList.Clear();
            this.joinRequestedGuildList = null;
        }

        public void removeFromGuildMember(AccountId id)
        {
            if (this.guild == null || !this.guild.isValid)
            {
                return;
            }
            this.guild.removeFromGuildMember(id);
        }

        /// <summary>
        /// Adds the new member and removes that account from the pending join requests. A missing
        /// or invalid guild is ignored.
        /// </summary>
        public void addToGuildMember(GuildMemberInfo memberInfo)
        {
            if (this.guild == null || !this.guild.isValid)
            {
                return;
            }
            this.guild.addToGuildMember(memberInfo);
            this.removeFromRequestUserList(memberInfo.accountId);
        }

        public void removeFromRequestUserList(AccountId targetId)
        {
            if (this.joinRequestUserList == null)
            {
                return;
            }
            int i = 0;
            int count = this.joinRequestUserList.Count;
            while (i < count)
            {
                if (this.joinRequestUserList[i].accountId == targetId)
                {
                    this.joinRequestUserList.RemoveAt(i);
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Sets the update time on this account's own entry in the member list. Other members are
        /// not changed.
        /// </summary>
        public void setGuildAttendance(DateTime sTime)
        {
            if (this.guild == null || this.guild.guildMembers == null)
            {
                return;
            }
            List<GuildMemberInfo> guildMembers = this.guild.guildMembers;

            foreach (GuildMemberInfo value in guildMembers)
            {
                if (value.accountId == this.id)
                {
                    value.updateTime = sTime;
                    break;
                }
            }
        }

        /// <summary>
        /// Fetches this account's guild. With no guild, the update time goes to MinValue and the
        /// callback runs right away. With a guild, the time is stamped and the guild objects are
        /// loaded next; that request runs the callback. shouldLockUI is passed through to
        /// SessionManager.
        /// </summary>
        public void reqGetMyGuildInfo(Action callback, bool shouldLockUI)
        {
            MonoSingleton<SessionManager>.instance.getMyGuildInfo(this.id, new System.Action<RequestResultCode, MyGuildInfoResult, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (result.guildId == 0)
                    {
                        this.guildUpdateTime = DateTime.MinValue;
                        this.setMyGuildInfo(result);
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        this.guildUpdateTime = TimeManager.serverTime;
                        this.setMyGuildInfo(result);
                        this.reqGetGuildObjectAll(shouldLockUI, callback);
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }), shouldLockUI);
        }

        /// <summary>
        /// Needs a loaded guild, since guild.guildId is read to build the request. A successful
        /// reply with a list fills the guild's object info and then runs the callback.
        /// </summary>
        private void reqGetGuildObjectAll(bool shouldLockUI, Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getObjectAll(this.id, this.guild.guildId, new System.Action<RequestResultCode, GetObjectAllResult, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (result == null || result.list.Count == 0)
                    {
                        return;
                    }
                    this.guild.guildInfo.setGuildObjectInfo(result.list);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }), shouldLockUI);
        }

        /// <summary>
        /// Uses the cached list when it already has entries. Otherwise fetches this account's
        /// pending applications and appends them.
        /// </summary>
        public void reqJoinRequestedGuilds(Action callback)
        {
            if (this.joinRequestedGuildList == null)
            {
                this.joinRequestedGuildList = new List<GuildSimpleInfo>();
            }
            if (0 < this.joinRequestedGuildList.Count)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getApplylistPersonal(this.id, new System.Action<RequestResultCode, GuildSimpleList, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.joinRequestedGuildList.AddRange(result.list);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Replaces the pending member applications for the current guild. Needs a loaded guild.
        /// </summary>
        public void reqGetRequestJoinUserList(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getApplyListGuild(this.id, this.guild.guildId, new System.Action<RequestResultCode, GuildMemberResult, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (this.joinRequestUserList == null)
                    {
                        this.joinRequestUserList = new List<GuildMemberInfo>();
                    }
                    this.joinRequestUserList.Clear();
                    this.joinRequestUserList.AddRange(result.memberList);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Join history entries are looked up among pending applicants. Leave, deport and
        /// role-change entries are looked up among current members. Any other history type, or a
        /// missing guild, gives null.
        /// </summary>
        public GuildMemberInfo getGuildMemberInfo(GuildHistory.HistoryType type, AccountId accountId)
        {
            if (this.guild == null || !this.guild.isValid)
            {
                return null;
            }
            if (type == GuildHistory.HistoryType.Join)
            {
                if (this.joinRequestUserList == null)
                {
                    return null;
                }
                for (int i = 0; i < this.joinRequestUserList.Count; i++)
                {
                    GuildMemberInfo guildMemberInfo = this.joinRequestUserList[i];
                    if (guildMemberInfo.accountId == accountId)
                    {
                        return guildMemberInfo;
                    }
                }
                return null;
            }
            else
            {
                if (type == GuildHistory.HistoryType.Leave || type == GuildHistory.HistoryType.Deport || type == GuildHistory.HistoryType.AppointManager || type == GuildHistory.HistoryType.AppointSubManager || type == GuildHistory.HistoryType.ReleaseSubManager)
                {
                    List<GuildMemberInfo> guildMembers = this.guild.guildMembers;
                    if (guildMembers == null)
                    {
                        return null;
                    }
                    for (int i = 0; i < this.guild.guildMembers.Count; i++)
                    {
                        if (guildMembers[i].accountId == accountId)
                        {
                            return guildMembers[i];
                        }
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the idx of the last history entry, or 0 when there is none.
        /// </summary>
        private long currentlyGuildHistoryIdx()
        {
            List<GuildHistory> guildHistories = this.guild.guildHistories;
            long result = 0L;
            if (guildHistories != null && 0 < guildHistories.Count)
            {
                result = guildHistories[guildHistories.Count - 1].idx;
            }
            return result;
        }

        /// <summary>
        /// Caps the stored value at countMaxGuildCoin.
        /// </summary>
        public void setGuildCoin(uint n)
        {
            this.guildCoin = n;
            if (this.guildCoin > PropertyTable.countMaxGuildCoin)
            {
                this.guildCoin = PropertyTable.countMaxGuildCoin;
            }
        }

        /// <summary>
        /// Adds n and caps at the maximum; reaching the maximum exactly also stores the maximum.
        /// </summary>
        public void increaseGuildCoin(uint n)
        {
            if (this.guildCoin + n >= PropertyTable.countMaxGuildCoin)
            {
                this.guildCoin = PropertyTable.countMaxGuildCoin;
                return;
            }
            this.guildCoin += n;
        }

        /// <summary>
        /// Subtracts n when there is enough. Otherwise drops to zero instead of wrapping below
        /// zero.
        /// </summary>
        public void decreaseGuildCoin(uint n)
        {
            if (this.hasEnoughGuildCoin(n))
            {
                this.guildCoin -= n;
                return;
            }
            this.guildCoin = 0u;
        }

        public bool hasEnoughGuildCoin(uint n)
        {
            return this.guildCoin >= n;
        }

        public void setGuildTotalWarCompeteRewardTime(DateTime date)
        {
            this.guildTotalWarCompeteRewardDate = date;
        }

        /// <summary>
        /// Looks up the saved guild name to tell the player why they are no longer in it. The same
        /// id and name means the guild still exists and shows the deport message. Anything else
        /// shows the dissolution message. Both paths clear the saved guild and run the callback.
        /// </summary>
        private void checkGuildName(ulong guildId, string guildName, Action callback)
        {
            MonoSingleton<SessionManager>.instance.findGuild(Singleton<Account>.instance.id, guildName, new System.Action<RequestResultCode, GuildSimpleInfo, System.Action>((result, value, retryCallback) =>
            {
                if (SessionManager.isOK(result))
                {
                    if ((long)guildId == (long)((ulong)value.guildId) && guildName == value.guildName)
                    {
                        string message = string.Format(L10n.getText("txt_msg_guild_popup_deport_1"), value.guildName);
                        MonoSingleton<CommonMessageBox>.instance.showOk(message, null);
                    }
                    else
                    {
                        string message2 = string.Format(L10n.getText("txt_msg_guild_popup_dissolution_1"), guildName);
                        MonoSingleton<CommonMessageBox>.instance.showOk(message2, null);
                    }
                    AccountSettingManager instance = Singleton<AccountSettingManager>.instance;
                    instance.setting.lastGuildId = 0uL;
                    instance.setting.lastGuildName = string.Empty;
                    instance.save(true);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else if (ErrorCode.getIndex((DataCode.Value)result.errorCode) == 4001)
                {
                    string message3 = string.Format(L10n.getText("txt_msg_guild_popup_dissolution_1"), guildName);
                    MonoSingleton<CommonMessageBox>.instance.showOk(message3, null);
                    AccountSettingManager instance2 = Singleton<AccountSettingManager>.instance;
                    instance2.setting.lastGuildId = 0uL;
                    instance2.setting.lastGuildName = string.Empty;
                    instance2.save(true);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Lists the active avatar and the current main and sub supporters that can equip the item
        /// and meet its level requirement.
        /// </summary>
        public List<AvatarBase> getEquipableCurrentMember(EquipmentItem item)
        {
            List<AvatarBase> list = new List<AvatarBase>();
            if (item.canEquip(this.activeAvatar) && item.CheckLevel(this.activeAvatar.currentLevel))
            {
                list.Add(this.activeAvatar);
            }
            if (this.mainSupporter != null && item.canEquip(this.mainSupporter) && item.CheckLevel(this.mainSupporter.currentLevel))
            {
                list.Add(this.mainSupporter);
            }
            if (this.subSupporter != null && item.canEquip(this.subSupporter) && item.CheckLevel(this.subSupporter.currentLevel))
            {
                list.Add(this.subSupporter);
            }
            return list;
        }

        /// <summary>
        /// Same two checks as getEquipableCurrentMember, run over every owned supporter.
        /// </summary>
        public List<Supporter> getEquipableSupporters(EquipmentItem item)
        {
            List<Supporter> list = new List<Supporter>();
            using (Dictionary<DataCode.Value, Supporter>.Enumerator enumerator = this._supporters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Supporter value = enumerator.Current.Value;
                    if (item.canEquip(value) && item.CheckLevel(value.currentLevel))
                    {
                        list.Add(value);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sends a consumable gain to the matching currency. Shoes go to the active avatar's
        /// fatigue, and types without a case are ignored.
        /// </summary>
        public void gain(ConsumableItemType.Value type, uint amount)
        {
            switch (type)
            {
                case ConsumableItemType.Value.Shoes:
                    this.activeAvatar.increaseFatigue(amount);
                    break;
                case ConsumableItemType.Value.Gold:
                    this.increaseGold(amount);
                    break;
                case ConsumableItemType.Value.Cash:
                    this.increaseCash(amount);
                    break;
                case ConsumableItemType.Value.SubCash:
                    this.increaseSubCash(amount);
                    break;
                case ConsumableItemType.Value.RaidTicket:
                    this.increaseRaidTicket(amount);
                    break;
                case ConsumableItemType.Value.CashPoint:
                    this.increaseCashPoint(amount);
                    break;
                case ConsumableItemType.Value.TotalwarTicket:
                    this.increaseTotalwarTicket(amount);
                    break;
            }
        }

        /// <summary>
        /// Spends consumables. Only shoes, gold, cash, sub cash and raid tickets have cases here;
        /// any other type is ignored.
        /// </summary>
        public void use(ConsumableItemType.Value type, uint amount)
        {
            switch (type)
            {
                case ConsumableItemType.Value.Shoes:
                    this.activeAvatar.decreaseFatigue(amount);
                    break;
                case ConsumableItemType.Value.Gold:
                    this.decreaseGold(amount);
                    break;
                case ConsumableItemType.Value.Cash:
                    this.decreaseCash(amount);
                    break;
                case ConsumableItemType.Value.SubCash:
                    this.decreaseSubCash(amount);
                    break;
                case ConsumableItemType.Value.RaidTicket:
                    this.decreaseRaidTicket(amount);
                    break;
            }
        }

        /// <summary>
        /// The total war ticket check ignores amount and only needs one ticket. Payment values 101
        /// to 499 are fish types, checked against the fish list. Any other unlisted method counts
        /// as affordable.
        /// </summary>
        public bool hasEnoughPayment(PaymentMethod payment, uint amount)
        {
            switch (payment)
            {
                case PaymentMethod.Gold:
                    return this.hasEnoughGold(amount);
                case PaymentMethod.Cash:
                    return this.hasEnoughCash(amount);
                case PaymentMethod.SubCash:
                    return this.hasEnoughSubCash(amount);
                case PaymentMethod.WeaponShard:
                    return this.hasEnoughWeaponShard(amount);
                case PaymentMethod.ArmorShard:
                    return this.hasEnoughArmorShard(amount);
                case PaymentMethod.AccessoryShard:
                    return this.hasEnoughAccessoryShard(amount);
                case PaymentMethod.AdventureCoin:
                    return this.hasEnoughAdventurCoin(amount);
                case PaymentMethod.RaidTicket:
                    return this.hasEnoughRaidTicket(amount);
                case PaymentMethod.TotalTicket:
                    return this.hasEnoughTotalWarTicket();
                case PaymentMethod.GuildCoin:
                    return this.hasEnoughGuildCoin(amount);
                case PaymentMethod.RaidCoin:
                    return this.hasEnoughRaidCoin(amount);
                case PaymentMethod.ReflectingShard:
                    return this.hasEnoughReflectingShard(amount);
                default:
                    // Fish payment methods share their numeric value with the fish type, so the
                    // method itself is passed on for the lookup.
                    if (101 <= (int)payment && 499 >= (int)payment)
                    {
                        return this.hasEnougFish(payment, amount);
                    }
                    return true;
            }
        }

        /// <summary>
        /// Shows the "not enough" message for the method. Fish methods 101 to 499 share one fish
        /// message, and any method without a case shows nothing.
        /// </summary>
        public void notEnoughPaymentMessage(PaymentMethod payment, Action<MessageBoxAction> callback = null)
        {
            switch (payment)
            {
                case PaymentMethod.Gold:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), callback);
                    return;
                case PaymentMethod.Cash:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_cash"), callback);
                    return;
                case PaymentMethod.SubCash:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_subcash"), callback);
                    return;
                case PaymentMethod.WeaponShard:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_weapon_manashard"), callback);
                    return;
                case PaymentMethod.ArmorShard:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_armor_manashard"), callback);
                    return;
                case PaymentMethod.AccessoryShard:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_accessory_manashard"), callback);
                    return;
                case PaymentMethod.AdventureCoin:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_adventurecoin"), callback);
                    return;
                case PaymentMethod.GuildCoin:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_guildcoin"), callback);
                    return;
                case PaymentMethod.RaidCoin:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_raidcoin"), callback);
                    return;
                case PaymentMethod.ReflectingShard:
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_reflectingshard"), callback);
                    return;
                default:
                    if (101 <= (int)payment && 499 >= (int)payment)
                    {
                        MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_fish"), callback);
                    }
                    return;
            }
        }

        public void setGold(uint n)
        {
            this.gold = n;
        }

        /// <summary>
        /// Compares against max - n instead of computing gold + n, which keeps the uint sum from
        /// overflowing. For example, with max 1000, gold 950 and n 100, 950 &gt;= 900 caps gold at
        /// 1000. Quest progress and the platform gold achievement are updated after the change.
        /// </summary>
        public void increaseGold(uint n)
        {
            if (this.gold >= PropertyTable.countMaxGold - n)
            {
                this.gold = PropertyTable.countMaxGold;
            }
            else
            {
                this.gold += n;
            }
            this.questMgr.updatedQuestInfo(new QuestUpdateInfo(QuestTargetType.OwnGoldAmount, false, this.gold));
            this.platformGameService.updateAchievement(new PlatformAchievementType[]
            {
                PlatformAchievementType.GoldCount
            });
        }

        /// <summary>
        /// Falls to zero instead of wrapping below zero.
        /// </summary>
        public void decreaseGold(uint n)
        {
            if (this.hasEnoughGold(n))
            {
                this.gold -= n;
                return;
            }
            this.gold = 0u;
        }

        public bool hasEnoughGold(uint n)
        {
            return this.gold >= n;
        }

        public void setCash(uint n)
        {
            this.cash = n;
        }

        /// <summary>
        /// Same overflow-free cap as increaseGold, using countMaxCash. No quest or achievement
        /// update happens for cash.
        /// </summary>
        public void increaseCash(uint n)
        {
            if (this.cash >= PropertyTable.countMaxCash - n)
            {
                this.cash = PropertyTable.countMaxCash;
            }
            else
            {
                this.cash += n;
            }
        }

        public void decreaseCash(uint n)
        {
            if (this.hasEnoughCash(n))
            {
                this.cash -= n;
                return;
            }
            this.cash = 0u;
        }

        public bool hasEnoughCash(uint n)
        {
            return this.cash >= n;
        }

        public void setSubCash(uint n)
        {
            this.subCash = n;
        }

        /// <summary>
        /// Same overflow-free cap, using countMaxSubcash.
        /// </summary>
        public void increaseSubCash(uint n)
        {
            if (this.subCash >= PropertyTable.countMaxSubcash - n)
            {
                this.subCash = PropertyTable.countMaxSubcash;
            }
            else
            {
                this.subCash += n;
            }
        }

        public void decreaseSubCash(uint n)
        {
            if (this.hasEnoughSubCash(n))
            {
                this.subCash -= n;
                return;
            }
            this.subCash = 0u;
        }

        public bool hasEnoughSubCash(uint n)
        {
            return this.subCash >= n;
        }

        /// <summary>
        /// Sets point, used count and update time together. rewardCashPoints and
        /// updateCashPointInfo compare that time with today.
        /// </summary>
        public void initCashPoints(byte point, byte count, DateTime time)
        {
            this.cashPoint = (uint)point;
            this.cashPointUsedCount = count;
            this.cashPointUpdateTime = time;
        }

        /// <summary>
        /// Adds first and then caps at countMaxCashPoint.
        /// </summary>
        public void increaseCashPoint(uint point)
        {
            this.cashPoint += point;
            if (this.cashPoint > PropertyTable.countMaxCashPoint)
            {
                this.cashPoint = PropertyTable.countMaxCashPoint;
            }
        }

        public void resetCashPoint()
        {
            this.initCashPoints(0, 0, TimeManager.serverTime);
        }

        /// <summary>
        /// Clears yesterday's points before adding today's rewards. Only consumable rewards of the
        /// CashPoint type count.
        /// </summary>
        public void rewardCashPoints(List<ItemInfo> rewardList)
        {
            if (!DateTimeUtil.isToDay(this.cashPointUpdateTime))
            {
                this.resetCashPoint();
            }
            for (int i = 0; i < rewardList.Count; i++)
            {
                ItemInfo itemInfo = rewardList[i];
                if (DataCode.getCodeType(itemInfo.itemDataCode) == CodeType.Value.ConsumableItem && ConsumableItemCode.getType(itemInfo.itemDataCode) == ConsumableItemType.Value.CashPoint)
                {
                    this.increaseCashPoint((uint)itemInfo.itemCount);
                }
            }
        }

        public void setCashPointUsedCount(byte count)
        {
            this.cashPointUsedCount = count;
        }

        /// <summary>
        /// Resets the points when the stored update time is not today, then runs the callback. No
        /// request is sent.
        /// </summary>
        public void updateCashPointInfo(Action callback)
        {
            if (!DateTimeUtil.isToDay(this.cashPointUpdateTime))
            {
                this.resetCashPoint();
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Replaces the fish list from the server. The callback runs on both success and failure.
        /// </summary>
        public void reqFishBowl(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getFishBowl(this.id, new System.Action<RequestResultCode, FishBowl, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setFishList(value);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        public void setBait(uint value)
        {
            this.bait = value;
        }

        public void decreaseBait(uint value)
        {
            this.bait -= value;
        }

        public List<Fish> getFishList()
        {
            return this._fishList;
        }

        /// <summary>
        /// A null bowl leaves the current list unchanged.
        /// </summary>
        public void setFishList(FishBowl fishBowl)
        {
            if (fishBowl == null)
            {
                return;
            }
            this._fishList.Clear();
            this._fishList.AddRange(fishBowl.list);
        }

        /// <summary>
        /// Sets the stored count for the fish's type. It refuses, returning false, when the stored
        /// value is already 99999 or more. An unknown type is appended as a new entry.
        /// </summary>
        public bool setFish(Fish fish)
        {
            for (int i = 0; i < this._fishList.Count; i++)
            {
                if (this._fishList[i].type == fish.type)
                {
                    if (this._fishList[i].value >= 99999)
                    {
                        return false;
                    }
                    this._fishList[i].value = fish.value;
                    return true;
                }
            }
            this._fishList.Add(fish);
            return true;
        }

        /// <summary>
        /// Adds to the existing entry of the same type, or appends the fish when the type is new.
        /// </summary>
        public void addFish(Fish fish)
        {
            for (int i = 0; i < this._fishList.Count; i++)
            {
                if (this._fishList[i].type == fish.type)
                {
                    this._fishList[i].value += fish.value;
                    return;
                }
            }
            this._fishList.Add(fish);
        }

        /// <summary>
        /// Fish entries are matched by comparing their type with the payment method's numeric
        /// value.
        /// </summary>
        public void decreaseFish(PaymentMethod payMethod, uint amount)
        {
            for (int i = 0; i < this._fishList.Count; i++)
            {
                if (this._fishList[i].type == (int)payMethod)
                {
                    this._fishList[i].value -= (int)amount;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns false when the account has no entry for this fish type.
        /// </summary>
        public bool hasEnougFish(PaymentMethod payMethod, uint amount)
        {
            for (int i = 0; i < this._fishList.Count; i++)
            {
                if (this._fishList[i].type == (int)payMethod)
                {
                    return this._fishList[i].value >= (int)amount;
                }
            }
            return false;
        }

        public int weaponShardCount()
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.weaponShardCode);
        }

        /// <summary>
        /// Plays the sell sound and removes n weapon shards from the inventory. The armor and
        /// accessory versions below work the same way.
        /// </summary>
        public void decreaseWeaponShard(uint n)
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
            this.inventory.decreaseAmount(PropertyTable.weaponShardCode, (int)n);
        }

        public bool hasEnoughWeaponShard(uint n)
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.weaponShardCode) >= n;
        }

        public int armorShardCount()
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.armorShardCode);
        }

        public void decreaseArmorShard(uint n)
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
            this.inventory.decreaseAmount(PropertyTable.armorShardCode, (int)n);
        }

        public bool hasEnoughArmorShard(uint n)
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.armorShardCode) >= n;
        }

        public int accessoryShardCount()
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.accessoryShardCode);
        }

        public void decreaseAccessoryShard(uint n)
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Sell_001");
            this.inventory.decreaseAmount(PropertyTable.accessoryShardCode, (int)n);
        }

        public bool hasEnoughAccessoryShard(uint n)
        {
            return this.inventory.getConsumeItemAmount(PropertyTable.accessoryShardCode) >= n;
        }

        public int getManaShard(DataCode.Value code)
        {
            return this.inventory.getConsumeItemAmount(code);
        }

        public int getManaShard(ConsumableItemType.ManaShardType type)
        {
            return this.getManaShard(this.getManaShardCode(type));
        }

        /// <summary>
        /// Builds the mana shard data code from the shard type.
        /// </summary>
        public DataCode.Value getManaShardCode(ConsumableItemType.ManaShardType type)
        {
            return ConsumableItemCode.getDataCode(1, (int)type);
        }

        public bool hasManaShard(ConsumableItemType.ManaShardType type, int n)
        {
            int manaShard = this.getManaShard(type);
            return manaShard > n;
        }

        public void decreaseManaShard(DataCode.Value datacode, int n)
        {
            this.inventory.decreaseAmount(datacode, n);
        }

        public void decreaseManaShard(ConsumableItemType.ManaShardType type, int n)
        {
            DataCode.Value manaShardCode = this.getManaShardCode(type);
            this.decreaseManaShard(manaShardCode, n);
        }

        public void setRaidTicket(uint n)
        {
            this.raidTicket = n;
        }

        public void increaseRaidTicket(uint n)
        {
            if (this.raidTicket >= PropertyTable.countMaxRaidTicket - n)
            {
                this.raidTicket = PropertyTable.countMaxRaidTicket;
            }
            else
            {
                this.raidTicket += n;
            }
        }

        public void decreaseRaidTicket(uint n)
        {
            if (this.hasEnoughRaidTicket(n))
            {
                this.raidTicket -= n;
                return;
            }
            this.raidTicket = 0u;
        }

        public bool hasEnoughRaidTicket(uint n)
        {
            return this.raidTicket >= n;
        }

        /// <summary>
        /// Raid coins, read and set only through the methods below.
        /// </summary>
        public uint _raidCoin { get; private set; }

        public void setRaidCoin(uint n)
        {
            this._raidCoin = n;
        }

        /// <summary>
        /// Caps raid coins with PropertyTable.countMaxGuildCoin, the same constant guild coins use,
        /// in the same overflow-free way as gold.
        /// </summary>
        public void increaseRaidCoin(uint n)
        {
            if (this._raidCoin >= PropertyTable.countMaxGuildCoin - n)
            {
                this._raidCoin = PropertyTable.countMaxGuildCoin;
            }
            else
            {
                this._raidCoin += n;
            }
        }

        /// <summary>
        /// True once raid coins have reached the shared cap.
        /// </summary>
        public bool isMaxRaidCoin()
        {
            if (this._raidCoin >= PropertyTable.countMaxGuildCoin)
            {
                return true;
            }
            return false;
        }

        public void decreaseRaidCoin(uint n)
        {
            if (this.hasEnoughRaidCoin(n))
            {
                this._raidCoin -= n;
                return;
            }
            this._raidCoin = 0u;
        }

        public bool hasEnoughRaidCoin(uint n)
        {
            return this._raidCoin >= n;
        }

        public uint reflectingShard { get; private set; }

        public void setReflectingShard(uint n)
        {
            this.reflectingShard = n;
        }

        /// <summary>
        /// Same overflow-free cap as gold, using countMaxReflectingShard.
        /// </summary>
        public void increaseReflectingShard(uint n)
        {
            if (this.reflectingShard >= PropertyTable.countMaxReflectingShard - n)
            {
                this.reflectingShard = PropertyTable.countMaxReflectingShard;
            }
            else
            {
                this.reflectingShard += n;
            }
        }

        public void decreaseReflectingShard(uint n)
        {
            if (this.hasEnoughReflectingShard(n))
            {
                this.reflectingShard -= n;
                return;
            }
            this.reflectingShard = 0u;
        }

        public bool hasEnoughReflectingShard(uint n)
        {
            return this.reflectingShard >= n;
        }

        /// <summary>
        /// Light stones are inventory items, not a counter. A missing item reads as 0.
        /// </summary>
        public uint lightStoneAmount
        {
            get
            {
                InventoryItem item = this.inventory.getItemByCode((DataCode.Value)PropertyTable.lightStoneCode);
                if (item == null)
                {
                    return 0u;
                }
                return (uint)item.amount;
            }
        }

        public void decreaseLightStone(int amount)
        {
            this.inventory.use((DataCode.Value)PropertyTable.lightStoneCode, amount);
        }

        /// <summary>
        /// The three raid rank getters expect raidRankInfo to be loaded;
        /// raidRankInfoNullOrCheckTime reports when it is not.
        /// </summary>
        public int getMyRaidRankScore
        {
            get
            {
                return this.raidRankInfo.score;
            }
        }

        public long getMyRaidRank
        {
            get
            {
                return this.raidRankInfo.rank;
            }
        }

        public float getMyRaidRankRatio
        {
            get
            {
                return this.raidRankInfo.rankRatio;
            }
        }

        /// <summary>
        /// True when no raid rank data is loaded or the current time is outside the valid PvP
        /// window.
        /// </summary>
        public bool raidRankInfoNullOrCheckTime
        {
            get
            {
                return this.raidRankInfo == null || !TimeManager.isValidPvPTime;
            }
        }

        /// <summary>
        /// Does nothing outside the PvP window, and the callback does not run then. On success
        /// stores the score info and then runs the callback.
        /// </summary>
        public void reqMyRaidRankInfo(Action callback = null)
        {
            if (!TimeManager.isValidPvPTime)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getRaidInfo(this.id, new System.Action<RequestResultCode, RaidScoreInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.raidRankInfo = value;
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        public void setEquipExpandCount(uint count)
        {
            this.equipExpansionItemCount = count;
        }

        public void addEquipExpandCount()
        {
            this.equipExpansionItemCount += 1u;
        }

        public void setPrefixBagExpandCount(uint count)
        {
            this.prefixExpansionItemCount = count;
        }

        public void addPrefixBagExpandCount()
        {
            this.prefixExpansionItemCount += 1u;
        }

        public void setExpandFatigueCount(uint count)
        {
            this.expandFatigueAmount = count;
        }

        public void addExpandFatigueCount(uint count)
        {
            this.expandFatigueAmount += count;
        }

        /// <summary>
        /// Replaces the cached posts. The same filters as AddPosts apply.
        /// </summary>
        private void SetPosts(List<PostData> newPosts)
        {
            this.posts.Clear();
            this.AddPosts(newPosts);
        }

        /// <summary>
        /// Converts each post's times to local time, drops posts that have expired, skips ids
        /// already cached, and counts each added post toward its tab's new count. Posts with an
        /// infinite expiry time are never dropped.
        /// </summary>
        private void AddPosts(List<PostData> newPosts)
        {
            if (newPosts == null || newPosts.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < newPosts.Count; i++)
            {
                PostData postData = newPosts[i];
                // The conversion changes the incoming PostData object, so the list passed in ends
                // up holding local times too.
                postData.sendTime = postData.sendTime.ToLocalTime();
                if (!DateTimeUtil.isInfinite(postData.expireTime))
                {
                    postData.expireTime = postData.expireTime.ToLocalTime();
                    if (DateTimeUtil.isExpired(postData.expireTime))
                    {
                        continue;
                    }
                }
                bool flag = false;
                for (int j = 0; j < this.posts.Count; j++)
                {
                    if (newPosts[i].id == this.posts[j].id)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    this.posts.Add(postData);
                    this.checkNewPostsCount(postData);
                }
            }
        }

        /// <summary>
        /// Fatigue and raid ticket posts count under the Shoes tab, gold under Gold, and cash, sub
        /// cash and cash points under Carrot. Every other item counts under Summon.
        /// </summary>
        private void checkNewPostsCount(PostData data)
        {
            if (data == null)
            {
                return;
            }
            if (PropertyTable.fatigueCode == data.itemCode || PropertyTable.raidTicketCode == data.itemCode)
            {
                this.newPosts[DialogPost.PostTabType.Shoes]++;
            }
            else if (PropertyTable.goldCode == data.itemCode)
            {
                this.newPosts[DialogPost.PostTabType.Gold]++;
            }
            else if (PropertyTable.cashCode == data.itemCode || PropertyTable.subCashCode == data.itemCode || PropertyTable.cashPointCode == data.itemCode)
            {
                this.newPosts[DialogPost.PostTabType.Carrot]++;
            }
            else
            {
                this.newPosts[DialogPost.PostTabType.Summon]++;
            }
        }

        public void resetNewPostsCount(DialogPost.PostTabType type)
        {
            this.newPosts[type] = 0;
        }

        /// <summary>
        /// Casts 0 to 4 to the tab type. Each value must be one of the five keys seeded in the
        /// constructor, or the indexer throws.
        /// </summary>
        public void resetNewPostsCount()
        {
            for (int i = 0; i < 5; i++)
            {
                this.newPosts[(DialogPost.PostTabType)i] = 0;
            }
        }

        /// <summary>
        /// True when any tab counter is above zero or any GM message is unread.
        /// </summary>
        public bool hasNewPosts()
        {
            for (int i = 0; i < 5; i++)
            {
                if (0 < this.newPosts[(DialogPost.PostTabType)i])
                {
                    return true;
                }
            }
            for (int i = 0; i < this.gmMessageList.Count; i++)
            {
                if (!this.gmMessageList[i].isReadMsg)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when at least one unexpired GM message has isRead == 0.
        /// </summary>
        public bool hasNewGmMsg()
        {
            bool flag = true;
            bool flag2 = false;
            for (int i = 0; i < Singleton<Account>.instance.gmMessageList.Count; i++)
            {
                if (!DateTimeUtil.isExpired(Singleton<Account>.instance.gmMessageList[i].expireDateTime))
                {
                    if (Singleton<Account>.instance.gmMessageList[i].isRead == 0)
                        flag2 = (flag2 || flag);
                }
            }
            return flag2;
        }

        public bool hasNewPosts(DialogPost.PostTabType type)
        {
            return 0 < this.newPosts[type];
        }

        /// <summary>
        /// Does nothing offline, and the callback does not run then. An empty cache fetches every
        /// post. Otherwise only posts after the last cached post's postId are requested and merged
        /// in.
        /// </summary>
        public void reqUpdateMailList(Action callback)
        {
            if (!MonoSingleton<GameManager>.instance.isOnline)
            {
                return;
            }
            if (this.posts == null || this.posts.Count <= 0)
            {
                MonoSingleton<SessionManager>.instance.getPostAll(Singleton<Account>.instance.id, new System.Action<RequestResultCode, PostList, System.Action>((requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        if (value != null && value.list != null)
                        {
                            this.SetPosts(value.list);
                        }
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                }));
                return;
            }
            MonoSingleton<SessionManager>.instance.getPostAfter(Singleton<Account>.instance.id, this.posts[this.posts.Count - 1].postId, new System.Action<RequestResultCode, PostList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value != null && value.list != null)
                    {
                        this.AddPosts(value.list);
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Throttled to one request a minute, measured against gmMessageUpdateTime. A successful
        /// reply replaces the list reference and stamps the time.
        /// </summary>
        public void reqUpdateGmMsgList()
        {
            TimeSpan timeSpan = new TimeSpan(0, 1, 0);
            if (TimeManager.serverTimeUTC - this.gmMessageUpdateTime < timeSpan)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getGmMessage(Singleton<Account>.instance.id, new System.Action<RequestResultCode, GmMessageDataList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.gmMessageList = value.list;
                    this.gmMessageUpdateTime = TimeManager.serverTimeUTC;
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Removes the first post with the given id. An unknown id does nothing.
        /// </summary>
        public void removeRewardedPostItem(PostId postId)
        {
            int index = -1;
            for (int i = 0; i < this.posts.Count; i++)
            {
                if (this.posts[i].postId == postId)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                this.posts.RemoveAt(index);
            }
        }

        /// <summary>
        /// Reloads expeditions, then recomputes expeditionFlag. The callback runs on both success
        /// and failure.
        /// </summary>
        public void reqExpeditionInfo(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getExpeditions(Singleton<Account>.instance.id, new System.Action<RequestResultCode, ExpeditionList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value != null)
                    {
                        this.setExpeditions(value);
                        this.checkCompletedExpeditions();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// Clears the old list object, then points the field at the response list when one exists.
        /// A null response leaves an empty list.
        /// </summary>
        private void setExpeditions(ExpeditionList value)
        {
            this.expeditions.Clear();
            if (value == null || value.expeditions == null)
            {
                return;
            }
            this.expeditions = value.expeditions;
        }

        /// <summary>
        /// expeditionFlag becomes true when at least one expedition's end time is at or before the
        /// current server time, that is when every component of the remaining time is zero or
        /// below.
        /// </summary>
        private void checkCompletedExpeditions()
        {
            this.expeditionFlag = false;
            if (this.expeditions == null)
            {
                return;
            }
            for (int i = 0; i < this.expeditions.Count; i++)
            {
                Expedition expedition = new Expedition(this.expeditions[i]);
                if (expedition != null)
                {
                    TimeSpan timeSpan = expedition.endTimeUTC - TimeManager.serverTimeUTC;
                    if (timeSpan.Days <= 0 && timeSpan.Hours <= 0 && timeSpan.Minutes <= 0 && timeSpan.Seconds <= 0)
                    {
                        this.expeditionFlag = true;
                        break;
                    }
                }
            }
        }

        public void setTowerChargedKeyCount(int count)
        {
            this.towerChargedKeyCount = count;
        }

        /// <summary>
        /// Charged keys come from purchases; see addConsumableItem.
        /// </summary>
        public void increaseTowerChargedKeyCount(uint count)
        {
            this.towerChargedKeyCount += (int)count;
        }

        public void setTowerFreeKeyCount(short count)
        {
            this.towerFreeKeyCount = count;
        }

        public void setTowerMaxFreeKeyCount(short maxCount)
        {
            this.towerMaxFreeKeyCount = maxCount;
        }

        public void setTowerFreeKeyUpdateTime(DateTime updateTime)
        {
            this.towerFreeKeyUpdateTimeUTC = updateTime;
        }

        /// <summary>
        /// Fetches the cleared tower list for the active avatar only when none is cached. The
        /// cached list is not refetched when the active avatar changes.
        /// </summary>
        public void reqTowerClearLlist()
        {
            if (0 < this.clearedTowersManager.getClearedList().Count)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getTowerClearList(this.id, this.activeAvatar.id, new System.Action<RequestResultCode, AvatarTowerClearList, System.Action>((requestResultCode, towerClearList, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.clearedTowersManager.setTowerClearList(towerClearList);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Uses the cached supporters whenever any are loaded. Otherwise loads them with no new
        /// flags. The callback runs on both success and failure.
        /// </summary>
        public void reqSupporters(bool shouldLockUI, Action callback = null)
        {
            if (0 < this._supporters.Count)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getSupporters(Singleton<Account>.instance.id, new System.Action<RequestResultCode, SupporterInfoList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value != null)
                    {
                        this.setSupporters(value.list);
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }), shouldLockUI);
        }

        /// <summary>
        /// Account id 0 is never a friend. This loops over the keys instead of calling ContainsKey,
        /// so == on AccountId decides equality here.
        /// </summary>
        public bool isFriend(AccountId targetId)
        {
            if (0 < this._friends.Count && (ulong)targetId != 0uL)
            {
                foreach (AccountId current in this._friends.Keys)
                {
                    if (current == targetId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// isFirst clears the map first, for a full reload. Without it the entries are merged, for
        /// an incremental update. Each entry goes through addFriend, so it also leaves both request
        /// maps.
        /// </summary>
        private void setFriends(List<FriendAccountInfo> friendList, bool isFirst)
        {
            if (isFirst)
            {
                this._friends.Clear();
            }
            if (friendList == null)
            {
                return;
            }
            for (int i = 0; i < friendList.Count; i++)
            {
                this.addFriend(friendList[i]);
            }
        }

        public void addFriend(FriendAccountInfo friendAccountInfo)
        {
            // The indexer overwrites, so a friend already present is refreshed instead of
            // throwing.
            this._friends[friendAccountInfo.accountId] = friendAccountInfo;
            this.removeRequestedFriend(friendAccountInfo.accountId);
            this.removeFriendRequestByMe(friendAccountInfo.accountId);
        }

        public void removeFriend(AccountId targetId)
        {
            if (!this._friends.ContainsKey(targetId))
            {
                return;
            }
            this._friends.Remove(targetId);
        }

        /// <summary>
        /// Keeps a copy of the previous received requests, applies the new list (cleared first when
        /// isFirst), and then removes from the sent-requests map any account that was in the old
        /// received list but not in the new one.
        /// </summary>
        private void setRequestedFriendList(List<FriendAccountInfo> friendRequestList, bool isFirst)
        {
            Dictionary<AccountId, FriendAccountInfo> dictionary = new Dictionary<AccountId, FriendAccountInfo>(this._requestedFriends, new AccountIdComparer());
            int i = 0;
            if (isFirst)
            {
                this._requestedFriends.Clear();
            }
            int count = friendRequestList.Count;
            while (i < count)
            {
                this.addRequestedList(friendRequestList[i]);
                i++;
            }
            foreach (KeyValuePair<AccountId, FriendAccountInfo> current in dictionary)
            {
                if (this._requestedFriends.ContainsKey(current.Key))
                {
                    continue;
                }
                this.removeFriendRequestByMe(current.Key);
            }
            dictionary.Clear();
            dictionary = null;
        }

        private void addRequestedList(FriendAccountInfo friendAccountInfo)
        {
            this._requestedFriends[friendAccountInfo.accountId] = friendAccountInfo;
        }

        public void removeRequestedFriend(AccountId targetId)
        {
            if (!this._requestedFriends.ContainsKey(targetId))
            {
                return;
            }
            this._requestedFriends.Remove(targetId);
        }

        public FriendAccountInfo getRequestedFriend(AccountId targetId)
        {
            if (!this._requestedFriends.ContainsKey(targetId))
            {
                return null;
            }
            return this._requestedFriends[targetId];
        }

        /// <summary>
        /// Replaces the whole sent-requests map with the server list.
        /// </summary>
        private void setFriendRequestListByMe(List<FriendAccountInfo> friendRequestList)
        {
            this._requestFriendsByMe.Clear();
            int i = 0;
            int count = friendRequestList.Count;
            while (i < count)
            {
                FriendAccountInfo friendAccountInfo = friendRequestList[i];
                this._requestFriendsByMe[friendAccountInfo.accountId] = friendAccountInfo;
                i++;
            }
        }

        /// <summary>
        /// Existing entries are kept, not overwritten.
        /// </summary>
        public void addFriendRequestListByMe(FriendAccountInfo friendInfo)
        {
            if (this._requestFriendsByMe.ContainsKey(friendInfo.accountId))
            {
                return;
            }
            this._requestFriendsByMe[friendInfo.accountId] = friendInfo;
        }

        public void removeFriendRequestByMe(AccountId accountId)
        {
            if (!this._requestFriendsByMe.ContainsKey(accountId))
            {
                return;
            }
            this._requestFriendsByMe.Remove(accountId);
        }

        public FriendAccountInfo getFriendRequestByMe(AccountId targetId)
        {
            if (!this._requestFriendsByMe.ContainsKey(targetId))
            {
                return null;
            }
            return this._requestFriendsByMe[targetId];
        }

        /// <summary>
        /// A full reload runs when the friend map is empty or the refresh term has passed.
        /// Otherwise only new friends are fetched and merged. In both paths the callback runs only
        /// on success and only when the square scene exists or the raid session is connected.
        /// </summary>
        public void reqFriendList(Action callback = null)
        {
            if (0 >= this._friends.Count || DateTimeUtil.isPassedMoreTime(this.friendUpdateTime, this.friendUpdateTerm))
            {
                MonoSingleton<SessionManager>.instance.getFriendList(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        this.friendUpdateTime = TimeManager.serverTime;
                        this.setFriends(value.list, true);
                        if (MonoSingleton<SquareManager>.hasInstance() || MonoSingleton<MultiPlayRaidManager>.instance.isConnected)
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                }));
                return;
            }
            MonoSingleton<SessionManager>.instance.getNewFriendList(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setFriends(value.list, false);
                    if (MonoSingleton<SquareManager>.hasInstance() || MonoSingleton<MultiPlayRaidManager>.instance.isConnected)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Always reloads the full friend list, without stamping friendUpdateTime. The callback
        /// runs on both success and failure.
        /// </summary>
        public void reqRefreshFriendList(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getFriendList(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setFriends(value.list, true);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// force, an empty map, or an expired term triggers a full reload that stamps the time.
        /// Otherwise only new requests are fetched and merged.
        /// </summary>
        public void reqFriendRequestedList(Action callback = null, bool force = false)
        {
            if (force || 0 >= this._requestedFriends.Count || DateTimeUtil.isPassedMoreTime(this.requestedFriendUpdateTime, this.friendUpdateTerm))
            {
                MonoSingleton<SessionManager>.instance.getFriendRequestedList(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        this.requestedFriendUpdateTime = TimeManager.serverTime;
                        this.setRequestedFriendList(value.list, true);
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                }));
                return;
            }
            MonoSingleton<SessionManager>.instance.getNewFriendRequestedList(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setRequestedFriendList(value.list, false);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Reloads the sent requests when forced, when none are cached, or when the term has
        /// passed. Otherwise the callback runs immediately.
        /// </summary>
        public void reqFriendRequestListByMe(Action callback = null, bool force = false)
        {
            if (force || 0 >= this._requestFriendsByMe.Count || DateTimeUtil.isPassedMoreTime(this.requestFriendByMeUpdateTime, this.friendUpdateTerm))
            {
                MonoSingleton<SessionManager>.instance.getFriendRequestedListByMe(this.id, new System.Action<RequestResultCode, FriendListInfo, System.Action>((requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        this.requestFriendByMeUpdateTime = TimeManager.serverTime;
                        this.setFriendRequestListByMe(value.list);
                        if (callback != null)
                        {
                            callback();
                        }
                        else
                        {
                            MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                        }
                    }
                }));
                return;
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Stamps sendTime on each friend in the given set. sendableFatigueToFriends reads those
        /// times.
        /// </summary>
        public void updateFriendsSendFatigueTime(DateTime sendTime, HashSet<AccountId> friends)
        {
            foreach (KeyValuePair<AccountId, FriendAccountInfo> current in this._friends)
            {
                AccountId key = current.Key;
                FriendAccountInfo value = current.Value;
                if (friends.Contains(key))
                {
                    value.sendTime = sendTime;
                }
            }
        }

        public bool isFullEquip()
        {
            return this.inventory.isFull();
        }

        public bool isFullPrefix()
        {
            return this.prefixInventory.isFull();
        }

        public PvPMyInfo pvpRankInfo { get; set; }

        public bool hasPvpWinReward { get; private set; }

        public bool noticeAfterClearAnimation { get; private set; }

        public DataCode.Value prevPvpRankRewardCode { get; private set; }

        /// <summary>
        /// A ticket refresh is due when fewer than 5 tickets are held and 30 minutes have passed
        /// since the ticket update time.
        /// </summary>
        public bool shouldUpdateTicketCount()
        {
            TimeSpan restTimeTicketUpdate = this.getRestTimeTicketUpdate();
            return 5 > this.pvpRankInfo.ticket && 0.0 >= restTimeTicketUpdate.TotalMilliseconds;
        }

        /// <summary>
        /// Remaining time until the next ticket refresh: the ticket update time plus 30 minutes,
        /// minus the current server time. A negative value means it is already due.
        /// </summary>
        public TimeSpan getRestTimeTicketUpdate()
        {
            DateTime dateTime = this.pvpRankInfo.ticketUpdateTimeUTC.AddMinutes(30.0);
            return dateTime - TimeManager.serverTimeUTC;
        }

        /// <summary>
        /// Outside the PvP window only the callback runs. A missing rank or force fetches full
        /// info. Otherwise a light fetch updates rank, score and tickets when a ticket refresh is
        /// due. In any other case the callback runs at once.
        /// </summary>
        public void reqMyPvPRank(Action callback, bool force = false, bool noticeAfterClearAni = false)
        {
            if (!TimeManager.isValidPvPTime)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            if (this.pvpRankInfo == null || force)
            {
                MonoSingleton<SessionManager>.instance.getPvPInfo(this.id, this.activeAvatar.id, new System.Action<RequestResultCode, PvPMyInfo, System.Action>((requestResultCode, result, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        // A win reward counts as delivered when the previous info showed at least
                        // 4 reward wins and the new info shows 0, meaning the counter reset after
                        // the reward was sent.
                        this.hasPvpWinReward = (this.pvpRankInfo != null && 4 <= this.pvpRankInfo.winRewardCount && result.winRewardCount == 0);
                        if (this.pvpRankInfo != null)
                        {
                            this.prevPvpRankRewardCode = this.pvpRankInfo.winRewardItemDataCode;
                        }
                        if (this.hasPvpWinReward)
                        {
                            this.noticeAfterClearAnimation = noticeAfterClearAni;
                            // Unless the caller defers it until after the clear animation, a
                            // notice appears at once. Choosing "receive and go to mail" refreshes
                            // the mail list and then the PvP dialog.
                            if (!this.noticeAfterClearAnimation)
                            {
                                MonoSingleton<CommonPostRewardNoticeBox>.instance.showOk(string.Format(L10n.getText("txt_ui_pvp_max_win_bonus"), 5), L10n.getText("txt_msg_post_send_reward"), this.prevPvpRankRewardCode, delegate(PostRewardNoticeAction action)
                                {
                                    if (PostRewardNoticeAction.RecieveAndGoMail != action)
                                    {
                                        return;
                                    }
                                    this.reqUpdateMailList(delegate
                                    {
                                        DialogPVP.refresh(true);
                                    });
                                }, 0);
                            }
                        }
                        this.pvpRankInfo = result;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                }));
                return;
            }
            if (Singleton<Account>.instance.shouldUpdateTicketCount())
            {
                Account instance = Singleton<Account>.instance;
                MonoSingleton<SessionManager>.instance.getPvPInfoMini(instance.id, instance.activeAvatar.id, new System.Action<RequestResultCode, PvPMyInfo_mini, System.Action>((requestResultCode, result, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        this.pvpRankInfo.rank = result.rank;
                        this.pvpRankInfo.score = result.score;
                        this.pvpRankInfo.setTicket(result.ticket);
                        this.pvpRankInfo.setTicketUpdateTime(result.ticketUpdateTime);
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                }));
                return;
            }
            if (callback != null)
            {
                callback();
            }
        }

        public bool isUseAutoSkill(AutoValueType valueType)
        {
            return this.autoSkills.isUseAutoSkill(valueType);
        }

        public void saveAutoSkill(AutoValueType valueType, bool value)
        {
            this.autoSkills.saveAutoSkill(valueType, value);
        }

        /// <summary>
        /// Total war always uses auto move. A stage type that maps to AutoValueType.Boundary has no
        /// setting and returns false.
        /// </summary>
        public bool isUseAutoMove(StageType.Value stageType)
        {
            if (stageType == StageType.Value.TotalWar)
            {
                return true;
            }
            AutoValueType autoValueType = AutoValues.getAutoValueType(stageType);
            return autoValueType != AutoValueType.Boundary && this.isUseAutoMove(autoValueType);
        }

        public bool isUseAutoMove(AutoValueType valueType)
        {
            return this.autoSkills.isUseAutoMove(valueType);
        }

        /// <summary>
        /// Stage types that map to Boundary are not stored.
        /// </summary>
        public void saveAutoMove(StageType.Value stageType, bool value)
        {
            AutoValueType autoValueType = AutoValues.getAutoValueType(stageType);
            if (autoValueType == AutoValueType.Boundary)
            {
                return;
            }
            this.saveAutoMove(autoValueType, value);
        }

        public void saveAutoMove(AutoValueType valueType, bool value)
        {
            this.autoSkills.saveAutoMove(valueType, value);
        }

        public List<BuffInfo> buffList
        {
            get
            {
                return this._buffList;
            }
        }

        /// <summary>
        /// When buffIconList is null the reply is dropped and the callback does not run. Otherwise
        /// the buff list is replaced with only the buffs whose end time is after the current server
        /// time.
        /// </summary>
        public void reqGetAccountBuffs(BuffIconListInLobby buffIconList, Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getAccountBuffs(this.id, new System.Action<RequestResultCode, BuffList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (null == buffIconList)
                    {
                        return;
                    }
                    this._buffList.Clear();
                    if (value == null || value.buffList == null || value.buffList.Count <= 0)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    int i = 0;
                    int count = value.buffList.Count;
                    while (i < count)
                    {
                        if (value.buffList[i].endTimeUTC.Ticks > TimeManager.serverTimeUTC.Ticks)
                        {
                            this._buffList.Add(value.buffList[i]);
                        }
                        i++;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Returns the cached buff with the same buff code, or null.
        /// </summary>
        private BuffInfo getBuff(BuffInfo buff)
        {
            int i = 0;
            int count = this._buffList.Count;
            while (i < count)
            {
                if (this._buffList[i].buffCode == buff.buffCode)
                {
                    return this.buffList[i];
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// Ignores buffs that have already ended. A buff already held gets the new end time; a new
        /// one is appended. The lobby icon list is then refreshed if it exists, or initialized
        /// otherwise.
        /// </summary>
        public void addBuff(BuffInfo buff)
        {
            if (buff.endTimeUTC.Subtract(TimeManager.serverTimeUTC).Ticks <= 0)
            {
                return;
            }
            BuffInfo buff2 = this.getBuff(buff);
            if (buff2 == null)
            {
                this._buffList.Add(buff);
            }
            else
            {
                buff2.endTime = buff.endTime;
            }
            if (MonoSingleton<BuffIconListInLobby>.hasInstance())
            {
                MonoSingleton<BuffIconListInLobby>.instance.refreshBuffList();
            }
            else
            {
                MonoSingleton<BuffIconListInLobby>.instance.initBuffList();
            }
        }

        public List<GameEvent> gameEventInfoList
        {
            get
            {
                return this._gameEventList;
            }
        }

        /// <summary>
        /// Same null-icon-list rule as reqGetAccountBuffs. Replaces the event list with GameEvent
        /// wrappers built from the reply.
        /// </summary>
        public void reqGetGameEvents(BuffIconListInLobby buffIconList, Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getGameEvents(new System.Action<RequestResultCode, GameEventInfoList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (null == buffIconList)
                    {
                        return;
                    }
                    this._gameEventList.Clear();
                    if (value == null || value.list == null || value.list.Count <= 0)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    int i = 0;
                    int count = value.list.Count;
                    while (i < count)
                    {
                        GameEvent item = new GameEvent(value.list[i]);
                        this._gameEventList.Add(item);
                        i++;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// True when at least one enabled event carries a raid event buff code.
        /// </summary>
        public bool isRaidEvent()
        {
            for (int i = 0; i < this._gameEventList.Count; i++)
            {
                if (ContentHelper.Etc.isRaidEventBuffCode(this._gameEventList[i].buffDataCode) && this._gameEventList[i].isEnabled())
                {
                    return true;
                }
            }
            return false;
        }

        public List<Rs2AppInfo.PlatformCode> linkedPlatforms { get; private set; }

        public void setLinkedPlatforms(List<Rs2AppInfo.PlatformCode> platforms)
        {
            this.linkedPlatforms = platforms;
        }

        /// <summary>
        /// Creates the list on first use, and skips platforms that are already linked.
        /// </summary>
        public void addLinkedPlatform(Rs2AppInfo.PlatformCode platform)
        {
            if (!this.isPlatformLinked(platform))
            {
                if (this.linkedPlatforms == null)
                {
                    this.linkedPlatforms = new List<Rs2AppInfo.PlatformCode>();
                }
                this.linkedPlatforms.Add(platform);
            }
        }

        public Rs2AppInfo.PlatformCode getCurrentLinkedPlatform()
        {
            return Settings.getAutoLoginPlatform();
        }

        /// <summary>
        /// True when either of the two named platform codes is linked.
        /// </summary>
        public bool isDefaultPlatformLinked()
        {
            return this.isPlatformLinked(Rs2AppInfo.PlatformCode.googlePlus) || this.isPlatformLinked(Rs2AppInfo.PlatformCode.gameCenter);
        }

        public bool isPlatformLinked(Rs2AppInfo.PlatformCode platform)
        {
            return this.linkedPlatforms != null && this.linkedPlatforms.FindIndex(delegate(Rs2AppInfo.PlatformCode p)
            {
                return p == platform;
            }) >= 0;
        }

        public bool isAnyPlatformLinked()
        {
            return this.linkedPlatforms != null && this.linkedPlatforms.Count > 0;
        }

        /// <summary>
        /// True when Guest is the only linked entry.
        /// </summary>
        public bool isPlatformLinkedGuestOnly()
        {
            return this.isPlatformLinked(Rs2AppInfo.PlatformCode.Guest) && this.linkedPlatforms.Count == 1;
        }

        /// <summary>
        /// Requests account withdrawal for the singleton's id. The callback runs only on success.
        /// </summary>
        public void withdrawAccount(Action callback)
        {
            AccountId id = Singleton<Account>.instance.id;
            MonoSingleton<SessionManager>.instance.withdrawAccount(id, new System.Action<RequestResultCode, PublicResult, System.Action>((requestResultCode, result, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    callback();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        public PushOptionInfo pushOptions { get; private set; }

        public void setPushOptions(PushOptionInfo optionInfo)
        {
            this.pushOptions = optionInfo;
        }

        /// <summary>
        /// The notice list is replaced only when the reply has notices. An empty reply keeps the
        /// previous notices. The callback runs on both success and failure.
        /// </summary>
        public void reqChatNotice(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getChatNotice(new System.Action<RequestResultCode, chatNoticeList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value.hasNotice())
                    {
                        this._chatNoticeDataList = value.list;
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// Sorts notices by order number, ties broken by end time, and joins the messages of up to
        /// three unexpired ones with newlines. It also sets minimumRemainTime to the smallest
        /// remaining second count among the notices it checked, starting from 300. For example,
        /// remaining times 120 and 900 give 120.
        /// </summary>
        public string getChatNotice()
        {
            if (this._chatNoticeDataList == null)
            {
                return string.Empty;
            }
            string text = string.Empty;
            this._chatNoticeDataList.Sort(new Comparison<chatNoticeData>(this.compareOrder));
            DateTime serverTimeUTC = TimeManager.serverTimeUTC;
            this.minimumRemainTime = 300;
            int num = 0;
            int i = 0;
            int count = this._chatNoticeDataList.Count;
            while (i < count)
            {
                // Whole seconds until this notice ends. A value of zero or less means it is
                // skipped.
                int num2 = (int)(this._chatNoticeDataList[i].end_at_utc - serverTimeUTC).TotalSeconds;
                if (num2 > 0)
                {
                    if (num2 < this.minimumRemainTime && num2 < 3600)
                    {
                        this.minimumRemainTime = num2;
                    }
                    if (num < 3)
                    {
                        if (num != 0)
                        {
                            text += "\n";
                        }
                        text += this._chatNoticeDataList[i].message;
                        num++;
                    }
                    else
                    {
                        // After the third shown notice the loop stops, so later notices do not
                        // affect minimumRemainTime.
                        break;
                    }
                }
                i++;
            }
            return text;
        }

        /// <summary>
        /// Lower order numbers first; equal order numbers fall back to the earlier end time.
        /// </summary>
        private int compareOrder(chatNoticeData lhs, chatNoticeData rhs)
        {
            int num = lhs.order_number - rhs.order_number;
            if (num > 0)
            {
                return 1;
            }
            if (num < 0)
            {
                return -1;
            }
            return this.compareEndTime(lhs, rhs);
        }

        private int compareEndTime(chatNoticeData lhs, chatNoticeData rhs)
        {
            long num = lhs.end_at.Ticks - rhs.end_at.Ticks;
            if (num > 0L)
            {
                return 1;
            }
            if (num < 0L)
            {
                return -1;
            }
            return 0;
        }

        public DataCode.Value currentStallCode { get; private set; }

        public void setStall(DataCode.Value stallCode)
        {
            this.currentStallCode = stallCode;
        }

        /// <summary>
        /// Collects buff templates from two sources: account buffs that are either not tied to an
        /// avatar (id 0) or tied to the active avatar, and enabled events of the Buff type. Codes
        /// with no BuffTable template are skipped.
        /// </summary>
        public List<BuffTemplate> getExtraBuffs()
        {
            if (this._extraBuffs != null)
            {
                this._extraBuffs.Clear();
            }
            else
            {
                this._extraBuffs = new List<BuffTemplate>(5);
            }
            Avatar activeAvatar = Singleton<Account>.instance.activeAvatar;
            List<int> list = new List<int>();
            List<BuffInfo> buffList = Singleton<Account>.instance.buffList;
            int i = 0;
            int count = buffList.Count;
            while (i < count)
            {
                if (activeAvatar != null && (ulong)buffList[i].asAvatarId != 0uL && buffList[i].asAvatarId != activeAvatar.id)
                {
                    i++;
                }
                else
                {
                    list.Add(buffList[i].buffCode);
                    i++;
                }
            }
            List<GameEvent> gameEventInfoList = Singleton<Account>.instance.gameEventInfoList;
            int j = 0;
            int count2 = gameEventInfoList.Count;
            while (j < count2)
            {
                GameEvent gameEvent = gameEventInfoList[j];
                if (gameEvent.getType != GameEventType.Buff)
                {
                    j++;
                }
                else if (!gameEvent.isEnabled())
                {
                    j++;
                }
                else
                {
                    list.Add((int)gameEvent.buffDataCode);
                    j++;
                }
            }
            int k = 0;
            int count3 = list.Count;
            while (k < count3)
            {
                DataCode.Value code = (DataCode.Value)list[k];
                BuffTemplate template = BaseDataTable<BuffTable, BuffTemplate, DataCode.Value>.instance.getTemplate(code);
                if (template != null)
                {
                    this._extraBuffs.Add(template);
                }
                k++;
            }
            return this._extraBuffs;
        }

        /// <summary>
        /// Refetches when the shop was never loaded or the last fetch is at least 15 minutes old.
        /// The time is stamped before the request, so a second call right after does not send
        /// another one.
        /// </summary>
        public void reqGetShopItemsEnterLobby(Action callback = null)
        {
            if (this.shopVersion == 0 || 15.0 <= (TimeManager.serverTime - this._shopItemUpdated).TotalMinutes)
            {
                this._shopItemUpdated = TimeManager.serverTime;
                this.reqGetShopItems(callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Same as the lobby version with a 1 minute threshold.
        /// </summary>
        public void reqGetShopItemsEnterShopMenu(Action callback = null)
        {
            if (this.shopVersion == 0 || 1.0 <= (TimeManager.serverTime - this._shopItemUpdated).TotalMinutes)
            {
                this._shopItemUpdated = TimeManager.serverTime;
                this.reqGetShopItems(callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Replaces the purchase records. When the same shop item appears twice in the reply, only
        /// the first record is kept.
        /// </summary>
        public void reqGetShopBuyInfos(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getShopBuyInfo(this.id, new System.Action<RequestResultCode, ShopBuyInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.shopbuyItemList.Clear();
                    if (value.list == null)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    List<ShopBuyItemInfo> list = value.list;
                    int i = 0;
                    int count = list.Count;
                    while (i < count)
                    {
                        if (!this.shopbuyItemList.ContainsKey(list[i].shopItemDataCode))
                        {
                            this.shopbuyItemList.Add(list[i].shopItemDataCode, list[i]);
                        }
                        i++;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Sends the cached shopVersion, stores the returned items, and then loads purchase
        /// records. The caller's callback runs after the records arrive.
        /// </summary>
        private void reqGetShopItems(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getShopInfo(this.id, this.shopVersion, new System.Action<RequestResultCode, ShopInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value == null)
                    {
                        return;
                    }
                    this.updateShopInfo(value.version, value.list);
                    this.reqGetShopBuyInfos(callback);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        public List<ShopCategory> shopMenuList
        {
            get
            {
                return this._shopMenuList;
            }
        }

        /// <summary>
        /// Older versions are ignored. The same or a newer version rebuilds every shop list from
        /// scratch: items go to their own category lists, or to shopItemList when their category is
        /// in the menu. Items with no template, or in a category that has neither a list nor a menu
        /// entry, are dropped.
        /// </summary>
        private void updateShopInfo(int version, List<ShopItemInfo> list)
        {
            if (this.shopVersion > version)
            {
                return;
            }
            this.shopVersion = version;
            this._shopMenuList.Clear();
            // Fixed menu order: Event, Cash, Gold, Item, ManaShard, ExpPotion.
            this._shopMenuList.Add(ShopCategory.Event);
            this._shopMenuList.Add(ShopCategory.Cash);
            this._shopMenuList.Add(ShopCategory.Gold);
            this._shopMenuList.Add(ShopCategory.Item);
            this._shopMenuList.Add(ShopCategory.ManaShard);
            this._shopMenuList.Add(ShopCategory.ExpPotion);
            this.shopItemList.Clear();
            this.costumeList.Clear();
            this.normalEquipmentList.Clear();
            this.legendaryEquipmentList.Clear();
            this.petItemList.Clear();
            this.raidEquipmentList.Clear();
            this.supporterList.Clear();
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                DataCode.Value shopItemDataCode = list[i].shopItemDataCode;
                ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemDataCode);
                if (template == null)
                {
                    i++;
                }
                else
                {
                    ShopCategory shopCategoty = template.shopCategoty;
                    if (shopCategoty == ShopCategory.Costume)
                    {
                        this.costumeList.Add(list[i]);
                    }
                    else if (shopCategoty == ShopCategory.Equipment)
                    {
                        this.setEquipmentShopItems(list[i]);
                    }
                    else if (shopCategoty == ShopCategory.RaidEquipment)
                    {
                        this.setRaidEquipmentShopItems(list[i]);
                    }
                    else if (shopCategoty == ShopCategory.Supporter)
                    {
                        this.supporterList.Add(list[i]);
                    }
                    else if (shopCategoty == ShopCategory.Pet)
                    {
                        this.petItemList.Add(list[i]);
                    }
                    else if (this._shopMenuList.Contains(shopCategoty))
                    {
                        this.shopItemList[shopCategoty].Add(list[i]);
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// True when at least one item in the category is inside its sale window or its discount
        /// window at the current server time.
        /// </summary>
        public bool hasEventItem(ShopCategory category)
        {
            DateTime serverTimeUTC = TimeManager.serverTimeUTC;
            int i = 0;
            int count = this.shopItemList[category].Count;
            while (i < count)
            {
                ShopItemInfo shopItemInfo = this.shopItemList[category][i];
                if ((shopItemInfo.hasStartEndTime && shopItemInfo.isOnShop(serverTimeUTC)) || (shopItemInfo.hasDiscount && shopItemInfo.isOnDiscount(serverTimeUTC)))
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        public bool hasNewItem(ShopCategory category)
        {
            int i = 0;
            int count = this.shopItemList[category].Count;
            while (i < count)
            {
                if (this.shopItemList[category][i].isNew(TimeManager.serverTimeUTC))
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        public bool hasHotItem(ShopCategory category)
        {
            int i = 0;
            int count = this.shopItemList[category].Count;
            while (i < count)
            {
                if (this.shopItemList[category][i].isHotItem)
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Compares against each item's shopItemCode. setSalesPopupList uses this to check that a
        /// popup's item is in the Event shop.
        /// </summary>
        public bool hasItem(ShopCategory category, DataCode.Value shopItemCode)
        {
            int i = 0;
            int count = this.shopItemList[category].Count;
            while (i < count)
            {
                if (this.shopItemList[category][i].shopItemCode == (int)shopItemCode)
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// True only for consumables whose template type is ManaShard.
        /// </summary>
        private bool isManaShard(DataCode.Value itemCode)
        {
            CodeType.Value codeType = DataCode.getCodeType(itemCode);
            if (codeType != CodeType.Value.ConsumableItem)
            {
                return false;
            }
            ConsumableItemTemplate template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(itemCode);
            return template != null && template.itemType == ConsumableItemType.Value.ManaShard;
        }

        /// <summary>
        /// Normal equipment goes to normalEquipmentList and everything else to
        /// legendaryEquipmentList. In both, the item is filed by main weapon, sub weapon, gear or
        /// accessory. Types matching none of these are dropped.
        /// </summary>
        private void setEquipmentShopItems(ShopItemInfo info)
        {
            EquipType.Value equipType = ShopItemCode.getEquipType(info.shopItemDataCode);
            if (ShopItemCode.isNormalEquipment(info.shopItemDataCode))
            {
                if (EquipType.isMainWeapon(equipType))
                {
                    this.normalEquipmentList.Add(EquipShopCategory.Weapon, info);
                }
                else if (EquipType.isSubWeapon(equipType))
                {
                    this.normalEquipmentList.Add(EquipShopCategory.SubWeapon, info);
                }
                else if (EquipType.isGear(equipType))
                {
                    this.normalEquipmentList.Add(EquipShopCategory.Defence, info);
                }
                else if (EquipType.isAccessary(equipType))
                {
                    this.normalEquipmentList.Add(EquipShopCategory.Accessory, info);
                }
            }
            else if (EquipType.isMainWeapon(equipType))
            {
                this.legendaryEquipmentList.Add(EquipShopCategory.Weapon, info);
            }
            else if (EquipType.isSubWeapon(equipType))
            {
                this.legendaryEquipmentList.Add(EquipShopCategory.SubWeapon, info);
            }
            else if (EquipType.isGear(equipType))
            {
                this.legendaryEquipmentList.Add(EquipShopCategory.Defence, info);
            }
            else if (EquipType.isAccessary(equipType))
            {
                this.legendaryEquipmentList.Add(EquipShopCategory.Accessory, info);
            }
        }

        private void setRaidEquipmentShopItems(ShopItemInfo info)
        {
            EquipType.Value equipType = ShopItemCode.getEquipType(info.shopItemDataCode);
            if (EquipType.isMainWeapon(equipType))
            {
                this.raidEquipmentList.Add(EquipShopCategory.Weapon, info);
            }
            else if (EquipType.isSubWeapon(equipType))
            {
                this.raidEquipmentList.Add(EquipShopCategory.SubWeapon, info);
            }
            else if (EquipType.isGear(equipType))
            {
                this.raidEquipmentList.Add(EquipShopCategory.Defence, info);
            }
            else if (EquipType.isAccessary(equipType))
            {
                this.raidEquipmentList.Add(EquipShopCategory.Accessory, info);
            }
        }

        /// <summary>
        /// Adventure coins are set and changed only through the methods below.
        /// </summary>
        public uint adventureCoin { get; private set; }

        public DateTime totalwarTicketUseTime
        {
            get
            {
                return this.totalwarTicketUseTimeUTC.ToLocalTime();
            }
            set
            {
                this.totalwarTicketUseTimeUTC = value.ToUniversalTime();
            }
        }

        public DateTime totalwarRefreshTime
        {
            get
            {
                return this.totalwarRefreshTimeUTC.ToLocalTime();
            }
            set
            {
                this.totalwarRefreshTimeUTC = value.ToUniversalTime();
            }
        }

        public DateTime totalwarShopRefreshTime
        {
            get
            {
                return this.totalwarShopRefreshTimeUTC.ToLocalTime();
            }
            set
            {
                this.totalwarShopRefreshTimeUTC = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Adds first and then caps at 999999.
        /// </summary>
        public void increaseTotalwarTicket(uint amount)
        {
            this.totalwarTicket += amount;
            if (this.totalwarTicket >= 999999u)
            {
                this.totalwarTicket = 999999u;
            }
        }

        /// <summary>
        /// Uses a charge first when one is left, and only then takes a ticket.
        /// </summary>
        public void useTotalWarTicket()
        {
            if (this.totalwarTicketChargeCount > 0)
            {
                this.totalwarTicketChargeCount -= 1;
                return;
            }
            this.totalwarTicket -= 1u;
        }

        public bool hasEnoughTotalWarChargeCount()
        {
            return this.totalwarTicketChargeCount > 0;
        }

        public bool hasEnoughTotalWarTicket()
        {
            return 0u != this.totalwarTicket;
        }

        /// <summary>
        /// True while refreshes used are below PropertyTable.totalWarMaxRefreshCount.
        /// </summary>
        public bool hasEnoughTotalWarRefreschCount()
        {
            return PropertyTable.totalWarMaxRefreshCount - this.totalwarRefreshCount > 0;
        }

        public bool hasEnoughAdventurCoin(uint n)
        {
            return this.adventureCoin >= n;
        }

        public void setAdventureCoin(uint n)
        {
            this.adventureCoin = n;
            if (this.adventureCoin > PropertyTable.countMaxAdventureCoin)
            {
                this.adventureCoin = PropertyTable.countMaxAdventureCoin;
            }
        }

        public void increaseAdventureCoin(uint n)
        {
            if (this.adventureCoin + n >= PropertyTable.countMaxAdventureCoin)
            {
                this.adventureCoin = PropertyTable.countMaxAdventureCoin;
                return;
            }
            this.adventureCoin += n;
        }

        /// <summary>
        /// Returns the remaining balance. An amount larger than the balance leaves zero.
        /// </summary>
        public uint decreaseAdventurCoin(uint n)
        {
            if (this.hasEnoughAdventurCoin(n))
            {
                this.adventureCoin -= n;
            }
            else
            {
                this.adventureCoin = 0u;
            }
            return this.adventureCoin;
        }

        /// <summary>
        /// Each popup index gets one item per day, stored in Settings. On the first call of a new
        /// day the stored code is reset to Invalid. An invalid stored code is replaced by a
        /// weighted random draw. An item already seen today returns Invalid.
        /// </summary>
        public DataCode.Value getSalesPopup(int index)
        {
            // The date string is the server date in short-date form, used as the per-day key in
            // Settings.
            string shortDateString = TimeManager.serverTime.Date.ToShortDateString();
            if (!Settings.hasSalesPopupOrderToday(index, shortDateString))
            {
                Settings.setSalesPopupOrderToday(index, shortDateString);
                Settings.setSalesPopupOrder(index, DataCode.Value.Invalid);
            }
            DataCode.Value value = Settings.getSalesPopupOrder(index);
            if (!DataCode.isValid(value))
            {
                value = this.getSalesPopupItemCode();
            }
            if (Settings.hasSeenSalesPopupToday(value, shortDateString))
            {
                return DataCode.Value.Invalid;
            }
            return value;
        }

        /// <summary>
        /// Needs the stageEnter_2 tutorial played and the popup setting enabled. It rebuilds the
        /// popup list and returns true when any of the first min(maxSalesPopup, count) indices
        /// yields an item not yet seen today.
        /// </summary>
        public bool shouldOpenSalesPopup()
        {
            if (!this.isPlayedTutorial(TutorialCategory.stageEnter_2))
            {
                return false;
            }
            if (!Settings.getOpenSalesPopupFlag())
            {
                return false;
            }
            this.setSalesPopupList();
            int salesPopupsCount = this.getSalesPopupsCount();
            if (salesPopupsCount <= 0)
            {
                return false;
            }
            int num = (int)((PropertyTable.maxSalesPopup < (uint)salesPopupsCount) ? PropertyTable.maxSalesPopup : ((uint)salesPopupsCount));
            for (int i = 0; i < num; i++)
            {
                DataCode.Value salesPopup = this.getSalesPopup(i);
                if (DataCode.isValid(salesPopup))
                {
                    return true;
                }
            }
            return false;
        }

        public void removeItemFromSalesPopup(DataCode.Value popupCode)
        {
            if (this.salesPopups.ContainsKey(popupCode))
            {
                this.salesPopups.Remove(popupCode);
            }
        }

        public int getSalesPopupsCount()
        {
            return this.salesPopups.Count;
        }

        /// <summary>
        /// Starts from the table templates whose item is in the Event shop, with duplicates
        /// ignored. It then removes items that are off sale or have reached their purchase limit,
        /// and removes the returner item unless the attendance group is the returner group.
        /// </summary>
        private void setSalesPopupList()
        {
            this.salesPopups.Clear();
            foreach (SalesPopupTemplate current in BaseDataTable<SalesPopupTable, SalesPopupTemplate, DataCode.Value>.instance.templates)
            {
                if (this.hasItem(ShopCategory.Event, current.shopItemCode))
                {
                    if (!this.salesPopups.ContainsKey(current.shopItemCode))
                    {
                        this.salesPopups.Add(current.shopItemCode, current);
                    }
                }
            }
            List<ShopItemInfo> list = this.shopItemList[ShopCategory.Event];
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                DataCode.Value shopItemDataCode = list[i].shopItemDataCode;
                if (!list[i].isOnShop(TimeManager.serverTimeUTC) && this.salesPopups.ContainsKey(shopItemDataCode))
                {
                    this.salesPopups.Remove(shopItemDataCode);
                }
                // A purchase limit applies only when buylimit > 0 and a purchase record exists.
                // For example, buylimit 3 with buycount 3 gives 0 left, so the popup is removed
                // and its saved order reset.
                if (list[i].buylimit > 0 && this.shopbuyItemList.ContainsKey(shopItemDataCode) && this.shopbuyItemList[shopItemDataCode].buycount >= list[i].buylimit)
                {
                    if (list[i].buylimit == 1)
                    {
                        if (this.salesPopups.ContainsKey(shopItemDataCode))
                        {
                            this.salesPopups.Remove(shopItemDataCode);
                            Settings.checkSoldOutSalesPopupAndReset(shopItemDataCode);
                        }
                    }
                    else if (list[i].buylimit > 0)
                    {
                        int buylimit = list[i].buylimit;
                        int buycount;
                        if (this.shopbuyItemList.ContainsKey(shopItemDataCode))
                        {
                            buycount = Singleton<Account>.instance.shopbuyItemList[shopItemDataCode].buycount;
                        }
                        else
                        {
                            buycount = 0;
                        }
                        int num = buycount;
                        int num2 = buylimit - num;
                        if (num2 == 0 && this.salesPopups.ContainsKey(shopItemDataCode))
                        {
                            this.salesPopups.Remove(shopItemDataCode);
                            Settings.checkSoldOutSalesPopupAndReset(shopItemDataCode);
                        }
                    }
                }
                i++;
            }
            if ((ulong)PropertyTable.codeGroupReturner != (ulong)((long)this.attendanceGroup))
            {
                this.removeReturnerItemFromSalesPopup();
            }
        }

        /// <summary>
        /// Removes at most one returner item. The break right after Remove leaves the loop before
        /// the changed dictionary is enumerated again, which would throw.
        /// </summary>
        private void removeReturnerItemFromSalesPopup()
        {
            foreach (KeyValuePair<DataCode.Value, SalesPopupTemplate> current in this.salesPopups)
            {
                SalesPopupTemplate value = current.Value;
                ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(value.shopItemCode);
                if (template.displayInShop == ShopDisplayType.Returner)
                {
                    this.salesPopups.Remove(value.shopItemCode);
                    break;
                }
            }
        }

        /// <summary>
        /// Gives each weighted popup a range of the cumulative weights. For example, weights 3, 0
        /// and 5 give [0,3) and [3,8), with a total of 8, and zero-weight popups are left out of
        /// the draw.
        /// </summary>
        private void setSalesPopupDisplayWeight()
        {
            this._totalWeight = 0;
            foreach (KeyValuePair<DataCode.Value, SalesPopupTemplate> current in this.salesPopups)
            {
                SalesPopupTemplate value = current.Value;
                if (value.displayWeight == 0)
                {
                    continue;
                }
                value.minRange = this._totalWeight;
                this._totalWeight += value.displayWeight;
                value.maxRange = this._totalWeight;
            }
        }

        /// <summary>
        /// UnityEngine.Random.Range with int arguments excludes the maximum, so the draw is 0 to
        /// _totalWeight - 1, and it falls inside exactly one popup's range.
        /// </summary>
        private DataCode.Value getSalesPopupItemCode()
        {
            this.setSalesPopupDisplayWeight();
            int num = UnityEngine.Random.Range(0, this._totalWeight);
            foreach (KeyValuePair<DataCode.Value, SalesPopupTemplate> current in this.salesPopups)
            {
                SalesPopupTemplate value = current.Value;
                if (value.isInRange(num))
                {
                    return value.shopItemCode;
                }
            }
            return DataCode.Value.Invalid;
        }

        /// <summary>
        /// Items are added when the player closes the confirmation box, not before it is shown. The
        /// optional action runs after that.
        /// </summary>
        public void addPurchasedItemToInventory(ItemInfo item, Action action = null)
        {
            MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_shop_purchase_succeed"), delegate(MessageBoxAction actionType)
            {
                this.addItem(item);
                if (action != null)
                {
                    action();
                }
            });
        }

        /// <summary>
        /// Handles a finished in-app purchase based on what the product grants. Bundle-list
        /// products post their goods, refresh posts, bonus info and purchase records, and open
        /// follow-up dialogs. Cash purchases go through pushGameConfig. Costumes go into the
        /// costume inventory. Unknown product ids do nothing.
        /// </summary>
        public void addPurchasedItemsToInventory(string productId)
        {
            IapTemplate template = BaseDataTable<IapTable, IapTemplate, string>.instance.getTemplate(productId);
            if (template == null)
            {
                return;
            }
            if (CodeType.Value.PachinkoList == DataCode.getCodeType(template.itemCode))
            {
                if (template.itemCode == PropertyTable.adventurePackage || template.itemCode == PropertyTable.levelupPackage)
                {
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_attainment_completion_package"), null);
                }
                else
                {
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_post_buy_goods"), null);
                }
                // Without the menu manager nothing after the message runs.
                if (!MonoSingleton<DialogMenuManager>.hasInstance())
                {
                    return;
                }
                DialogMenuManager instance = MonoSingleton<DialogMenuManager>.instance;
                instance.gameInfoUI.updatePost();
                if (MonoSingleton<SquareManager>.hasInstance())
                {
                    this.seasonBundleController.checkSeasonBundleUpdateTime(true, null);
                }
                ShopItemTemplate shopItemTemplateByProductID = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getShopItemTemplateByProductID(productId);
                // The purchased item is marked as seen today, so its sales popup does not come
                // back today.
                Settings.setSeenSalesPopupToday(shopItemTemplateByProductID.shopItemCode, TimeManager.serverTime.Date.ToShortDateString());
                this.reqShopBonusInfo(null);
                if (shopItemTemplateByProductID.shopItemCode == PropertyTable.levelupPackage || shopItemTemplateByProductID.shopItemCode == PropertyTable.adventurePackage)
                {
                    Singleton<Account>.instance.reqGetShopBuyInfos(delegate
                    {
                        if (shopItemTemplateByProductID.shopItemCode == PropertyTable.levelupPackage)
                        {
                            DialogLobby.instance.openLevelupPackage();
                        }
                        else
                        {
                            DialogLobby.instance.openAdventurePackage();
                        }
                    });
                }
                // The fatigue expansion product adds the item count of the first package whose
                // group equals the target item code masked to its low 24 bits, then refreshes
                // fatigue.
                if ((int)shopItemTemplateByProductID.shopItemCode == PropertyTable.expandMaxFatigueShopcode)
                {
                    List<PackageTemplate> all = BaseDataTable<PackageTable, PackageTemplate, DataCode.Value>.instance.getAll();
                    int num = (int)(shopItemTemplateByProductID.targetItemCode & (DataCode.Value)16777215u);
                    int i = 0;
                    int count = all.Count;
                    while (i < count)
                    {
                        if (all[i].group == num)
                        {
                            Singleton<Account>.instance.addExpandFatigueCount(all[i].packageItemCount);
                            MonoSingleton<GameManager>.instance.reqUpdateFatigue();
                            break;
                        }
                        i++;
                    }
                }
                // The open shop refreshes its counts in place. Otherwise an open sales popup
                // closes, and purchase records reload when any Event item has a buy limit.
                if (instance.dialogShop != null && instance.currnetMenu == SceneSubType.ShopMenu)
                {
                    instance.dialogShop.refreshBuyItemCountAfterPurchasePackage();
                }
                else
                {
                    if (instance.dialogSalesPopup != null && instance.currnetMenu == SceneSubType.SalesPopupMenu)
                    {
                        instance.dialogSalesPopup.closeDialogMenu();
                    }
                    List<ShopItemInfo> list = Singleton<Account>.instance.shopItemList[ShopCategory.Event];
                    int j = 0;
                    int count2 = list.Count;
                    while (j < count2)
                    {
                        if (list[j].buylimit > 0)
                        {
                            Singleton<Account>.instance.reqGetShopBuyInfos(null);
                            break;
                        }
                        j++;
                    }
                }
            }
            else if (template.itemCode == PropertyTable.cashCode)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_shop_purchase_succeed"), null);
                MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.Cash, template.itemCount);
                this.reqShopBonusInfo(null);
                // Purchase records reload only when at least one Cash shop item has a buy limit,
                // and the open shop menu refreshes after they arrive.
                List<ShopItemInfo> list2 = Singleton<Account>.instance.shopItemList[ShopCategory.Cash];
                int k = 0;
                int count3 = list2.Count;
                while (k < count3)
                {
                    if (list2[k].buylimit > 0)
                    {
                        Singleton<Account>.instance.reqGetShopBuyInfos(delegate
                        {
                            DialogMenuManager instance2 = MonoSingleton<DialogMenuManager>.instance;
                            if (instance2.dialogShop != null && MonoSingleton<DialogMenuManager>.instance.currnetMenu == SceneSubType.ShopMenu)
                            {
                                instance2.dialogShop.refreshShopMenu();
                            }
                        });
                        break;
                    }
                    k++;
                }
            }
            else if (CodeType.Value.Costume == DataCode.getCodeType(template.itemCode))
            {
                ItemInfo item = new ItemInfo(template.itemCode, 1);
                Singleton<Account>.instance.addPurchasedItemToInventory(item, delegate
                {
                    DialogMenuManager instance2 = MonoSingleton<DialogMenuManager>.instance;
                    if (instance2.dialogCostume != null && MonoSingleton<DialogMenuManager>.instance.currnetMenu == SceneSubType.CostumeMenu)
                    {
                        instance2.dialogCostume.updateCostumeItem();
                    }
                });
            }
        }

        /// <summary>
        /// Only costume and consumable codes are handled. Any other code type is ignored.
        /// </summary>
        public void addItem(ItemInfo item)
        {
            DataCode.Value value = (DataCode.Value)((int)item.itemCode);
            CodeType.Value codeType = DataCode.getCodeType(value);
            switch (codeType)
            {
                case CodeType.Value.Costume:
                    this.addCostumeItem(item);
                    break;
                case CodeType.Value.ConsumableItem:
                    this.addConsumableItem(item);
                    break;
            }
        }

        private void addCostumeItem(ItemInfo item)
        {
            this.costumeInventory.addNewCostume(item.itemDataCode);
            this.costumeInventory.createCostume(item, true);
        }

        /// <summary>
        /// Mana shards, HP, CP, EXP, element essence and shoes become inventory items. A raid
        /// ticket code whose index is 2 adds tower keys instead. Every other consumable goes
        /// through ContentManager.pushGameConfig.
        /// </summary>
        private void addConsumableItem(ItemInfo item)
        {
            DataCode.Value value = (DataCode.Value)((int)item.itemCode);
            ConsumableItemType.Value type = ConsumableItemCode.getType(value);
            if (type == ConsumableItemType.Value.ManaShard || type == ConsumableItemType.Value.HP || type == ConsumableItemType.Value.CP || type == ConsumableItemType.Value.EXP || type == ConsumableItemType.Value.ElementEssence || type == ConsumableItemType.Value.Shoes)
            {
                this.inventory.createItem(item, true);
                return;
            }
            ConsumableItemType.Value type2 = ConsumableItemCode.getType((DataCode.Value)((int)item.itemCode));
            if (type2 == ConsumableItemType.Value.RaidTicket && ConsumableItemCode.getIndex(value) == 2)
            {
                this.increaseTowerChargedKeyCount((uint)item.itemCount);
                return;
            }
            MonoSingleton<ContentManager>.instance.pushGameConfig(type2, (uint)item.itemCount);
        }

        /// <summary>
        /// Refetches when the inventory is empty or the last fetch is at least 15 minutes old. The
        /// time is stamped before sending.
        /// </summary>
        public void reqInventoryInfoEnterLobby(Action callback)
        {
            if (this.inventory.getItemCount() <= 0 || 15.0 <= (TimeManager.serverTime - this._inventoryUpdated).TotalMinutes)
            {
                this._inventoryUpdated = TimeManager.serverTime;
                this.reqInventoryInfo(callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Same rule as the lobby version with a 1 minute threshold.
        /// </summary>
        public void reqInventoryInfoEnterInventory(Action callback)
        {
            if (this.inventory.getItemCount() <= 0 || 1.0 <= (TimeManager.serverTime - this._inventoryUpdated).TotalMinutes)
            {
                this._inventoryUpdated = TimeManager.serverTime;
                this.reqInventoryInfo(callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        private void reqInventoryInfo(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getInventory(this.id, new System.Action<RequestResultCode, InventoryInfo, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setInventoryItemsAndEquipments(value.items, value.equipments);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Resets the inventory, then adds items with a positive count and every equipment entry,
        /// and finally recomputes which items are new.
        /// </summary>
        private void setInventoryItemsAndEquipments(List<ItemInfo> items, List<ItemInfo> equipments)
        {
            this.inventory.init();
            for (int i = 0; i < items.Count; i++)
            {
                ItemInfo itemInfo = items[i];
                if (itemInfo.itemCount > 0)
                {
                    this.inventory.createItem(itemInfo, true);
                }
            }
            for (int i = 0; i < equipments.Count; i++)
            {
                this.inventory.createItem(equipments[i], true);
            }
            this.inventory.updateNewItems();
        }

        /// <summary>
        /// Skips the request when any prefix scrolls are cached. There is no callback.
        /// </summary>
        public void reqPrefixInventoryInfo()
        {
            if (0 < this.prefixInventory.getScrollCount())
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getPrefixes(Singleton<Account>.instance.id, new System.Action<RequestResultCode, PrefixList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.prefixInventory.GetPrefixScrollList(value.list);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Uses the cached costumes when any exist. After a fresh load the callback runs only when
        /// the square scene exists.
        /// </summary>
        public void reqCostumeInfo(Action callback)
        {
            if (0 < this.costumeInventory.getCostumes().Length)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getCostumeList(this.id, new System.Action<RequestResultCode, costumeFromServer, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.costumeInventory.initCostumeInventory(value.list);
                    this.costumeInventory.updateNewCostumes();
                    if (MonoSingleton<SquareManager>.hasInstance() && callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Cached data is kept until more than a day has passed since its "today" value. The object
        /// is created on first load and updated in place after that.
        /// </summary>
        public void reqDailyDungeonData(Action callback)
        {
            if (this.dailyDungeonData != null && !DateTimeUtil.isPassedMoreADay(this.dailyDungeonData.today))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getDailyDungeonInitData(new System.Action<RequestResultCode, DailyDungeonInitData, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (this.dailyDungeonData == null)
                    {
                        this.dailyDungeonData = new DailyDungeonData();
                    }
                    this.dailyDungeonData.setData(value);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Starts shoes, gold and cash at zero and hands them to
        /// ContentHelper.Item.checkMaxAmountProperties together with the callback.
        /// </summary>
        public void checkMaxAmountAllProperties(Action callback)
        {
            Dictionary<ConsumableItemType.Value, uint> dictionary = new Dictionary<ConsumableItemType.Value, uint>(new ConsumableItemTypeComparer());
            dictionary.Add(ConsumableItemType.Value.Shoes, 0u);
            dictionary.Add(ConsumableItemType.Value.Gold, 0u);
            dictionary.Add(ConsumableItemType.Value.Cash, 0u);
            ContentHelper.Item.checkMaxAmountProperties(dictionary, callback);
        }

        /// <summary>
        /// Collects unique relationship codes into a set, initializes the relationship manager from
        /// it, and rechecks which relationships can be activated. The callback runs on every path.
        /// </summary>
        public void reqGetRelationshipList(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getRelationship(this.id, new System.Action<RequestResultCode, RelationshipList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (value == null || value.list == null)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    HashSet<DataCode.Value> hashSet = new HashSet<DataCode.Value>();
                    int i = 0;
                    int count = value.list.Count;
                    while (i < count)
                    {
                        DataCode.Value value2 = (DataCode.Value)value.list[i].relationshipCode;
                        if (!hashSet.Contains(value2))
                        {
                            hashSet.Add(value2);
                        }
                        i++;
                    }
                    this.relationshipMgr.initRelationships(hashSet);
                    this.relationshipMgr.checkAllRelationshipActivatable();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// Only scenario missions and tutorials have dialog events. A stage not yet cleared always
        /// shows them. A cleared stage hides them during or after continuous battle, and otherwise
        /// follows the player's showDialogEvent setting.
        /// </summary>
        public bool shouldShowDialogEvent(DataCode.Value sceneCode)
        {
            if (!SceneCode.isScenarioMission(sceneCode) && !SceneCode.isTutorial(sceneCode))
            {
                return false;
            }
            if (!this.isCleardStage(sceneCode))
            {
                return true;
            }
            if (MonoSingleton<ContinuousBattleManager>.hasInstance() && (MonoSingleton<ContinuousBattleManager>.instance.isContinuousBattle() || this.wasContinuousBattleActivated))
            {
                return false;
            }
            AccountSettingManager instance = Singleton<AccountSettingManager>.instance;
            return instance.setting.showDialogEvent;
        }

        /// <summary>
        /// True only for cleared stages whose scene template marks a dialog event.
        /// </summary>
        public bool isDialogEventStage(DataCode.Value sceneCode)
        {
            if (!this.isCleardStage(sceneCode))
            {
                return false;
            }
            SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(sceneCode);
            return template != null && template.hasDialogEvent;
        }

        /// <summary>
        /// Updates region progress first. The furthest cleared scenario mission is saved only when
        /// the stage is beyond the stored one.
        /// </summary>
        public void saveClearStageSceneCode(DataCode.Value sceneCode)
        {
            this.updateClearedRegion(sceneCode);
            AccountSettingManager instance = Singleton<AccountSettingManager>.instance;
            if (SceneCode.isScenarioMission(sceneCode) && !this.isCleardStage(sceneCode))
            {
                instance.setting.largestClearedMissionSceneCode = sceneCode;
                instance.save(false);
            }
        }

        /// <summary>
        /// Compares the scene with the furthest cleared mission by nation, then region, then index.
        /// For example, nation 1 region 2 index 3 counts as cleared when the stored mission is
        /// nation 1 region 2 index 5. An invalid stored code means nothing is cleared.
        /// </summary>
        private bool isCleardStage(DataCode.Value sceneCode)
        {
            DataCode.Value largestClearedMissionSceneCode = Singleton<AccountSettingManager>.instance.setting.largestClearedMissionSceneCode;
            if (!DataCode.isValid(largestClearedMissionSceneCode))
            {
                return false;
            }
            StageNation nation = SceneCode.getNation(sceneCode);
            StageNation nation2 = SceneCode.getNation(largestClearedMissionSceneCode);
            if (nation < nation2)
            {
                return true;
            }
            byte region = SceneCode.getRegion(sceneCode);
            byte region2 = SceneCode.getRegion(largestClearedMissionSceneCode);
            if (nation == nation2 && region < region2)
            {
                return true;
            }
            byte index = SceneCode.getIndex(sceneCode);
            byte index2 = SceneCode.getIndex(largestClearedMissionSceneCode);
            return nation == nation2 && region == region2 && index <= index2;
        }

        /// <summary>
        /// True when any supporter or equipment catalog entry has a non-zero hasReward.
        /// </summary>
        public bool hasCatalogReward()
        {
            if (0 >= this._supporterCatalogs.Count && 0 >= this._equipCatalogs.Count)
            {
                return false;
            }
            using (Dictionary<int, CatalogData>.Enumerator enumerator = this._supporterCatalogs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value.hasReward != 0)
                    {
                        return true;
                    }
                }
            }
            using (Dictionary<DataCode.Value, CatalogData>.Enumerator enumerator2 = this._equipCatalogs.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    if (enumerator2.Current.Value.hasReward != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the values, not the keys, for the supporter id.
        /// </summary>
        public CatalogData getSupporterCatalogData(int supporterId)
        {
            using (Dictionary<int, CatalogData>.Enumerator enumerator = this._supporterCatalogs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value.supporterId == supporterId)
                    {
                        return enumerator.Current.Value;
                    }
                }
            }
            return null;
        }

        public void updateReceivedCatalogRewerd(int supporterId)
        {
            if (!this._supporterCatalogs.ContainsKey(supporterId))
            {
                return;
            }
            this._supporterCatalogs[supporterId].hasReward = 0;
        }

        public void updateReceivedCatalogRewerd(DataCode.Value equipCode)
        {
            if (!this._equipCatalogs.ContainsKey(equipCode))
            {
                return;
            }
            this._equipCatalogs[equipCode].hasReward = 0;
        }

        /// <summary>
        /// Entries with a valid data code go to the equipment catalog, entries with a non-zero
        /// supporter id to the supporter catalog, and the rest are dropped. Dictionary.Add throws
        /// on a repeated key. Quest counts are updated from the new sizes.
        /// </summary>
        private void updateCatalogData(List<CatalogData> catalogData)
        {
            this._supporterCatalogs.Clear();
            this._equipCatalogs.Clear();
            int i = 0;
            int count = catalogData.Count;
            while (i < count)
            {
                CatalogData catalogData2 = catalogData[i];
                if (catalogData2.dataCode != DataCode.Value.Invalid)
                {
                    this._equipCatalogs.Add(catalogData2.dataCode, catalogData2);
                }
                else if (catalogData2.supporterId != 0)
                {
                    this._supporterCatalogs.Add(catalogData2.supporterId, catalogData2);
                }
                i++;
            }
            // questMgr makes the quest manager on its first use.
            this.questMgr.updateCount(QuestTargetType.CatalogEquipCount, (uint)this._equipCatalogs.Count);
            this.questMgr.updateCount(QuestTargetType.CatalogSupporterCount, (uint)this._supporterCatalogs.Count);
        }

        /// <summary>
        /// The callback runs on both success and failure.
        /// </summary>
        public void reqCatalogData(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getCatalogList(Singleton<Account>.instance.id, new System.Action<RequestResultCode, CatalogList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.updateCatalogData(value.list);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        /// <summary>
        /// Invalid when no main pet is set.
        /// </summary>
        public DataCode.Value mainPetDataCode
        {
            get
            {
                if (this.mainPet == null)
                {
                    return DataCode.Value.Invalid;
                }
                return this.mainPet.getDataCode();
            }
        }

        public DataCode.Value subPetDataCode
        {
            get
            {
                if (this.subPet == null)
                {
                    return DataCode.Value.Invalid;
                }
                return this.subPet.getDataCode();
            }
        }

        public PetData ingameMainPet
        {
            get
            {
                return this._ingamePetData[0];
            }
        }

        public PetData ingameSubPet
        {
            get
            {
                return this._ingamePetData[1];
            }
        }

        /// <summary>
        /// Clears both in-game slots, then places each pet by server slot. Slot 1 goes to index 0
        /// and slot 2 to index 1; any other slot is out of range for the two-element array. Pets
        /// missing from the inventory leave their slot null.
        /// </summary>
        public void setInGamePet(List<PetInfo> petinfo)
        {
            this.clearIngamePet();
            if (petinfo == null)
            {
                return;
            }
            for (int i = 0; i < petinfo.Count; i++)
            {
                PetData petData = this.petInventory.getPetByPetId((PetId)petinfo[i].petId);
                this._ingamePetData[(int)(petinfo[i].slot - 1)] = petData;
                if (petData != null)
                {
                    petData.setActivePointInfo(petinfo[i]);
                }
            }
        }

        /// <summary>
        /// Only non-null arguments overwrite the matching slot.
        /// </summary>
        public void setInGamePetForTest(PetData mainPetData, PetData subPetData)
        {
            if (mainPetData != null)
            {
                this._ingamePetData[0] = mainPetData;
            }
            if (subPetData != null)
            {
                this._ingamePetData[1] = subPetData;
            }
        }

        private void clearIngamePet()
        {
            for (int i = 0; i < this._ingamePetData.Length; i++)
            {
                this._ingamePetData[i] = null;
            }
        }

        public void setPetSlotCount(byte slot)
        {
            this.petSlot = slot;
        }

        public void setPetBagExpandCount(byte count)
        {
            this.petExpandCount = count;
        }

        /// <summary>
        /// Marks the old main pet as unslotted with -1 and assigns slot 1 to the new one. A null
        /// petData throws when its slot is assigned.
        /// </summary>
        public void setMainPet(PetData petData)
        {
            if (this.mainPet != null)
            {
                this.mainPet.slot = -1;
            }
            this.mainPet = petData;
            this.mainPet.slot = 1;
        }

        /// <summary>
        /// Same as setMainPet for the sub pet, which gets slot 2.
        /// </summary>
        public void setSubPet(PetData petData)
        {
            if (this.subPet != null)
            {
                this.subPet.slot = -1;
            }
            this.subPet = petData;
            this.subPet.slot = 2;
        }

        /// <summary>
        /// Skips the request when any pets are loaded, and the callback does not run then.
        /// Otherwise loads every pet, takes main and sub from the slot numbers, applies passive
        /// skills, and respawns pets in the square scene.
        /// </summary>
        public void reqPetList(Action callback = null)
        {
            if (this.petInventory.petCount > 0)
            {
                return;
            }
            MonoSingleton<SessionManager>.instance.getPetInfo(this.id, new System.Action<RequestResultCode, PetResult, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    for (int i = 0; i < value.pet_list.Count; i++)
                    {
                        PetData petData = new PetData(value.pet_list[i]);
                        this.petInventory.addPet(petData, false);
                        if (value.pet_list[i].slot > 0)
                        {
                            // Slot 1 is the main pet; any other positive slot is treated as the
                            // sub pet.
                            if (value.pet_list[i].slot == 1)
                            {
                                this.mainPet = petData;
                            }
                            else
                            {
                                this.subPet = petData;
                            }
                        }
                    }
                    for (int i = 0; i < value.skills.Count; i++)
                    {
                        PetData petByPetId = this.petInventory.getPetByPetId(value.skills[i].petId);
                        if (petByPetId != null)
                        {
                            petByPetId.setPassiveSkill(value.skills[i]);
                        }
                    }
                    if (MonoSingleton<SquareManager>.hasInstance())
                    {
                        MonoSingleton<SquareManager>.instance.respawnPets(false);
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Grades without a case return 0.
        /// </summary>
        public int getComposeStack(ItemGrade.Value grade)
        {
            switch (grade)
            {
                case ItemGrade.Value.Normal:
                    return this._composeNormalStack;
                case ItemGrade.Value.Masterpiece:
                    return this._composeMasterpiecStack;
                case ItemGrade.Value.Artifact:
                    return this._composeArtifactStack;
                case ItemGrade.Value.Legend:
                    return this._composeLegendStack;
                default:
                    return 0;
            }
        }

        public void setComposeStack(ItemGrade.Value grade, int stack)
        {
            switch (grade)
            {
                case ItemGrade.Value.Normal:
                    this._composeNormalStack = stack;
                    break;
                case ItemGrade.Value.Masterpiece:
                    this._composeMasterpiecStack = stack;
                    break;
                case ItemGrade.Value.Artifact:
                    this._composeArtifactStack = stack;
                    break;
                case ItemGrade.Value.Legend:
                    this._composeLegendStack = stack;
                    break;
            }
        }

        /// <summary>
        /// Resets only the given grade's counter.
        /// </summary>
        public void extinctionComposeStack(ItemGrade.Value grade)
        {
            switch (grade)
            {
                case ItemGrade.Value.Normal:
                    this._composeNormalStack = 0;
                    break;
                case ItemGrade.Value.Masterpiece:
                    this._composeMasterpiecStack = 0;
                    break;
                case ItemGrade.Value.Artifact:
                    this._composeArtifactStack = 0;
                    break;
                case ItemGrade.Value.Legend:
                    this._composeLegendStack = 0;
                    break;
            }
        }

        /// <summary>
        /// The summon stone code is built from ConsumableItemCode.getDataCode(5, 201), and the same
        /// code is used by the two methods below.
        /// </summary>
        public int getSummonStoneAmount()
        {
            DataCode.Value dataCode = ConsumableItemCode.getDataCode(5, 201);
            return this.inventory.getItemAmount(dataCode);
        }

        public InventoryItem getSummonStoneItem()
        {
            DataCode.Value dataCode = ConsumableItemCode.getDataCode(5, 201);
            return this.inventory.getItem(dataCode);
        }

        public void decreaseSummonStone(int count)
        {
            DataCode.Value dataCode = ConsumableItemCode.getDataCode(5, 201);
            this.inventory.decreaseAmount(dataCode, count);
        }

        /// <summary>
        /// Skips the request while stacks were fetched today, and then the callback runs at once.
        /// </summary>
        public void reqGetComposeStack(Action callback = null)
        {
            if (DateTimeUtil.isToDay(this._composeUpdateTime))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getComposePoint(Singleton<Account>.instance.id, new System.Action<RequestResultCode, ComposePointList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    for (int i = 0; i < value.list.Count; i++)
                    {
                        // The server's grade value is cast straight to ItemGrade.Value.
                        this.setComposeStack((ItemGrade.Value)value.list[i].grade, value.list[i].point);
                        this._composeUpdateTime = TimeManager.serverTimeUTC;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// Replaces the season event shop list on success. There is no callback.
        /// </summary>
        public void reqSeasonEventShopInfo()
        {
            MonoSingleton<SessionManager>.instance.getSeasonEventShop(new System.Action<RequestResultCode, SeasonEventCommonList, System.Action>((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.seasonEventShopInfo = value.list;
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }));
        }

        /// <summary>
        /// True when the current server time falls inside at least one event's start and end
        /// window, both ends included.
        /// </summary>
        public bool isEnableEventShop()
        {
            if (this.seasonEventShopInfo.Count == 0)
            {
                return false;
            }
            DateTime serverTimeUTC = TimeManager.serverTimeUTC;
            int i = 0;
            int count = this.seasonEventShopInfo.Count;
            while (i < count)
            {
                if (serverTimeUTC >= this.seasonEventShopInfo[i].startDateUTC && serverTimeUTC <= this.seasonEventShopInfo[i].endDateUTC)
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Matches an event group against the numeric value of groupCode. Returns null when none
        /// matches.
        /// </summary>
        public SeasonEventCommonInfo getEventInfoByGroup(DataCode.Value groupCode)
        {
            int i = 0;
            int count = this.seasonEventShopInfo.Count;
            while (i < count)
            {
                if (this.seasonEventShopInfo[i].eventGroup == (int)groupCode)
                {
                    return this.seasonEventShopInfo[i];
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// DateTime.MinValue when the group is unknown.
        /// </summary>
        public DateTime getEventEndTime(DataCode.Value groupCode)
        {
            SeasonEventCommonInfo eventInfoByGroup = this.getEventInfoByGroup(groupCode);
            if (eventInfoByGroup != null)
            {
                return eventInfoByGroup.endDate;
            }
            return DateTime.MinValue;
        }
    }
}
