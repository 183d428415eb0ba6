/*
 * Reads a JSON response into error fields and reports whether it says invalid_token.
 */
using Newtonsoft.Json;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	class ErrorResult
	{
		public string error { get; set; }
		public string error_description { get; set; }

		public bool SprawdzCzyZwroconyBlad(string result)
		{
			try
			{
				ErrorResult opis = JsonConvert.DeserializeObject<ErrorResult>(result);

				error = opis.error;
				error_description = opis.error_description;

				if (error != null && error == "invalid_token")
					return true;

				return false;
			}
			catch
			{
				// Unparsable text returns false and leaves the fields unchanged.
				return false;
			}
		}
	}
}
