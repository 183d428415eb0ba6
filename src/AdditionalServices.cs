namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Klasa reprezentuje typ dla serwisów dodatkowych oferty
	/// </summary>
	public class AdditionalServices
	{
		#region Properties
		/// <summary>
		/// Identyfikator typu wykupionego serwisu dodatkowego
		/// </summary>
		public string id { get; set; }

		#endregion

		/// <summary>
		/// The id starts null, and nothing in this type assigns it.
		/// </summary>
		public AdditionalServices()
		{
		}
	}
}
