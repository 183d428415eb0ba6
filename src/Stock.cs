namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje JSON dotyczący ilości produktu w ofercie.
	/// </summary>
	public class Stock
	{
		#region Properties
		/// <summary>
		/// Ilość przedmiotów oferty
		/// </summary>
		public int? available { get; set; }

		/// <summary>
		/// Jednostka miary w jakiej określono ilość.
		/// </summary>
		public string unit { get; set; }
		#endregion
	}
}
