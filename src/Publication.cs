using System;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ określa tryb w jakim opublikować ofertę
	/// </summary>
	public class Publication
	{
		#region Properties
		/// <summary>
		/// Czas trwania aukcji
		/// </summary>
		public string duration { get; set; }

		/// <summary>
		/// Planowana data zakończenia.
		/// W formacie ISO- 8601. Przykładowy preferowany format RR-MM-DDTHH:mm
		/// </summary>
		public DateTime? endingAt { get; set; }

		/// <summary>
		/// Planowana data rozpoczęcia.
		/// W formacie ISO- 8601. Przykładowy preferowany format RR-MM-DDTHH:mm
		/// </summary>
		public DateTime? startingAt { get; set; }

		/// <summary>
		/// Status
		/// </summary>
		public string status { get; set; }
		#endregion

		/// <summary>
		/// Every field starts null. The dates are nullable, so an unset date stays null instead of
		/// becoming DateTime.MinValue.
		/// </summary>
		public Publication()
		{
		}
	}
}
