/*
 * Maps language names to Code values by exact, case-sensitive comparison with enum member names;
 * getLanguages lists every name except Unknown, and isSupported is true only when getCode finds a
 * match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pelteto
{
	public static class SupportLanguages
	{
		public enum Code
		{
			Unknown = -1,
			Korean = 0,
			English,
			Japanese,
			Taiwanese,
		}

		public static Code defaultLanguage
		{
			get { return Code.Taiwanese; }
		}

		public static bool isSupported(string lang)
		{
			return getCode(lang) != Code.Unknown;
		}
		
		public static List<string> getLanguages()
		{
			var langs = new List<string>();
			
			foreach (var lang in Enum.GetValues(typeof(Code)))
			{
				if ((Code)lang == Code.Unknown)
				{
					continue;
				}
				
				langs.Add(lang.ToString());
			}
			
			return langs;
		}
		
		public static Code getCode(string lang)
		{
			foreach (var l in Enum.GetValues(typeof(Code)))
			{
				// "english" yields Unknown, and "Unknown" matches but still counts as unsupported.
				if (lang == l.ToString())
				{
					return (Code)l;
				}
			}
			
			return Code.Unknown;
		}
	}
}
