namespace Pelteto
{
#region Enums
// 아이템 고유 아이디
public enum ItemId : ulong
{
	/// <summary>
	/// 0 marks an item id that does not point to an item. The same rule applies to PetId and
	/// PostId.
	/// </summary>
	invalid = 0,
}

// 아이템 장착 상태
public enum ItemState
{
	Equipable = 0,
	LowLevel,
	Unequipable,
}

// 아이템 툴팁 레벨 슬라이더
[System.Serializable]
public struct ItemTooltipLevelSlider
{
	public UnityEngine.GameObject statusController;
	public UISlider levelSlider;
};

// 리더보드 리스트 타입
public enum LeaderboardType
{
	/// <summary>
	/// Values start at 1, so Boundary is 2 and the default 0 is not a valid type.
	/// </summary>
	PVPScoreboard = 1,
	Boundary,
};

public enum MythPopupTabType
{
	ChangeOption = 0,   // 옵션 변경
	EnhanceOption,      // 옵션 강화
	OptionInfo,         // 옵션 정보
}

public enum NpcAiTriggerId
{
	/// <summary>
	/// The triggers have explicit values, so they can be compared with stored numbers. Do not
	/// renumber them.
	/// </summary>
	unknown = 0,

	threatened = 1,        // 위협
	angried = 2,        // 분노
	returnTo = 3,        // 원래 자리로 귀환
	rest = 4,        // 휴식
	die = 5,        // 사망
	revive = 6,        // 부활
	retreat = 7,        // 이탈
};

// 메시지블럭 버튼 액션
public enum MessageBoxAction
{
	Ok = 0,			// 긍정
	Yes,			// 예
	No,				// 부정
	Another,		// 그 이외
	OK = Ok, confirm = Ok,
};

public enum PopupMenuTarget
{
	Default,
	ResultMenu,             // 팝업 버튼 : 보상 획득 팝업에서 나온 버튼들 
	ExpeditionReward,       // 팝업 버튼 : 보상 획득 팝업에서 나온 버튼(원정 대모험)
};

// 포트레잇 UI상 이펙트 종류
public enum PortraitFxType
{
    None = 0,
    AbilityUp,          // 능력 강화 상태
    AbilityDown,        // 능력 약화 상태
    Freezing,           // 얼음 감옥
    Petrifaction,       // 석화
    Stun,               // 스턴
    Fetters,            // 속박
    ElectricShock,      // 전기 충격
    Poison,             // 맹독
    Bleeding,           // 출혈
    Burn,               // 화상
    Corrosion,          // 부식
    Curse,              // 저주
    Silence,            // 침묵
    Boundary
};

// 분해 보상 공지에 수행 가능한 액션
public enum PostRewardNoticeAction
{
	Ok = 0,			// 긍정
	GotoMenu,		// 메뉴 이동
	Close,			// 단순 닫기
	RecieveAndGoMail = GotoMenu,
};

// 프리픽스창 메뉴 상태
public enum PrefixMenu
{
	Manager = 0,
	Catalog,
}

// 프리픽스창 스왑창 동작 형태.
public enum PrefixListSelectMode
{
	Sell,       // 판매 상태
	RankUp,     // 승급 상태

			Boundary
};

public static class Names
{
	public const string	prologueMovieFilename	= "prologue.mp4";
	public const string	googlePlayLogoFilename	= "google.mp4";

