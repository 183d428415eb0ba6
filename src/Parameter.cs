namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Both bounds are kept as strings. Nothing here parses them or checks that from comes before
	/// to.
	/// </summary>
	public class RangeValue
	{
		#region Properties
		public string from { get; set; }

		public string to { get; set; }

		#endregion

	}

	/// <summary>
	/// Typ reprezentuje parametr z podpowiedzi konkretnych parametrów wymaganych i/lub zalecanych oraz właściwe zakresy wartości i słownika.
	///Parametry o typach zmienno-zakresowych (range) nie mogą być przekazywane w values, ponieważ algorytm rozpoznawania typu wartości w sekwencyjny sposób sprawdza typy (dictionary, range, float, integer, string, dateTime) i pierwsze dopasowanie jest przypisane do parametru.
	///Dla danego parametru przekazujemy wartości w przypadku jednego z typów dictionary, string, integer, float, datetime. Brak podania typu danych spowoduje domyślne ustalenie danego parametru jako typu string.
	/// </summary>
	public class Parameter
	{
		#region Properties
		/// <summary>
		/// Identyfikator parametru
		/// </summary>
		public string id { get; set; }

		/// <summary>
		/// Oryginalny typ danych parametru range
		/// </summary>
		public RangeValue rangeValue { get; set; }

		/// <summary>
		/// Both lists start null. Nothing here stops values, valuesIds and rangeValue from being
		/// set together, so the caller chooses which one describes the parameter.
		/// </summary>
		public System.Collections.Generic.List<string> values { get; set; }
		public System.Collections.Generic.List<string> valuesIds { get; set; }
		#endregion

	}
}
