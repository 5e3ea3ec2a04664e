/*
 * Fills and shows a popup that previews sending an avatar on an expedition to one region again.
 * setInfo looks up the region template and stores it in _curSelectRegion. It fills every label and
 * only then activates the popup, and the rate helpers read that stored region. The avatar's
 * bonuses come from its passive skills, and each line reads "title : value" with an optional
 * colored arrow and percent.
 */
using UnityEngine;
using System.Text;
using System;

namespace Pelteto
{
	public class ExpeditionReentryPopup : MonoBehaviour
	{
		public delegate void dClickReentryExpedition();
		
		public GUISelectAvatarInfo guiSelectInfo;
		public dClickReentryExpedition eventClicked;

		ExpeditionTemplate _curSelectRegion;

		void Awake()
		{
			// The depth object must be on this GameObject, or the next line throws. An empty
			// handler is assigned, so nothing runs in this class when it fires.
			GUIDepthObject goDepths = gameObject.GetComponent<GUIDepthObject>();
			goDepths.closeEvent = () => {}; // 종료 시 불리는 Delegate
		}

		public void setInfo(AvatarBase avatarBase, DataCode.Value expeditionCode)
		{
			_curSelectRegion = BaseDataTable<ExpeditionTable, ExpeditionTemplate, DataCode.Value>.instance.getTemplate(expeditionCode) as ExpeditionTemplate;
			// An unknown code leaves _curSelectRegion null and returns before activation, so the
			// popup is not shown and its labels keep their old text.
			if (_curSelectRegion == null)
				return;

			setExpeditionSelectInfo(avatarBase);
			gameObject.SetActive(true);
		}

		void setExpeditionSelectInfo(AvatarBase avatarBase)
		{
			// 정보 세팅
			guiSelectInfo.characterLevel.text = string.Format("Lv{0}", avatarBase.currentLevel);
			guiSelectInfo.characterName.text = avatarBase.name;
			guiSelectInfo.characterCard.setAvatarCard(avatarBase);
			guiSelectInfo.characterCard.enableLevelLabel(false);
			guiSelectInfo.expBar.initialize(avatarBase, false);

			// 파견 능력
			ExpeditionEffectStats effectStats = analyzeExpeditionEffectStats(avatarBase);

			// 파견지 정보
			guiSelectInfo.regionName.text = L10n.getDataCodeName(_curSelectRegion.expeditionCode);
			// 예상 보상 정보
			StringBuilder textBuilder = new StringBuilder();
			Schemas.expedition_t expediTemplate = _curSelectRegion.entry;
			string bonusInfoText = string.Empty;

			// 소요시간
			long originalTime = expediTemplate.time;
			// Any nonzero rate shortens the time. For 7200 seconds and a rate of 0.1,
			// Stats.toInteger(720) is subtracted. 6480 seconds then reads as 1 hour and 48
			// minutes, with the minutes rounded from the remainder.
			if (effectStats.timeDownRate != 0)
			{
				originalTime -= Stats.toInteger(((float)expediTemplate.time * effectStats.timeDownRate));
			}
			uint hour = (uint)originalTime / 3600;
			uint min = (uint)Mathf.RoundToInt((originalTime%3600) / 60f);
			bonusInfoText = string.Format(L10n.getText(eTextType.txt_ui_time_type_01), hour, min);
			// The true flag marks a shorter time as good, so a positive rate gets the down arrow
			// in the upper color.
			textBuilder.Append(getBonusRate(L10n.getText(eTextType.txt_ui_expedition_expedition_time), bonusInfoText, effectStats.timeDownRate, true));
			textBuilder.AppendLine();

			// 성공률 (지역레벨 - 영웅레벨) * 3% 감소 + 파견 능력 보정
			float avatarSuccessRate = getExpeditionSuccessRate(avatarBase.currentLevel, effectStats.successRate);
			bonusInfoText = string.Format("{0:F2}%", avatarSuccessRate);
			textBuilder.Append(getBonusRate(L10n.getText(eTextType.txt_ui_expedition_success_rate), bonusInfoText, effectStats.successRate));
			textBuilder.AppendLine();

			// 이벤트발견확률
			float avatarEventSuccessRate = getExpeditionEventSuccessRate(avatarBase.currentLevel, effectStats.eventRate);
			bonusInfoText = string.Format("{0:F2}%", avatarEventSuccessRate);
			textBuilder.Append(getBonusRate(L10n.getText(eTextType.txt_ui_expedition_event_rate), bonusInfoText, effectStats.eventRate));
			textBuilder.AppendLine();

			// 경험치 획득 증가
			long originExp = expediTemplate.clear_exp;
			// Unlike the time line, only a positive rate raises experience. A negative rate leaves
			// the value unchanged, but getBonusRate still shows it.
			if (effectStats.completeExpRate > 0)
			{
				originExp += Stats.toInteger(((float)originExp * effectStats.completeExpRate));
			}
			bonusInfoText = string.Format("{0:N0}", L10n.toIntString(originExp));
			textBuilder.Append(getBonusRate(L10n.getText(eTextType.txt_ui_exp_gain), bonusInfoText, effectStats.completeExpRate));
			textBuilder.AppendLine();

			// 골드 획득 증가
			long goldGet = expediTemplate.clear_gold;
			// Same rule as experience. For 1000 gold and a rate of 0.2, Stats.toInteger(200) is
			// added.
			if (effectStats.getGoldRate > 0)
			{
				goldGet += Stats.toInteger(((float)goldGet * effectStats.getGoldRate));
			}
			bonusInfoText = string.Format("{0:N0}", L10n.toIntString(goldGet));
			textBuilder.Append(getBonusRate(L10n.getText(eTextType.txt_ui_gold_gain), bonusInfoText, effectStats.getGoldRate));
			
			guiSelectInfo.characterBonusInfo.text = textBuilder.ToString();
		}