	public const string four33TermsPrefabName		= "dormenia_terms";
	public const string four33NoticePrefabName		= "dormenia_notice";
	public const string four33NoticeBoardPrefabName	= "dormenia_notice_board";
	public const string four33QuitPrefabName		= "dormenia_quit";
	public const string Four33ReviewBoardPrefabName = "dormenia_review_board";
	public const string progressBoxPrefabName		= "progress_box";
	public const string guestPurchaseWarningPopupPrefabName		= "guest_purchase_warning_popup";	public const string invitationMarkPrefabName   = "invitation_mark";
	public const string sfxIntroduce				= "sfx_introduce";
	public const string sfxStart					= "sfx_start";

}

// 네비메쉬 레이어
public static class NavMeshLayers
{
	/// <summary>
	/// The walkable area and the default area both use index 0. The mask 1 equals 1 &lt;&lt; 0, the
	/// bit for that area.
	/// </summary>
	public const int walkableLayer	= 0;
	public const int defaultLayer	= 0;
	public const int defaultMask	= 1;
}

public enum NormalPartySlot : byte
{
	Main = 0,
	Sub,
	Friend,
	/// <summary>
	/// Boundary is fixed at 3, the count of the slots before it.
	/// </summary>
	Boundary = 3
};

// 알림 타입
public enum NotificationType
{
	Notice = 0,
	Fatigue,
	PvPTicket,
	Expansion,
	FiveTowerKeyAlarm,
	/// <summary>
	/// MAX is 5, the number of notification kinds.
	/// </summary>
	MAX,
};

// 옵션 등급
public enum OptionGrade
{
	Invalid = 0,
	Normal,
	Masterpiece,
	Artifact,
	Legend,
	/// <summary>
	/// These special grades use 98 and 99 to stay apart from the ranked grades 1 to 4. Boundary 100
	/// lies above all of them.
	/// </summary>
	DecreaseEffect = 98,
	IndigenousOption = 99,
	Boundary = 100,
};

// 파티클 이름들
public static class Particles
{
	/// <summary>
	/// Resource names of particle prefabs. A typo here fails only when the effect is loaded.
	/// </summary>
	public const string levelUp				= "FX_levelup";
	public const string groundSmoke			= "fx_ground_smoke";
	public const string stun				= "FX_stun";
	public const string poi					= "fx_point_of_interest";
	public const string dash				= "FX_SM@dash";
	public const string transformRelease	= "FX_transform_release";
	public const string freezing			= "fx_freezing";
	public const string lapidification		= "fx_lapidification";
	public const string quickDash1			= "FX_quickdash_1";
	public const string quickDash2			= "FX_quickdash_2";
	public const string backStep1			= "FX_backstep_1";
	public const string backStep2			= "FX_backstep_2";
	public const string eliteGradeMark		= "FX_monster_targeting_elite";
	public const string bossGradeMark		= "FX_monster_targeting_boss";
	public const string allyMark			= "fx_id_user";
	public const string playerSpawn			= "FX_monster_regen";
	public const string priestGrabWing		= "fx_pt@grab_wing";
	public const string priestGrabJumpWing	= "fx_pt@grab_jump";
	public const string priestGrabHit		= "fx_pt@grab_hit";
}

// 파티 타입
public enum PartyType
{
	/// <summary>
	/// The party groups sit in numbered blocks: normal 1 to 9 with boundary 10, raid 11 to 19 with
	/// boundary 20, total war 101 to 103 with boundary 104, and guild total war 201 to 203 with
	/// boundary 204.
	/// </summary>
	NormalParty1 = 1,
	NormalParty2,
	NormalParty3,
	NormalParty4,
	NormalParty5,
	NormalParty6,
	NormalParty7,
	NormalParty8,
	NormalParty9,
	NormalBoundary,

	RaidParty1,
	RaidParty2,
	RaidParty3,
	RaidParty4,
	RaidParty5,
	RaidParty6,
	RaidParty7,
	RaidParty8,
	RaidParty9,
	RaidBoundary,

	TotalWarParty1 = 101,
	TotalWarParty2,
	TotalWarParty3,
	TotalWarBoundary,

	GuildTotalWarParty1 = 201,
	GuildTotalWarParty2,
	GuildTotalWarParty3,
	GuildTotalWarBoundary,
    /// <summary>
    /// These follow on from 204, so SupporterExpChange is 205 and None is 206.
    /// </summary>
    SupporterExpChange,

    None,

