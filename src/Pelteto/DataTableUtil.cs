/*
 * Turns effect code strings from table rows into buff templates, effect script names and element
 * types. It uses the static instances of the buff and effect script tables, so both must be loaded
 * before any template calls it.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelteto
{
	public class DataTableUtil
	{
		public	DataTableUtil()	{}
		/// <summary>
		/// Appends a resolved buff, if any, to buffs. When an element list is given, it also
		/// appends one element per non-empty code: the number after the first '/' cast to
		/// ElementType, or neutral when there is none. For example, "hit/2" adds element 2.
		/// Convert.ToByte throws for text that is not a number from 0 to 255.
		/// </summary>
		public	static	void	initEffect(string effectCode, List<BuffTemplate> buffs, List<string> effectScripts, List<ElementType> effectScriptElementTypes = null)
		{
			BuffTemplate buff = initEffect(effectCode, effectScripts);

            if (buff != null)
            {
                buffs.Add(buff);
            }

            if (string.IsNullOrEmpty(effectCode) == false)
			{
				if (effectScriptElementTypes != null)
				{
					ElementType elementType	= ElementType.neutral;
					string[] codes = effectCode.Split('/');

					if (codes.Length >= 2)
					{
						elementType = (ElementType)Convert.ToByte(codes[1]);
					}

					effectScriptElementTypes.Add(elementType);
				}
			}
		}
		/// <summary>
		/// A 'buff_' prefix makes the whole code a buff label, and the result is null if the label
		/// is unknown. Any other code returns null; only its part before '/' is checked against the
		/// effect script table and added when present.
		/// </summary>
		public	static	BuffTemplate	initEffect(string effectCode, List<string> effectScripts)
			{
			if (string.IsNullOrEmpty(effectCode))
				{
				return	null;
				}
			else if (effectCode.StartsWith("buff_"))
				{
				BuffTemplate	buff	= BuffTable.instance.getTemplateByLabel(effectCode);
				return	buff;
				}
			else if (effectScripts != null)
				{
				if (effectCode.Contains("/"))
					{
					effectCode = effectCode.Split('/')[0];
					}
				if (EffectScriptTable.instance.hasTemplate(effectCode))
					{
					effectScripts.Add(effectCode);
					}
				}

				return	null;
			}
		/// <summary>
		/// Unlike initEffect, this does not check for null or empty. It expects a non-null code and
		/// never touches script lists.
		/// </summary>
		public	static	BuffTemplate	getBuffTemplate(string effectCode)
			{
			if (effectCode.StartsWith("buff_"))
				{
				BuffTemplate	buff	= BuffTable.instance.getTemplateByLabel(effectCode);
				return	buff;
				}
			else
				{
				return	null;
				}
			}
		}
}
