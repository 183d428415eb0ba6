namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// The invoice is kept as a raw string, and nothing here limits it to the two listed values.
	/// </summary>
	public class Payments
	{
		#region Properties
		/// <summary>
		/// Typ wymagany faktury. Wartości: VAT_INVOICE - faktura VAT, NO_INVOICE - rachunek.
		/// </summary>
		public string invoice { get; set; }

		#endregion
	}
}
