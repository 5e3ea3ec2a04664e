/*
 * Serializable groups of UI references for a settings screen. One shows a portrait of the current
 * avatar; two others are forms of a platform-link button that switch between a linkable and a
 * linked state.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	[Serializable]
	internal class SettingsPortrait
	{
		public UITexture icon;
		public UILabel level;
		public UILabel name;
		public UILabel accountNickname;

		public void init(Avatar avatar)
		{
			// A null avatar or template returns early and leaves the widgets as they were.
			if (avatar == null || avatar.playerTemplate == null)
			{
				return;
			}
			PlayerTemplate playerTemplate = avatar.playerTemplate;
			icon.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(playerTemplate.portraitName);
			// Example: level 25 shows as "Lv25".
			level.text = string.Format("Lv{0}", avatar.currentLevel);
			name.text = avatar.name;
			accountNickname.text = Singleton<Account>.instance.accountNick;
		}
	}

	[Serializable]
	internal class PlatformLink
	{
		public UIButton button;
		public UILabel label;
		public UILabel linkedLabel;

		public void update(bool isLinked)
		{
			// When linked, the linked label shows, the plain label hides and the button is
			// disabled, so linking cannot be started again.
			label.gameObject.SetActive(!isLinked);
			linkedLabel.gameObject.SetActive(isLinked);
			button.isEnabled = !isLinked;
		}

		public void setActive(bool on)
		{
			button.gameObject.SetActive(on);
		}

		public bool isValid()
		{
			// linkedLabel is not part of this check.
			return label != null && button != null;
		}
	}

	[Serializable]
	internal class PlatformLink_Global
	{
		public UIButton button;
		public GameObject linkedSign;

		public void update(bool isLinked)
		{
			// Same linked rule as PlatformLink, but a single sign object replaces the two labels.
			linkedSign.SetActive(isLinked);
			button.isEnabled = !isLinked;
		}

		public void setActive(bool on)
		{
			button.gameObject.SetActive(on);
		}

		public bool isValid()
		{
			return linkedSign != null && button != null;
		}
	}
}