    NormalPartyMin = NormalParty1,
    NormalPartyBoundary = NormalBoundary,
    RaidPartyMin = RaidParty1,
    RaidPartyBoundary = RaidBoundary,
    TotalWarPartyMin = TotalWarParty1,
    TotalWarPartyBoundary = TotalWarBoundary,
    TotalWarParty4 = TotalWarBoundary,
    GuildTotalWarPartyMin = GuildTotalWarParty1,
    GuildTotalWarPartyBoundary = GuildTotalWarBoundary,
};

// 정지 방식
public enum PauseType
{
	None = 0,
	Freeze,			// 얼음 감옥
	Stone,			// 돌 변신
	Stun,			// 스턴
	/// <summary>
	/// Capture and Common take the values 4 and 5.
	/// </summary>
	Capture,
	Common,
};

// 결제 메시지박스 액션
public enum PaymentMessageBoxAction
{
	PurchaseOk = 0,
	UsePaymentType1,
	UsePaymentType2,
	Exit,
	Ok = UsePaymentType1, OK = Ok, Yes = Ok, YesPayment = Ok, Payment = Ok, PayLeft = Ok, PaySuccess = Ok, Buy = Ok, buy = Ok,
};

// 지불 수단
public enum PaymentMethod
{
	/// <summary>
	/// The values are explicit and have gaps (4, 13, 14). Keep the numbers when adding new members.
	/// </summary>
	Invalid				= 0,
	Gold				= 1,
	Cash				= 2,
	SubCash				= 3,
	RealMoney			= 5,
	WeaponShard			= 6,
	ArmorShard			= 7,
	AccessoryShard		= 8,
	AdventureCoin		= 9,
	GuildCoin			= 10,
	RaidCoin			= 11,
	ReflectingShard		= 12,
	ExpExchangePotion	= 15,
	ExpMovementPotion	= 16,
	Element_Neutral		= 90,
	Element_Fire		= 91,
	Element_Water		= 92,
	Element_Wind		= 93,
	Element_Earth		= 94,
	Element_Light		= 95,
	Element_Darkness	= 96,
	/// <summary>
	/// Every value from 101 to 499 counts as a fish currency. Boundary 500 closes that range, and
	/// the ticket kinds lie above it at 2001 and 2002.
	/// </summary>
	Fish_Start			= 101,
	Fish_End			= 499,
	Boundary			= 500,
	RaidTicket			= 2001,
	TotalTicket			= 2002,
};

// 펫 고유 아이디
public enum PetId : ulong
{
	invalid = 0,
}

// 펫 이동 방식
public enum PetMoveType
{
	Floating = 0,
	Ground,
}

// 펫 스킬 타입
public enum PetSkillType
{
	Normal = 0,
	Projectile,
}

// 펫 툴팁 타입
public enum PetToolTipType
{
	CharacterSlot = 0,
	PetInventory,
	Registeration,
	Release,
	Result,
}

// 플랫폼 업적 타입
public enum PlatformAchievementType
{
	StageClear = 1,
	ExpeditionClear,
	SupporterCount,
	GoldCount,
	LevelCount,

	/// <summary>
	/// An alias for the first real value (1), used as the start of iteration.
	/// </summary>
	start = StageClear,
}

// 플레이 결과
public enum PlayResult
{
	unknown = 0,
	win,
	lose,
	draw,
	cancel,
}

// 재도전 방식
public enum PlayTryType
{
	None = 0,
	RetryStage,
	RetryFloor,
	NextStage,
	NextFloor,
}

// 우편 고유 아이디
public enum PostId : ulong
{
	invalid = 0,
}

// 접두사 등급별 수치
public static class PrefixGradeRate
{
	/// <summary>
	/// Fixed values for each prefix grade. Promotion has no legend cost, since legend is the
	/// highest grade listed.
	/// </summary>
	public const int normalPrefixExp				= 10;
	public const int masterpiecePrefixExp			= 20;
	public const int artifactPrefixExp				= 50;
	public const int legendPrefixExp				= 100;

	public const int normalPrefixPrice				= 100;
	public const int masterpiecePrefixPrice			= 200;
	public const int artifactPrefixPrice			= 500;
	public const int legendPrefixPrice				= 1000;

	public const int normalPrefixEnchantCost		= 1000;
	public const int masterpiecePrefixEnchantCost	= 2000;
	public const int artifactPrefixEnchantCost		= 5000;
	public const int legendPrefixEnchantCost		= 10000;

	public const int normalPromoteCost				= 10000;
	public const int masterpiecePromoteCost			= 30000;
	public const int artifactPromoteCost			= 100000;
}

// 접두사가 붙는 대상
public enum PrefixHost
{
	Equipment = 0,
	Costume,
}

// 접두사 고유 아이디
public enum PrefixId : ulong
{
	invalid = 0,
}

// 접두사 결과 슬롯
[System.Serializable]
public struct PrefixResultSlot
{
	public UISprite prefixIcon;
	public UISprite prefixGrade;
	public UILabel prefixName;
	public UILabel prefixOption;
	public UILabel menuLabel;
	public UILabel rerollLabel;
	public UILabel rerollPriceLabel;
	public UnityEngine.GameObject confirmBtn;
	public UnityEngine.GameObject confirmBtn_center;
	public UnityEngine.GameObject rerollBtn;
	public UITweener brightFX;
	public UITweener scaleFX;
	public UISprite blessedIcon;
};

public enum PrefixSlot : sbyte
{
	/// <summary>
	/// -1 marks no slot. Boundary is 2, the number of real slots.
	/// </summary>
	invalid	= -1,
	First	= 0,
	Second	= 1,

