using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ prezentuje listę pasujących produktów
	/// </summary>
	public class CompatibilityList
	{
		#region Properties
		/// <summary>
		/// Pozycje listy pasujących produktów.
		/// </summary>
		public List<Item> items { get; set; }
		#endregion

		/// <summary>
		/// The items list starts null. This constructor does not create it.
		/// </summary>
		public CompatibilityList()
		{
		}
	}
}
