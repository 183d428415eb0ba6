/*
 * Holds one validation error as text fields, listed in Validation.errors.
 */
namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	public class Error
	{
		#region Properties
		public string code { get; set; }

		public string details { get; set; }

		public string message { get; set; }

		public string path { get; set; }

		public string userMessage { get; set; }
		#endregion
	}
}
