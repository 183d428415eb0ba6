namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje JSON który określa lokalizację.
	/// </summary>
	public class Location
	{
		#region Properties
		/// <summary>
		///Miejscowość.
		/// </summary>
		public string city { get; set; }

		/// <summary>
		/// Kod kraju (wymagane).
		/// Wartości wg ISO 3166-1, np. „PL“.
		/// </summary>
		public string countryCode { get; set; }
		/// <summary>
		/// Kod pocztowy (wymagane).
		/// Dopuszczalne formaty:
		/// – XX-XXX (Polska)
		/// – XXX XX (Szwecja)
		/// – XXXX (Australia)
		/// – XXXXX (reszta krajów, np. Niemcy, Austria, Rosja, Hiszpania, Francja, Irlandia, Portugalia, Włochy, Anglia, Francja, Belgia, Dania, Norwegia, Finlandia itd.)
		/// </summary>
		public string postCode { get; set; }

		/// <summary>
		/// Województwo.
		/// Wartości wg numeru z tabeli 10. Lista województw.
		/// </summary>
		public string province { get; set; }
		#endregion

		/// <summary>
		/// Every field starts null, even though countryCode and postCode are described as required.
		/// Nothing here checks the post code formats listed above.
		/// </summary>
		public Location()
		{
		}
	}
}