	Boundary
}

// PvP 등급
public enum PvPGrades
{
	None = 0,
	Bronze,
	Silver,
	Gold,
	Platinum,
	Master,
	GrandMaster,
}

// 품질
public enum Quality
{
	Low = 0,
	Medium,
	High,
}

// 퀘스트 미니 팝업 타입
public enum QuestMiniPopupType
{
	ButtonList = 0,
	EthirQuestList,
}

// 퀘스트 숏컷
public enum QuestShortCut
{
	WorldMap = 0,
}

// 퀘스트 상태
public enum QuestState
{
	Default = 0,
	Accepted,
	HasReward,
	Cleared,
	Init = Default,
}

// 퀘스트 탭 UI 타입
public enum QuestTabType
{
	TownQuest = 0,
	ChallengeQuest,
	EventQuest,
	JobQuest,
}

// 퀘스트 타겥 타입
public enum QuestTargetType : short
{
	/// <summary>
	/// Start shares the value 1 with StageClearCount. Values jump in steps of ten, and Boundary 251
	/// is OwnGoldAmount + 1.
	/// </summary>
	Start = 1,

	StageClearCount = 1, 			// 스테이지 클리어 횟수
	CertainStageClearCount,			// 일반몬스터 잡기 퀘스트
	DailyDungeonClearCount,			// 던전클리어
	HiddenBossKillCount = 10,		// 보물찾기
	ClearExpeditionCount,			// 원정대 돌파 횟수(파이널 보스 처치)
	RaidWinCount = 20,				// 공격대 승리 횟수
	PvPCompleteCount = 30,			// PVP 완료 횟수
	PvPWinPointCount,				// PVP 승리 포인트
	TowerClearCount = 40,           // 타워 클리어
	GoTowerFloor,					// 특정 타워 층 도달
	TotalwarCompeleteCount = 50,	// 총력전 완료 횟수
	FishCount = 60,					// 물고기 낚은 횟수
	FishNormalCount,				// 일반 물고기 낚기
	FishMasterpieceCount,			// 명작 물고기 낚기
	FishArtifactCount,				// 유물 물고기 낚기
	FishLegendCount,				// 전설 물고기 낚기
	FishMythicCount,				// 신화 물고기 낚기
	JobChange_OwnGoldAmount = 99,	// 특정 직업 변환시 소유 골드 보상. ignore.
	SendFriendGiftCount = 100,      // 우정의 선물 보내기
	CompositPrefixCount = 110,      // 접두사 합성
	ExtractPrefixCount = 111,       // 접두사 추출
	CampfireCount = 120,            // 모닥불 만들기
	CampfireBigCount = 121,         // 대형 모닥불 만들기
	EvoluteSupporterCount = 130,    // 서포터 진화시키기
	CatalogSupporterCount = 131,    // 컬렉션 기능 카드 합성
	OperateVendingMachineCount = 140,// 룬자판기 소모 횟수
	SummonEquipCount =150,          // 장비 뽑기
	CatalogEquipCount = 151,        // 장비 도감 등록
	CharacterReachLevel = 200,      // 캐럭터 특정 레벨 도달   
	CharacterReachLevel_Multi = 201,// 레벨 여러 번 도달
	HpPotionUseCount = 210,         // hp포션 사용하기
	CpPotionUseCount = 211,			// cp포션 사용하기
	TransformCount = 220,			// 변신 쿨타임 다 채우기
	OwnGoldAmount = 250,            // 소유골드
	Boundary = 251, 

	ClearStageReachedToCurrentTown = 4,
	MaterialPossessionCount = 160,
	SpendGolds = 240,
	Golds = OwnGoldAmount,

};

// 퀘스트 종류 구분
public enum QuestType : byte
{
	/// <summary>
	/// Start and TownQuest are both 1, because None takes 0. Boundary ends up as 7, one past
	/// JobQuest3.
	/// </summary>
	Start = 1,

	None = 0,         // 없음
	TownQuest = 1,    // 일꾼 관련 퀘스트
	ChallengeQuest,   // 도감 츄자란 / 도감 추가
	EventQuest,        // 종류 : 이벤트 / 출석체크 
	JobQuest1,     // 이 세 개 : 직업업순으로 동일한 튜토리얼 유지하도록.
	JobQuest2,           
	JobQuest3, 

