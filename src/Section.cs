using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje sekcję opisu aukcji
	/// </summary>
	public class Section
	{
		#region Properties
		/// <summary>
		/// The list starts null. The constructor does not create it.
		/// </summary>
		public List<Item2> items { get; set; }
		#endregion

		public Section()
		{
		}
	}
}
