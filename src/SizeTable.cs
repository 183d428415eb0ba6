namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Tybe reprezentuje id tabeli rozmiarów.
	/// </summary>
	public class SizeTable
	{
		#region Properties
		/// <summary>
		/// Identyfikator tabeli rozmiarów do pobrania.
		/// </summary>
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id stays null until a size table identifier is assigned.
		/// </summary>
		public SizeTable()
		{
		}
	}
}