    Boundary,
	Invalid = None, Town = TownQuest,
};

// 파티
[System.Serializable]
public struct RegistParty
{
	public UISprite[] arrows;
    public UIToggle[] tabs;
};


// 부활 타입
public enum ReviveType
{
	/// <summary>
	/// The values are explicit and match the meanings given on each line.
	/// </summary>
	None				= 0, 	// 없음
	Target				= 1,	// 타겟만
	Supporters			= 2, 	// 서포터만
	SupportersAndPlayers	= 3, 	// 모든 동료

};

public enum RouletteState
{
    Ready,
    Spinning,
    Waiting
}


// 관계 상태
public enum RelationshipState
{
    Deactivated = 0,    // 비활성화 : 스킬레벨 1이 되기 전의 상태
    /// <summary>
    /// An Activatable relationship is not yet part of the state buff.
    /// </summary>
    Activatable,        // 활성화가능 : 스킬레벨 1을 찍고난 후 ~ 상태버프에 적용하기까지의 상태 (1~2.9초 사이),       
    Activated,          // 활성화됨: 상태버프에 포함됨
};

public enum SceneSubType
{
	None = 0,

	CharacterSelectMenu,
	InventoryMenu,
	JobChangeMenu,
	SkillEditMenu,
	SupporterMenu,
	GuildMenu,
	FriendsMenu,
	AchievementMenu,

	CatalogMenu,
	SupporterCatalog,					// 하위 서페터 도감 리스트
	SupporterCatalogView,				// 하위 서페터 도감 보기
	EquipmentCatalog,					// 하위 아이템 도감 리스트
	PrefixCatalog,						// 하위 접두사도감

	CostumeMenu,

	FishingMenu,
	SummonShopMenu,
	PetMenu,
	PetGrowthMenu,

	BattleMenu,
	RaidMenu,
	RaidPartyMatchingMenu,
	PvPMenu,

	ExpeditionMenu,
	ExpeditionRegister,

	RaidShop,
	EventShop,

	PostMenu,
	RouletteMenu,
	AttendanceMenu,

	StallMenu,
	ShopMenu,
	CashFieldMenu,
	UserInfoMenu,
	FiveTowerMenu,
	TowerMenu,
	QuestPopup,
	NotUse_QuestRewardPopup,
	CarrotPointMenu,

	DailyDungeonsMenu,

	WorldMapMenu,
	DailyWorldMapMenu,
	ExpeditionBattleInfo,
	SalesPopupMenu,				// 패키지 상품 팝업.

	FishShopMenu, 				// 낚시샵
	FishingNetPopup,			// 고기 회수 팝업

	GuildEstablish,				// 길드 창설
	GuildMain,					// 길드 메인

	GuildTotalWarLobby,			// 길드간 배치레이드 로비
	GuildTotalWarEditParty,		// 길드간 배치레이드 파티 편성

	TotalWarLobby,				// 총력전 로비
	TotalWarEditParty,			// 총력전 파티 편성

	RelationShip,				// 친밀도 관련창

	compose,

    SupporterExpChange,  				// 서포터 경험치 이동
	Impregnability,						// 난공불락 난이도를 보여주는 창
	ReviewSurvey,						// 리뷰설문용
	CbtSurvey,
	Lobby = None,
};

// 씬 타입
public enum SceneType
{
	/// <summary>
	/// The scene values are explicit. Keep the numbers when adding scenes.
	/// </summary>
	Unknown			= 0,
	Start			= 1,
	Logo			= 2,
	Title			= 3,
	Loading			= 4,
	CharacterSelect	= 5,
	CharacterCreate	= 6,
	Lobby			= 7,
	GuildHall		= 8,
	gymnasium_1		= 9,
	Tutorial		= 10,
	ScenarioStage	= 11,
	AvatarCreator	= 12
}

// 아이템 사용시 스킬 정보 타입
public enum ScrollSkillEffectType
{
	none,

