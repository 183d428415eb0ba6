namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje opcje kontaktu
	/// </summary>
	public class Contact
	{
		#region Properties
		/// <summary>
		/// Identyfikator opcji kontaktu.
		/// </summary>
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id stays null until it is assigned.
		/// </summary>
		public Contact()
		{
		}
	}
}
