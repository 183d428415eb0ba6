namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Klasa reprezentuje typ prezentujący pasujący produkt.
	/// </summary>
	public class Item
	{
		#region Properties
		/// <summary>
		/// Opis pasującego produktu.
		/// </summary>
		public string text { get; set; }
		#endregion

		/// <summary>
		/// The text starts null until it is assigned.
		/// </summary>
		public Item()
		{
		}
	}
}
