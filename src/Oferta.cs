using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje listę ofert.
	/// </summary>
	public class Oferta
	{
		#region Properties
		/// <summary>
		/// Lista ofert.
		/// </summary>
		public List<Offer> offers { get; set; }

		/// <summary>
		/// Ilość zwracanych ofert
		/// </summary>
		public int count { get; set; }

		/// <summary>
		/// Ilość wszstkich ofert
		/// </summary>
		public int totalCount { get; set; }
		#endregion
	}
}
