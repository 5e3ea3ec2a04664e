/*
 * Fills a tooltip with the localized name and description of a data code or a buff, and can place
 * it relative to given transforms.
 */
using UnityEngine;

namespace Pelteto
{
public class NameDescTooltip : MonoBehaviour
{
	[SerializeField]
	private UISprite spriteBG = null;
	[SerializeField]
	private UILabel name = null;
	[SerializeField]
	private UILabel desc = null;
	[SerializeField]
	private GameObject closeBtn = null;

	/// <summary>
	/// Size is read from the background sprite.
	/// </summary>
	public int width	{ get { return spriteBG.width;  } }
	public int height	{ get { return spriteBG.height; } }

	public void setData(Transform firstTS , Transform lastTS , Vector3 offset, Buff buff)
	{
		// Unity keeps the world position when the parent changes. After zeroing under firstTS and
		// reparenting to lastTS, the tooltip sits at firstTS's position expressed in lastTS's
		// space, then moves by offset in that space.
		transform.parent = firstTS;
		transform.localPosition = Vector.zero3;
		transform.localScale = Vector.one3;
		
		transform.parent = lastTS;
		transform.localPosition += offset;
		
		// Buff tooltips always hide the close button.
		setData(buff, false);
	}

	public void setData(DataCode.Value code, int casterLevel, int skillLevel, bool showBtn)
	{
		name.text = L10n.getDataCodeName(code);
		desc.text = L10n.parseDescText(L10n.getDataCodeDesc(code), skillLevel, Colors.normalColor, casterLevel, 4);
		closeBtn.SetActive(showBtn);
	}

	public void setActive(bool on)
	{
		gameObject.SetActive(on);
	}

	private void setData(Buff buff, bool showBtn)
	{
		DataCode.Value code = buff.buffTemplate.buffCode;

		name.text = L10n.getDataCodeName(code);
		// The description uses the buff's skill level and its caster's current level.
		desc.text = L10n.parseDescText(L10n.getDataCodeDesc(code), buff.skillLevel, Colors.normalColor, buff.caster.getLevel(), 0);
		closeBtn.SetActive(showBtn);
	}

	public void gevClose()
	{
		setActive(false);
	}
}
}
