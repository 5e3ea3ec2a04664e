using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Words of the current language that names and guild texts may not contain.
	/// </summary>
	static public class ProhibitedWordTable
	{
		static List<string> _words = new List<string>();

		static public void load(Schemas.prohibited_word_table table)
		{
			_words = new List<string>(table.prohibited_word_template.Length);
			for (int i = 0; i < table.prohibited_word_template.Length; ++i)
			{
				string word = table.prohibited_word_template[i].word;
				if (!string.IsNullOrEmpty(word))
				{
					_words.Add(word.ToLowerInvariant());
				}
			}
		}

		static public void reset()
		{
			_words = new List<string>();
		}

		/// <summary>
		/// Case-insensitive; true when any listed word occurs inside text.
		/// </summary>
		static public bool isContainProhibitedWord(string text)
		{
			string lowerText = text.ToLowerInvariant();
			for (int i = 0; i < _words.Count; ++i)
			{
				if (lowerText.Contains(_words[i]))
				{
					return true;
				}
			}
			return false;
		}
	}
}
