namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje JSON który określa obrazek oferty.
	/// </summary>
	public class Image
	{
		#region Properties
		/// <summary>
		/// Adres obrazka. Preferowane użycie url z domeny allegrolokalnie.pl. Inny adres będzie powodował odrzucenie obrazka przez Zasób Obrazów
		/// </summary>
		public string url { get; set; }
		#endregion

		/// <summary>
		/// The url starts null. Nothing here checks the address or its domain.
		/// </summary>
		public Image()
		{
		}
	}
}
