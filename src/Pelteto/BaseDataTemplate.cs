/*
 * Wraps one schema row as the entry that subclasses expose through typed properties.
 */
namespace Pelteto
{
	public class BaseDataTemplate<T> where T : class
		{
		public	BaseDataTemplate(T entry)
			{
			this.entry = entry;
			}
		public	T	entry	{	get;	private set;	}
		}
}
