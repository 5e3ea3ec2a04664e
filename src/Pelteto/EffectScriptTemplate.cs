/*
 * Wraps one effect script row. It copies the row's four effect values and its one effect string
 * into arrays that are read by slot, and it passes the effect type to EffectType for its class
 * checks.
 */
namespace Pelteto
{
	/// <summary>
	/// Effect script row; the effect values and strings are read by slot, from 0.
	/// </summary>
	public class EffectScriptTemplate : BaseDataTemplate<Schemas.effect_script_t>
		{
		float[]		_effectValues;
		string[]	_effectStrings;

		public	EffectScriptTemplate(Schemas.effect_script_t entry) : base(entry)
			{
			_effectValues	= new float[] { entry.effect_value_1, entry.effect_value_2, entry.effect_value_3, entry.effect_value_4 };
			_effectStrings	= new string[] { entry.effect_string_1 };
			}
		public	EffectType.Value	effectType			{ get { return (EffectType.Value)entry.effect_type; } }
		public	bool	isExpedition	{ get { return EffectType.isExpeditionEffect(effectType); } }
		public	bool	isMezEffect		{ get { return EffectType.isMezEffect(effectType); } }
		public	bool	isServerOnly	{ get { return EffectType.isServerOnly(effectType); } }

		public	float	getEffectValue(int index)
			{
			// Valid slots are 0 to 3; any other index throws IndexOutOfRangeException.
			return _effectValues[index];
			}
		public	string	getEffectString(int index)
			{
			// Only slot 0 exists.
			return _effectStrings[index];
			}
		}
}
