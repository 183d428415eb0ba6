using System;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje opcje promowania
	/// </summary>
	public class Promotion
	{
		#region Properties
		/// <summary>
		/// Wskazuje, czy oferta ma być wyróżniona pogrubieniem.
		/// </summary>
		public Boolean? bold { get; set; }

		/// <summary>
		/// Wskazuje, czy o ofercie mają zostać poinformowani subskrybujący disiejszą sekcie.
		/// </summary>
		public Boolean? departmentPage { get; set; }

		/// <summary>
		///Wskazuje, czy oferta ma być wyróżniona emotikonem.
		/// </summary>
		public Boolean? emphasized { get; set; }

		/// <summary>
		///Wskazuje, czy oferta ma być wyróżniona emotikonem i pogrubieniem jednocześnie (bez podania wartości, pole values = false).
		/// </summary>
		public Boolean? emphasizedHighlightBoldPackage { get; set; }

		/// <summary>
		/// Wskazuje, czy oferta ma być wyróżniona podświetleniem.
		/// </summary>
		public Boolean? highlight { get; set; }

		#endregion
	}
}
