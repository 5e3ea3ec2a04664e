namespace Pelteto
{
	/// <summary>
	/// One tutorial step; the code packs the order, the category and the step index.
	/// </summary>
	public class TutorialTemplate : BaseDataTemplate<Schemas.tutorial_t>
	{
		public TutorialTemplate(Schemas.tutorial_t entry) : base(entry)
		{
		}

		public int order { get { return ((int)entry.tutorial_code & 0x00ff0000) >> 16; } }
		public int category { get { return ((int)entry.tutorial_code & 0x0000ff00) >> 8; } }
		public int index { get { return (int)entry.tutorial_code & 0xff; } }

		/// <summary>
		/// A new step built from the row.
		/// </summary>
		public TutorialStep getTutorialStep()
		{
			return new TutorialStep(entry);
		}
	}
}