		ExpeditionEffectStats analyzeExpeditionEffectStats(AvatarBase avatarBase)
		{
			ExpeditionEffectStats effectStats = new ExpeditionEffectStats();
			Skill[] passiveSkills = avatarBase.passiveSkills;
			// Only slots 10 through 14 that hold a skill are used. Each skill's buff template and
			// level go to the effect script manager, which fills in the shared effectStats.
			for (int i = 0; i < passiveSkills.Length; ++i)
			{
				Skill passiveSkill = passiveSkills[i];
				// 신전의 정령 버프는 10 ~ 15번 칸에 존재
				if (i < 10 || i >= 15 || passiveSkill == null)
				{
					continue;
				}

				bool isPassiveTarget = true;
				BuffTemplate buffTemplate = passiveSkill.passiveSkillTemplate.buffTemplate;
				Singleton<EffectScriptManager>.instance.analyzeBuffEffects(effectStats, buffTemplate, passiveSkill.level, isPassiveTarget);
			}
			return effectStats;
		}

		float getExpeditionSuccessRate(int avatarLevel, float extraOffset)
		{
			// For a level 20 region, a level 15 avatar and an offset of 0.05: (1 - 5 * 0.03 +
			// 0.05) * 100 = 90. A higher avatar level raises the rate, and the result is clamped
			// to 5..100.
			float avatarSuccessRate = (1 - ((_curSelectRegion.entry.level - avatarLevel) * 0.03f) + extraOffset) * 100;
			if (avatarSuccessRate < 5.0f) avatarSuccessRate = 5.0f;
			if (100.0f < avatarSuccessRate) avatarSuccessRate = 100.0f;
			return avatarSuccessRate;
		}

		float getExpeditionEventSuccessRate(int avatarLevel, float extraOffset)
		{
			// Same level-gap formula and 5..100 clamp as the success rate, with the event offset
			// added instead.
			float avatarSuccessRate = (1 - ((_curSelectRegion.entry.level - avatarLevel) * 0.03f) + extraOffset) * 100;
			if (avatarSuccessRate < 5.0f) avatarSuccessRate = 5.0f;
			if (100.0f < avatarSuccessRate) avatarSuccessRate = 100.0f;
			return avatarSuccessRate;
		}

		string getBonusRate(string infoTitle, string infoText, float rate, bool decreaseIsBetter = false)
		{
			// A zero rate returns the plain value. Otherwise the magnitude is printed as a
			// percent, so 0.1 becomes 10%.
			if (rate != 0f)
			{
				float value = rate * 100f;
				bool isUp = value > 0;
				if (value < 0)
					value = -value;

				if (isUp)
				{
					// decreaseIsBetter swaps only the arrows. The color still follows the sign:
					// positive rates use itemUpper and negative ones itemLower.
					string arrow = decreaseIsBetter ? "▼" : "▲";
					infoText = Colors.makeColorNGUIText(string.Format("{0} {1}{2}%", infoText, arrow, value), Colors.itemUpper);
				}
				else
				{
					string arrow = decreaseIsBetter ? "▲" : "▼";
					infoText = Colors.makeColorNGUIText(string.Format("{0} {1}{2}%", infoText, arrow, value), Colors.itemLower);
				}
			}

			return string.Format("{0} : {1}", infoTitle, infoText);
		}

		public void gevReentryExpedition()
		{
			if( eventClicked != null)
			{
				eventClicked();
			}
		}

		public void gevClose()
		{
			gameObject.SetActive(false);
		}

	}
}
