namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje ID kategorii.
	/// </summary>
	public class Category
	{
		#region Properties
		/// <summary>
		/// Identyfikator kategorii.
		/// </summary>
		public string id { get; set; }
		#endregion

		/// <summary>
		/// The id stays null until it is assigned.
		/// </summary>
		public Category()
		{
		}
	}
}
