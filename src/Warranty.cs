namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje okres gwarancji producenta.
	/// </summary>
	public class Warranty
	{
		#region Properties
		/// <summary>
		/// Identyfikator okresu reklamacji.
		/// </summary>
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id stays null until a period identifier is assigned.
		/// </summary>
		public Warranty()
		{
		}
	}
}
