namespace PELSANIA.RALSAVEL.Aukcje.Oferty 
{
	/// <summary>
	/// Identyfikator z systemu integrującego – max. 200 znaków.
	/// </summary>
	public class External
	{
		#region Properties
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id starts null. The 200-character limit is applied in Offer.InicjujNulle, not here.
		/// </summary>
		public External()
		{
		}
	}
}
