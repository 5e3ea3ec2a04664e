/*
 * Wraps a costume row with typed accessors and resolves its three option codes into buffs and
 * effect scripts when constructed.
 */
using System.Collections.Generic;

namespace Pelteto
{
	public class CostumeTemplate : BaseDataTemplate<Schemas.costume_t>
		{
		List<string> _optionEffectScripts = new List<string>(3);
		List<BuffTemplate> _optionBuffs = new List<BuffTemplate>(3);

		public	CostumeTemplate(Schemas.costume_t entry) : base(entry)
			{
			initialize();
			}
		public DataCode.Value 			costumeCode				{ get { return (DataCode.Value)entry.costume_code;				} }
		public JobType.Value			jobType					{ get { return (JobType.Value)entry.job_type;					} }
		public CostumeWearType.Value	wearType				{ get { return (CostumeWearType.Value)entry.wear_type;			} }
		/// <summary>
		/// True when asset_name contains '/'. A null asset_name throws here.
		/// </summary>
		public	bool	isCostumeSeperated { get{  return entry.asset_name.Contains("/"); }}

		/// <summary>
		/// Options resolve like effect codes. A 'buff_' label goes to _optionBuffs, or nothing is
		/// added if the label is unknown. Any other code reaches _optionEffectScripts only when the
		/// effect script table knows its part before '/'. Empty options are skipped.
		/// </summary>
		void initialize()
			{
			DataTableUtil.initEffect(entry.option_1, _optionBuffs, _optionEffectScripts);
			DataTableUtil.initEffect(entry.option_2, _optionBuffs, _optionEffectScripts);
			DataTableUtil.initEffect(entry.option_3, _optionBuffs, _optionEffectScripts);
			}
		public DataCode.Value 	upgradePaymentType1		{ get { return (DataCode.Value)entry.upgrade_payment_method_1; } }
		public DataCode.Value 	upgradePaymentType2		{ get { return (DataCode.Value)entry.upgrade_payment_method_2; } }
		public uint				upgradeCost1			{ get { return entry.upgrade_cost_1;							} }
		public uint				upgradeCost2			{ get { return entry.upgrade_cost_2;							} }

		public	string	assetName		{	get { return entry.asset_name;		}}
		public	string	textureName		{	get { return entry.texture_name;	}}
 		public	string	atlasName		{	get { return entry.atlas_name;		}}
		public	string	iconName		{	get { return entry.icon_name;		}}
		public	string	loopEffect1		{	get { return entry.loopeffect_1;	}}
		public	string	loopEffect2		{	get { return entry.loopeffect_2;	}}
		public	string	loopEffect3		{	get { return entry.loopeffect_3;	}}
		public	List<string> optionEffectScripts{	get { return _optionEffectScripts; }}
		public	List<BuffTemplate> optionBuffs{	get { return _optionBuffs; }}
		}
}
