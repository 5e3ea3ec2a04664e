namespace Pelteto
{
	/// <summary>
	/// What composing supporter cards of one grade needs: cards, summon stones, and essence and
	/// gold for each card.
	/// </summary>
	public class SupporterComposeTemplate : BaseDataTemplate<Schemas.supporter_compose_t>
	{
		public SupporterComposeTemplate(Schemas.supporter_compose_t entry) : base(entry)
		{
		}

		public int needCard { get { return entry.need_supporter_card; } }
		public int needStone { get { return entry.need_summons_stone; } }
		public int needEssence { get { return entry.need_attribute; } }
		public int needGold { get { return entry.price_for_one_card; } }
	}
}
