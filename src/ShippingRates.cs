namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje cennik dostawy oferty
	/// </summary>
	public class ShippingRates
	{
		#region Properties
		/// <summary>
		/// Identyfikator cennika dostawy.
		/// </summary>
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id stays null until a price list identifier is assigned.
		/// </summary>
		public ShippingRates()
		{
		}
	}
}
