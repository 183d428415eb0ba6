namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje element sekcji opisu (tekst lub obrazek).
	/// </summary>
	public class Item2
	{
		#region Properties
		/// <summary>
		/// Rodzaj elementu, np. IMAGE.
		/// </summary>
		public string type { get; set; }

		/// <summary>
		/// Treść elementu.
		/// </summary>
		public string content { get; set; }

		/// <summary>
		/// Adres obrazka.
		/// </summary>
		public string url { get; set; }
		#endregion

		/// <summary>
		/// All three fields start null. Nothing here ties url or content to the value of type.
		/// </summary>
		public Item2()
		{
		}
	}
}