	attackPower,
	shootCount,
	duration,
	aoeCount,
}

//세부 장착중인 프리팩스 객체
[System.Serializable]
public struct SelectedPrefixSlot
{
    public UISprite prefixIcon;
    public UISprite prefixGrade;
    public UILabel prefixName;
    public UILabel prefixGradeLabel;
    public UILabel prefixOptionLabel;
    public UnityEngine.Animation effectAnimation;
    public UILabel attachBtnLabel;
    public UILabel detachBtnLabel;
    public UILabel detachPriceLabel;
    public UnityEngine.GameObject detachIcon;
    public UIButton attachBtnBg;
    public string diableButtonSprite;
    public string attachButtonSprite;
    public string detachButtonSprite;
    public UISprite blessedIcon;
};

// 지불 방식. Cash, Ticket, Free가 혼용 가능.
public enum SelectionPayment
{
	/// <summary>
	/// Free is 0, so a default value of this type means free.
	/// </summary>
	Free,		// 무료
	SinglePay,	// 유료 1회차
	MultiplePay	// 유료 10회차
};

// 등급별 판매 가격 비율
public static class SellPriceGradeRate
{
	/// <summary>
	/// Sell price multiplier for each grade. For example, a base price of 1000 sells for 3000 at
	/// legend grade and 6000 at mythic grade.
	/// </summary>
	public const float normalPriceRate		= 1f;
	public const float masterpiecePriceRate	= 1.2f;
	public const float artifactPriceRate	= 1.5f;
	public const float legendPriceRate		= 3f;
	public const float MythicPriceRate		= 6f;
}

// 상점 카테고리
public enum ShopCategory
{	
	/// <summary>
	/// The values are explicit with gaps. Default is an alias of Event (1), and Invalid is 0.
	/// </summary>
	Event               = 1,
	Cash                = 3,
	Supporter           = 11,
	Gold                = 12,
	Item                = 13,
	Equipment           = 14,
	ManaShard           = 15,
	ExpPotion			= 16,
	RaidEquipment		= 17,
	Pet                 = 18,
	Fish                = 20,
    Costume             = 21,

	Default             = Event,
	Invalid				= 0,
};

// 상점 아이템이 보여지는 대상
public enum ShopDisplayType
{
	All = 0, 	// 전체
	Returner,	// 리턴 유저만
	Private		// 개인상점만
};

// 상점 아이템의 특태. 일반, 이벤트, HOT
public enum ShopState
{
	Normal = 0,
	Event,
	Hot,
};

// 숏컷타입
public enum ShortCutType
{
	None = 0,
	WorldMap,
	Raid,
	DailyDungeon,
	Dual,
	Tower,
	Supporter,
	Expedition
};

// 스킬 관련 상수
public static class SkillDef
{
	/// <summary>
	/// The highest level a player skill can reach.
	/// </summary>
	public const int maxPlayerSkillLevel = 20;
}

public enum SkillEditTab
{
	Normal = 0,
	Transform,
	Passive,
	Boundary,
	Tab_01 = Normal
};

// 스킬 아이콘 UI
[System.Serializable]
public struct SkillIconUI
{
	public UISprite skillIcon;
	public UILabel skillPointLabel;
	public UIButton skillBtn;
};

public enum SkillLimitType : byte
{
	/// <summary>
	/// count is 4, one past the last real limit.
	/// </summary>
	invalid		= 0,
	ownHP		= 1,	// 자신 HP
	partyHP		= 2,	// 파티원의 HP
    useOnlyInBattle = 3,
	count,
}

// 스킬 역할 타입
public static class SkillRoleType
{
	public enum Value : byte
	{
		All			= 0,
		Defender	= 1,
		Infighter	= 2,
		Shooter		= 3,
		Nuker		= 4,
		Healer		= 5,
		Buffer		= 6,
		Debuffer	= 7,
		Summoner	= 8,
		/// <summary>
		/// Boundary 9 is one past Summoner. Use it as the exclusive upper limit.
		/// </summary>
		Boundary	= 9,
	}
}

// 스킬 툴팁 객체
[System.Serializable]
public struct SkillTooltipObject
{
	public UISprite icon;
	public UILabel level;
	public UILabel name;
	public UILabel execution;
	public UILabel type;
	public UILabel effectiveRange;
	public UILabel coolTime;
	public UILabel consumptionCP;
	public UILabel earnCP;
	public UIScrollView scrollRoot;
	public UIGrid gridRoot;
	public UILabel[] descriptions;
};

// 정렬
public enum SortType
{
    Grade,
    Level,
    Evolve
};

internal static class SnorterAIDef
{
	/// <summary>
	/// Tuning values for this AI. hatchSkillNumber and poisonSkillNumber are both skill numbers,
	/// not counts.
	/// </summary>
	public const int hatchingCount							= 3; // 동시 부화 개수.
	public const float centerOffset							= 3f; // 소환 위치 중심 오프셋. 소환사와 몬스터 사이의 거리.
	public const float maxMoveDistance						= 23; // hp1% DOT을 주기 위해 스냅터 이동가능 거리 설정
	public const int hatchSkillNumber						= 3;
	public const int poisonSkillNumber						= 4;
}
#endregion

}
